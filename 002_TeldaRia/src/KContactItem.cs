/*
 * Holds one contact row for the kinetic contact list and draws it. The constructor stores the
 * name, number, picture and an arbitrary value, and sizes the thumbnail from the parent's item
 * height. It also loads a placeholder picture from the skin. Render fills the row when selected,
 * draws separator lines and the picture or placeholder, and puts the name above the number.
 */
using System;
using TeldaRia;
using System.Drawing;
using System.IO;


namespace TeldaRia
{
    public class KContactItem : KContactControl.IKContactItem
    {
        private Font m_FontBold;
        private Font m_FontRegular;

        /// <summary>
        /// Render uses these brushes but the constructor never sets them, so they must be assigned
        /// before a selected or named item is drawn.
        /// </summary>
        public Brush m_NameTextColor;
        public Brush m_NameSelectedTextColor;
        public Brush m_NumberTextColor;
        public Brush m_SelectedColor;

        private Pen m_Pen;
        private KContactControl m_parent;

        private int pictureHeight;
        private int pictureWidth;

        /// <summary>
        /// Text offsets from the row's top-left corner, doubled when the parent list is wider than
        /// 240 pixels; x 42 leaves room for the thumbnail.
        /// </summary>
        private int c_OFFSET_TEXT_POS_X = 42;
        private int c_OFFSET_TEXT_POS_Y_1 = 5;
        private int c_OFFSET_TEXT_POS_Y_2 = 21;
        
        // Dati del contatto
        private string m_ContactName;
        private string m_ContactNumber;
        private Image m_ContactPicture;

        private Bitmap m_NullContactPicture;
        //------------------

        private object m_value;
        private bool m_selected;

        public KContactItem(KContactControl parent, string name, string number, Image picture, object value)
        {
            m_parent = parent;

            m_ContactName = name;
            m_ContactNumber = number;
            m_ContactPicture = picture;

            // Riferimento al valore oggetto passato
            // in questo caso il contatto di outlook
            m_value = value;

            m_Pen = new Pen(Color.LightGray);
            m_FontBold = new Font("Tahoma", 10, FontStyle.Bold);
            m_FontRegular = new Font("Tahoma", 8, FontStyle.Regular);

            // The thumbnail is one pixel shorter than the row and 1.15 times narrower, rounded: a
            // 40-pixel row gives 39 by 34, an 80-pixel row 79 by 69.
            pictureHeight = parent.ItemHeight - 1;
            pictureWidth = Convert.ToInt32( pictureHeight / 1.15f);

            // Tests the parent control's width, not the screen's: a 434-wide list doubles the
            // offsets, a 217-wide one keeps them.
            if (parent.Size.Width > 240)
            {
                c_OFFSET_TEXT_POS_X *= 2;
                c_OFFSET_TEXT_POS_Y_1 *= 2;
                c_OFFSET_TEXT_POS_Y_2 *= 2;
            }

            // Se non ci sono immagini per i contatti carica quella vuota
            string skinPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // Each item loads its own copy of the placeholder picture from the skin folder.
            skinPath = skinPath + @"\Skins\" + MainForm.m_PathSkin + @"\null.contact.picture.png";

            try
            {
                // If the placeholder image is missing it stays null, and Render then draws no
                // picture for a contact without one.
                m_NullContactPicture = new Bitmap(skinPath.Replace('\\', Path.DirectorySeparatorChar));
            }
            catch
            {
                // Ignora l'errore
            }
        }

        public bool Selected
        {
            get
            {
                return m_selected;
            }
            set
            {
                m_selected = value;
            }
        }

        /// <summary>
        /// Text exposes the phone number; the display name is ContactName.
        /// </summary>
        public string Text
        {
            get
            {
                return m_ContactNumber;
            }
            set
            {
                m_ContactNumber = value;
            }
        }

        public string ContactName
        {
            get
            {
                return m_ContactName;
            }
            set
            {
                m_ContactName = value;
            }
        }

        public object Value
        {
            get
            {
                return m_value;
            }
            set
            {
                m_value = value;
            }
        }

        // Ci delegiamo il controllo così da poter passare
        // il riferimento al parent
        public KContactControl Parent
        {
            get
            {
                return m_parent;
            }
            set
            {
                m_parent = value;
            }
        }

        /// <summary>
        /// Drawing order matters: the selection fill goes first, so lines, picture and text appear
        /// over it.
        /// </summary>
        public void Render(Graphics g, Rectangle bounds)
        {
            if (m_selected)
            {
                g.FillRectangle(m_SelectedColor, bounds);
            }

            {
                // Separator lines on the top and bottom edges of the row bounds.
                g.DrawLine(m_Pen, bounds.Left, bounds.Top, bounds.Right, bounds.Top);
                g.DrawLine(m_Pen, bounds.Left, bounds.Bottom, bounds.Right, bounds.Bottom);
            }

            if(m_ContactPicture != null)
            {
                Rectangle rectDest = new Rectangle(bounds.Left,
                                                   bounds.Top + 1,
                                                   pictureWidth,
                                                   pictureHeight);

                // The source rectangle comes from MyTool.AdjustPictureSize for the thumbnail size;
                // the placeholder below is instead stretched whole.
                Rectangle rectSource = MyTool.AdjustPictureSize(m_ContactPicture, pictureWidth, pictureHeight);

                g.DrawImage(m_ContactPicture, rectDest, rectSource, GraphicsUnit.Pixel);
            }
            else if (m_NullContactPicture != null)
            {
                Rectangle rectDest = new Rectangle(bounds.Left,
                                                   bounds.Top + 1,
                                                   pictureWidth,
                                                   pictureHeight);

                Rectangle rectSource = new Rectangle(0, 0,
                                                     m_NullContactPicture.Width,
                                                     m_NullContactPicture.Height);

                g.DrawImage(m_NullContactPicture, rectDest, rectSource, GraphicsUnit.Pixel);
            }

            // The number is drawn inside this test too, so an item with an empty name shows
            // neither line of text. With a 40-pixel row at top 80, the name sits at y 85 and the
            // number at y 101, both 42 pixels right of the left edge.
            if (!string.IsNullOrEmpty(m_ContactName))
            {
                if (m_selected)
                {
                    g.DrawString(m_ContactName, m_FontBold, m_NameSelectedTextColor, bounds.Left + c_OFFSET_TEXT_POS_X, bounds.Top + c_OFFSET_TEXT_POS_Y_1);
                }
                else
                {
                    g.DrawString(m_ContactName, m_FontBold, m_NameTextColor, bounds.Left + c_OFFSET_TEXT_POS_X, bounds.Top + c_OFFSET_TEXT_POS_Y_1);
                }

                g.DrawString(m_ContactNumber, m_FontRegular, m_NumberTextColor, bounds.Left + c_OFFSET_TEXT_POS_X, bounds.Top + c_OFFSET_TEXT_POS_Y_2);
            }
        }
    }
}
