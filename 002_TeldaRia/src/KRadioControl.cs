using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TeldaRia
{
    /// <summary>
    /// Scrolling option list. In radio mode one row is checked; in CheckList mode every row has its
    /// own tick, and rows start checked.
    /// </summary>
    public class KRadioControl : KScrollControl
    {
        /// <summary>
        /// One option row: optional icon on the left, text, and the radio image on the right.
        /// </summary>
        public class KRadioItem
        {
            public bool Checked;
            public string Text;
            public IImage Icon;
            public IImage RadioOn;
            public IImage RadioOff;
        }

        /// <summary>
        /// Raised on a tap with the row's 0-based index as a boxed int. In CheckList mode the row's
        /// Checked is already flipped.
        /// </summary>
        public event PickerEventHandler OnPickField;

        public List<KRadioItem> m_items = new List<KRadioItem>();

        public Color TextNormalColor;
        public Color TextSelectedColor;
        public bool ItemBackColor = false;
        public bool CheckList = false;

        private Font m_Font = new Font("Tahoma", 10, FontStyle.Bold);

        public Bitmap SetBackgroundImage
        {
            set { m_backgroundImg = value; }
        }

        public void AddItem(string text, IImage icon, IImage radioOn, IImage radioOff)
        {
            KRadioItem item = new KRadioItem();
            item.Text = text;
            item.Icon = icon;
            item.RadioOn = radioOn;
            item.RadioOff = radioOff;
            item.Checked = CheckList;
            m_items.Add(item);
            Reset();
        }

        public void Clear()
        {
            m_items.Clear();
            Reset();
        }

        /// <summary>
        /// Checks row 'value' and scrolls to it.
        /// </summary>
        public void SetIndex(int value)
        {
            for (int i = 0; i < m_items.Count; i++)
                m_items[i].Checked = (i == value);
            ScrollTo(value);
        }

        protected override int ItemCount
        {
            get { return m_items.Count; }
        }

        protected override void DrawBackground(Graphics g)
        {
            if (ItemBackColor)
                g.Clear(Color.White);
            base.DrawBackground(g);
        }

        protected override void RenderItem(Graphics g, int index, Rectangle bounds)
        {
            KRadioItem item = m_items[index];
            bool selected = (index == m_selectedIndex);
            int side = bounds.Height * 2 / 3;
            int top = bounds.Top + (bounds.Height - side) / 2;
            IImage radio = item.Checked ? item.RadioOn : item.RadioOff;

            if (ItemBackColor)
                g.DrawLine(new Pen(Color.LightGray), bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);

            // The HDC is released before any DrawString, as in KMainMenuItem.Render.
            IntPtr hdc = g.GetHdc();
            Rectangle rect;
            if (item.Icon != null)
            {
                rect = new Rectangle(bounds.Left + 5 * ScaleToVGA, top, bounds.Left + 5 * ScaleToVGA + side, top + side);
                item.Icon.Draw(hdc, ref rect, IntPtr.Zero);
            }
            if (radio != null)
            {
                rect = new Rectangle(bounds.Right - 15 * ScaleToVGA - side, top, bounds.Right - 15 * ScaleToVGA, top + side);
                radio.Draw(hdc, ref rect, IntPtr.Zero);
            }
            g.ReleaseHdc(hdc);

            int textLeft = (item.Icon != null) ? 10 * ScaleToVGA + side : 10 * ScaleToVGA;
            StringFormat format = new StringFormat();
            format.LineAlignment = StringAlignment.Center;
            g.DrawString(item.Text, m_Font, new SolidBrush(selected ? TextSelectedColor : TextNormalColor),
                new Rectangle(bounds.Left + textLeft, bounds.Top, bounds.Width - textLeft - side - 20 * ScaleToVGA, bounds.Height), format);
        }

        protected override void OnTap(int index)
        {
            m_selectedIndex = index;
            if (CheckList)
            {
                m_items[index].Checked = !m_items[index].Checked;
            }
            else
            {
                for (int i = 0; i < m_items.Count; i++)
                    m_items[i].Checked = (i == index);
            }
            if (OnPickField != null)
                OnPickField(index);
        }
    }
}
