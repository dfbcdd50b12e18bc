/*
 * Draws one list row for KMainMenuControl: an optional background image stretched over the row, an
 * optional icon centred vertically at the left, then bold text on the left and regular parameter
 * text on the right, on one line or two. Layout offsets are fixed pixel values, doubled once at
 * construction when the parent is wider than 240 pixels. Images are drawn through a native device
 * context taken from the Graphics, which is released before any text is drawn with that same
 * Graphics. In single-line mode SetMaxDimText shortens the right-hand parameter so it stays within
 * about half of the text area.
 */
using System;
using System.Drawing;

namespace TeldaRia
{
    /// <summary>A convenient text/icon list item object</summary>
    public class KMainMenuItem : KMainMenuControl.IKMainMenuItem
    {
        /// <summary>
        /// One shared StringFormat, whose alignment is set again before each DrawString because the
        /// calls need different alignments.
        /// </summary>
        private StringFormat m_stringFormat = new StringFormat();

        /// <summary>
        /// Left text offset of 42 pixels when an icon is drawn and 10 without one; both double on a
        /// wide parent.
        /// </summary>
        private int c_OFFSET_TEXT_WITH_ICON = 42;
        private int c_OFFSET_TEXT_NO_ICON = 10;
        private int c_OFFSET_TEXT_POS_Y = 3;
        private int c_OFFSET_ICON_X = 5;
        private int c_OFFSET_RADIO_X = 25;
        private int c_OFFSET_MARGIN_SX = 25;

        private int c_ICON_WIDTH = 22;
        private int c_ICON_HEIGHT = 23;
        private int c_RADIO_WIDTH = 12;
        private int c_RADIO_HEIGHT = 12;

        private Font m_FontBold;
        private Font m_FontRegular;

        public Brush m_TextParamColor;
        public Brush m_TextColor;
        private KMainMenuControl m_parent;
        /// <summary>
        /// parent must be non-null here because SetToVGA reads its Size.
        /// </summary>
        public KMainMenuItem(KMainMenuControl parent)
        {
            m_parent = parent;
            m_FontBold = new Font("Tahoma", 10, FontStyle.Bold);
            m_FontRegular = new Font("Tahoma", 10, FontStyle.Regular);
           
            SetToVGA(parent);

        }

        /// <summary>
        /// value becomes Value; the radio_on and radio_off arguments are not stored.
        /// </summary>
        public KMainMenuItem(KMainMenuControl parent, string text, IImage pressed, IImage icon, IImage radio_on, IImage radio_off, object value)
        {
            m_parent = parent;
            m_Text1 = text;
            m_ImgPressed = pressed;
            m_ImgIcon = icon;
            m_value = value;
            m_FontBold = new Font("Tahoma", 10, FontStyle.Bold);
            m_FontRegular = new Font("Tahoma", 10, FontStyle.Regular);
        
            SetToVGA(parent);

        }

        /// <summary>
        /// The parent width is read only once, at construction, so later resizes do not change the
        /// layout. On a 480-pixel-wide parent every offset and size doubles, so the icon becomes 44
        /// by 46, while the fonts stay at 10 points.
        /// </summary>
        private void SetToVGA(KMainMenuControl parent)
        {
            if (parent.Size.Width > 240) // VGA
            {
                this.c_OFFSET_TEXT_WITH_ICON *= 2;
                this.c_OFFSET_TEXT_NO_ICON *= 2;
                this.c_OFFSET_ICON_X *= 2;
                this.c_OFFSET_RADIO_X *= 2;
                this.c_OFFSET_TEXT_POS_Y *= 2;
                this.c_OFFSET_MARGIN_SX *= 2;
                this.c_ICON_WIDTH *= 2;
                this.c_ICON_HEIGHT *= 2;
                this.c_RADIO_WIDTH *= 2;
                this.c_RADIO_HEIGHT *= 2;
            }
        }

        private bool b_Multiline;

        private IImage m_ImgNormal;
        private IImage m_ImgPressed;
        private IImage m_ImgIcon;
        private Bitmap m_BackgroundControl;

        /// <summary>
        /// Set on each Render call from whether an icon is present, and used for that call's text
        /// rectangles.
        /// </summary>
        private int c_OFFSET_TEXT_POS_X;

        /// <summary>Defines whether the text is drawn on 2 lines/parameters or just one
        /// </summary>
        public bool Multiline
        {
            get { return b_Multiline; }
            set { b_Multiline = value; }
        }

        private string m_Text1;
        private string m_Text2;
        private string m_Param1;
        private string m_Param2;



        private object m_value;


        private bool m_pressed;

        public bool Pressed
        {
            get { return m_pressed; }
            set { m_pressed = value; }
        }

        public string Text1
        {
            get { return m_Text1; }
            set { m_Text1 = value; }
        }

        public string Text2
        {
            get { return m_Text2; }
            set { m_Text2 = value; }
        }
        public string Param1
        {
            get { return m_Param1; }
            set { m_Param1 = value; }
        }
        public string Param2
        {
            get { return m_Param2; }
            set { m_Param2 = value; }
        }

        public IImage ImgNormal
        {
            get { return m_ImgNormal; }
            set { m_ImgNormal = value; }
        }
        public IImage ImgPressed
        {
            get { return m_ImgPressed; }
            set { m_ImgPressed = value; }
        }
        public IImage ImgIcon
        {
            get { return m_ImgIcon; }
            set { m_ImgIcon = value; }
        }
        public object Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        public KMainMenuControl Parent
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

        public void Render(Graphics gx, Rectangle bounds)
        {
            
            // The native handle is held only for the image draws; it has to be released before
            // Graphics methods such as DrawString are called.
            IntPtr nativeDC = gx.GetHdc();
            Rectangle rect;

            if ( this.m_ImgNormal != null )
            {
                // These rectangles carry the right and bottom edges in their width and height
                // slots; for example, a 240 by 60 row at (0, 60) becomes 0, 60, 240, 120.
                rect = new Rectangle(bounds.Left, bounds.Top, bounds.Left + bounds.Width, bounds.Top + bounds.Height);
                m_ImgNormal.Draw(nativeDC, ref rect, IntPtr.Zero);

            }

            if (m_ImgIcon != null)
            {
                // Centres the icon vertically: in a 60-pixel row, a 23-pixel icon starts (60 - 23)
                // / 2 = 18 pixels down by integer division.
                int top = bounds.Top + ((bounds.Height - c_ICON_HEIGHT) / 2);
                rect = new Rectangle(bounds.Left + c_OFFSET_ICON_X, top, bounds.Left + c_OFFSET_ICON_X + c_ICON_WIDTH, top + c_ICON_HEIGHT);
                m_ImgIcon.Draw(nativeDC, ref rect, IntPtr.Zero);

                c_OFFSET_TEXT_POS_X = c_OFFSET_TEXT_WITH_ICON;
            }
            else
            {
                c_OFFSET_TEXT_POS_X = c_OFFSET_TEXT_NO_ICON;
            }

           
            gx.ReleaseHdc(nativeDC);
            

            // Each half of the row holds bold text on the left and a parameter on the right within
            // the same rectangle. In a 60-pixel row the first rectangle starts 3 pixels down, the
            // second at 27, and both are 30 pixels high.
            if (b_Multiline)
            {
                //Draw text/parameter on first line
                m_stringFormat.Alignment = StringAlignment.Near;
                m_stringFormat.LineAlignment = StringAlignment.Center;
                rect = new Rectangle(bounds.Left + c_OFFSET_TEXT_POS_X, bounds.Top + c_OFFSET_TEXT_POS_Y, bounds.Width - c_OFFSET_MARGIN_SX, bounds.Height / 2);

                if (!String.IsNullOrEmpty(m_Text1))
                {
                    gx.DrawString(m_Text1, m_FontBold, m_TextColor, rect, m_stringFormat);
                }

                m_stringFormat.Alignment = StringAlignment.Far;
                m_stringFormat.LineAlignment = StringAlignment.Center;

                if (!String.IsNullOrEmpty(m_Param1))
                {
                    gx.DrawString(m_Param1, m_FontRegular, m_TextParamColor, rect, m_stringFormat);
                }

                //Draw text/parameter on second line
                m_stringFormat.Alignment = StringAlignment.Near;
                m_stringFormat.LineAlignment = StringAlignment.Center;
                // Only the position moves, so the second line keeps the first line's width and
                // half-row height.
                rect.Location = new Point(bounds.Left + c_OFFSET_TEXT_POS_X, bounds.Top + (bounds.Height / 2) - c_OFFSET_TEXT_POS_Y);
                if (!String.IsNullOrEmpty(m_Text2))
                {
                    gx.DrawString(m_Text2, m_FontBold, m_TextColor, rect, m_stringFormat);
                }

                m_stringFormat.Alignment = StringAlignment.Far;
                m_stringFormat.LineAlignment = StringAlignment.Center;

                if (!String.IsNullOrEmpty(m_Param2))
                {
                    gx.DrawString(m_Param2, m_FontRegular, m_TextParamColor, rect, m_stringFormat);
                }
            }
            else
            {
                //Single line 
                rect = new Rectangle(bounds.Left + c_OFFSET_TEXT_POS_X, bounds.Top , bounds.Width - c_OFFSET_MARGIN_SX, bounds.Height);

                // In single-line mode the rectangle spans the full row height, so vertically
                // centred text sits in the middle of the row.
                m_stringFormat.Alignment = StringAlignment.Near;
                m_stringFormat.LineAlignment = StringAlignment.Center;
                if (!String.IsNullOrEmpty(m_Text1))
                {
                    gx.DrawString(m_Text1, m_FontBold, m_TextColor, rect, m_stringFormat);
                }

                m_stringFormat.Alignment = StringAlignment.Far;
                m_stringFormat.LineAlignment = StringAlignment.Center;
                if (!String.IsNullOrEmpty(m_Param1))
                {
                    // Only the parameter is shortened; Text1 is drawn in full.
                    gx.DrawString(SetMaxDimText(gx,(rect.Width),m_Param1, m_FontRegular), m_FontRegular, m_TextParamColor, rect, m_stringFormat);
                }
            }
        }



        /// <summary>
        /// Text narrower than half of maxWidth comes back unchanged. Otherwise characters are added
        /// one at a time until the prefix reaches half the width, and "..." is appended; with
        /// maxWidth 200, the prefix stops at the first character that brings it to 100 pixels or
        /// more. If the result is not narrower than the full text, the full text is returned
        /// instead.
        /// </summary>
        private string SetMaxDimText(Graphics gx, int maxWidth, string text, System.Drawing.Font font)
        {
            System.Drawing.SizeF size;
            
            size = gx.MeasureString(text, font);
                

            string sRetString = "";
            if (size.Width >= maxWidth /2 )
            {
                for (int iCnt = 0; iCnt < text.Length; iCnt++)
                {
                    sRetString += text[iCnt];
                    size = gx.MeasureString(sRetString, font);

                    if (size.Width >= maxWidth / 2)
                    {
                        sRetString += "...";
                        break;
                    }
                }
            }
            else
            {
                sRetString = text;
            }

            System.Drawing.SizeF newSize = gx.MeasureString(sRetString, font);
            if ( newSize.Width  >= gx.MeasureString(text, font).Width)
                return text;
            else
                return sRetString;
        }
    }
}
