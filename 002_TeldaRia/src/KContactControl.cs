using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace TeldaRia
{
    /// <summary>
    /// Finger-scrolled list of contacts, one KContactItem a row, on the skin's contacts background.
    /// </summary>
    public class KContactControl : KScrollControl
    {
        /// <summary>
        /// Row contract the control relies on. Render is called with row bounds already shifted by
        /// the scroll offset.
        /// </summary>
        public interface IKContactItem
        {
            KContactControl Parent { get; set; }
            bool Selected { get; set; }
            string Text { get; set; }
            string ContactName { get; set; }
            object Value { get; set; }
            void Render(Graphics g, Rectangle bounds);
        }

        /// <summary>
        /// Raised on a tap with the row's phone number as sender.
        /// </summary>
        public event PickerEventHandler OnPickContact;

        private List<IKContactItem> m_items = new List<IKContactItem>();

        public Color ScrollBarTextColor;
        public Color NameTextColor;
        public Color NameSelectedTextColor;
        public Color NumberTextColor;
        public Color SelectedColor;

        public KContactControl()
        {
            // Mono creates the window handle only later, and the loading thread of ContactsPanel
            // calls Invoke on this control straight away.
            MyTool.CreateHandleForInvoke(this);

            string _imageFile = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)
                                + "\\Skins\\" + MainForm.m_PathSkin + "\\bg.contacts.jpg";
            // A missing or unreadable skin image is ignored, and no background is drawn.
            try
            {
                m_backgroundImg = new Bitmap(_imageFile.Replace('\\', Path.DirectorySeparatorChar));
            }
            catch
            { }
        }

        /// <summary>
        /// Brushes are created from the control's current colours, so set them before adding.
        /// </summary>
        public void AddItem(string name, string number, Bitmap picture)
        {
            KContactItem _item = new KContactItem(this, name, number, picture, null);
            _item.m_NameTextColor = new SolidBrush(this.NameTextColor);
            _item.m_NameSelectedTextColor = new SolidBrush(this.NameSelectedTextColor);
            _item.m_NumberTextColor = new SolidBrush(this.NumberTextColor);
            _item.m_SelectedColor = new SolidBrush(this.SelectedColor);
            _item.Parent = this;
            _item.Selected = false;
            m_items.Add(_item);
            Reset();
        }

        protected override int ItemCount
        {
            get { return m_items.Count; }
        }

        protected override void RenderItem(Graphics g, int index, Rectangle bounds)
        {
            m_items[index].Render(g, bounds);
        }

        protected override void OnTap(int index)
        {
            for (int i = 0; i < m_items.Count; i++)
                m_items[i].Selected = (i == index);
            m_selectedIndex = index;
            if (OnPickContact != null)
                OnPickContact(m_items[index].Text);
        }
    }
}
