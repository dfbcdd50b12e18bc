using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TeldaRia
{
    /// <summary>
    /// Picker wheel of five rows. Each wheel adds two blank items before and after its values, so
    /// every real item can stand in the centre row, which is the choice.
    /// </summary>
    public class KListControl : KScrollControl
    {
        private const int c_CENTRE_ROW = 2;

        /// <summary>
        /// Raised when the centred row settles after a drag or a tap. The sender is the string
        /// "StartEndSelector" from the start/end wheel, and the centred item's text from the others.
        /// </summary>
        public event PickerEventHandler OnPick;

        private List<string> m_items = new List<string>();

        /// <summary>
        /// One-based, like KTaskListControl.ListIndex: SetIndex(k) makes it k + 1, and after a
        /// drag or tap it is the centred real item + 1.
        /// </summary>
        public int ListIndex = 0;

        public bool StartEndSelector = false;

        /// <summary>
        /// Background of the wheel, stretched over the whole control. It may be null.
        /// </summary>
        public Bitmap SetBgImage
        {
            set { m_backgroundImg = value; }
        }

        public void AddItem(string text)
        {
            m_items.Add(text);
            Reset();
        }

        /// <summary>
        /// Centres real item 'value' (0-based) and makes ListIndex value + 1.
        /// </summary>
        public void SetIndex(int value)
        {
            ScrollTo(value);
            ListIndex = value + 1;
        }

        protected override int ItemCount
        {
            get { return m_items.Count; }
        }

        protected override bool ShowScrollBar
        {
            get { return false; }
        }

        protected override void DrawBackground(Graphics g)
        {
            g.Clear(this.BackColor);
            if (m_backgroundImg != null)
            {
                g.DrawImage(m_backgroundImg, new Rectangle(0, 0, m_Bounds.Width, m_Bounds.Height),
                    new Rectangle(0, 0, m_backgroundImg.Width, m_backgroundImg.Height), GraphicsUnit.Pixel);
            }
        }

        protected override void RenderItem(Graphics g, int index, Rectangle bounds)
        {
            StringFormat centerFormat = new StringFormat();
            centerFormat.Alignment = StringAlignment.Center;
            centerFormat.LineAlignment = StringAlignment.Center;
            g.DrawString(m_items[index], this.Font, new SolidBrush(this.Enabled ? this.ForeColor : Color.Gray), bounds, centerFormat);
        }

        /// <summary>
        /// A tap on a row turns the wheel until that row is in the centre.
        /// </summary>
        protected override void OnTap(int index)
        {
            ScrollTo(index - c_CENTRE_ROW);
            OnSettled();
        }

        /// <summary>
        /// Snaps to the nearest row and picks the item in the centre.
        /// </summary>
        protected override void OnSettled()
        {
            int row = (m_yOffset + m_itemHeight / 2) / m_itemHeight;
            ScrollTo(row);
            ListIndex = row + 1;
            if (OnPick != null)
            {
                if (StartEndSelector)
                    OnPick("StartEndSelector");
                else
                    OnPick(m_items[row + c_CENTRE_ROW]);
            }
        }
    }
}
