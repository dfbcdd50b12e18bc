/*
 * Draws one task row and holds its data. On each paint the list control passes the item and its
 * row rectangle to Render, which draws several parts: a selection fill, top and bottom rules, a
 * bold subject line, a smaller line with due date and priority, and a status image at the right.
 * Layout offsets start at QVGA sizes and are doubled once in the constructor when the parent is
 * wider than 240 pixels. The public brush fields are filled in by the creator after construction
 * and must be set before the first paint.
 */
using System;

using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

namespace TeldaRia
{
    /// <summary>
    /// Implements listitem for model-view interaction pattern.
    /// </summary>
    public class KTaskListItem : KTaskListControl.IKTaskListItem
    {
        /// <summary>
        /// Caption.
        /// </summary>
        public string m_TaskSubject;
        /// <summary>
        /// Shown after the due date on the details line, and also read and written through the Text
        /// property.
        /// </summary>
        public string m_TaskPriority;

        /// <summary>
        /// Associated image.
        /// </summary>
        public IImage m_ImgNormal;
        /// <summary>
        /// Drawn in place of the normal image once the task is completed.
        /// </summary>
        public IImage m_ImgSelected;

        Font m_FontBold;
        Font m_FontRegular;

        Pen m_Pen;

        public DateTime m_DueDate;

        private KTaskListControl m_parent;
        public ItemId m_itemID;
        private object m_value;
        bool m_selected;
        bool m_completed;


        /// <summary>
        /// Pixel offsets at QVGA size. X offsets run from the row's left edge for text and back
        /// from its right edge for the image. Y offsets run from the row's top for the two text
        /// lines.
        /// </summary>
        private int c_OFFSET_TEXT_POS_X = 10;
        private int c_OFFSET_TEXT_POS_Y_1 = 5;
        private int c_OFFSET_TEXT_POS_Y_2 = 21;
        private int c_OFFSET_IMAGE_POS_X = 35;
        private int c_IMAGE_HEIGHT;
        private int c_IMAGE_WIDTH;

        public Brush m_TaskTextColor;
        public Brush m_TaskTextSelectedColor;
        public Brush m_DetailsTextColor;
        public Brush m_OverDueTextColor;
        public Brush m_SelectedColor;

        public KTaskListItem(KTaskListControl parent, ItemId itemId, Object value)
        {
            m_parent = parent;
            m_itemID = itemId;
            m_value = value;
            m_Pen = new Pen(Color.LightGray);
            m_FontBold = new Font("Tahoma", 10f, FontStyle.Bold);
            m_FontRegular = new Font("Tahoma", 8f, FontStyle.Regular);
            c_IMAGE_WIDTH = 22;
            c_IMAGE_HEIGHT = 22;

            // Scaling uses the parent's width at construction, so a later resize of the control
            // does not change an item's sizes. For example, on a 480-wide parent the image becomes
            // 44 by 44, with its left edge 70 pixels from the row's right edge.
            if (parent.Size.Width > 240)
            {
                c_OFFSET_TEXT_POS_X *= 2;
                c_OFFSET_TEXT_POS_Y_1 *= 2;
                c_OFFSET_TEXT_POS_Y_2 *= 2;
                c_OFFSET_IMAGE_POS_X *= 2;
                c_IMAGE_WIDTH *= 2;
                c_IMAGE_HEIGHT *= 2;
            }
        }

        public bool Selected
        {
            get { return m_selected; }
            set { m_selected = value; }
        }

        public bool Completed
        {
            get { return m_completed; }
            set { m_completed = value; }
        }

        public string Text
        {
            get { return m_TaskPriority; }
            set { m_TaskPriority = value; }
        }

        public string TaskSubject
        {
            get { return m_TaskSubject; }
            set { m_TaskSubject = value; }
        }

        public DateTime TaskDueDate
        {
            get { return m_DueDate; }
            set { m_DueDate = value; }
        }

        public ItemId ItemID
        {
            get { return m_itemID; }
            set { m_itemID = value; }

        }
        public Object Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        public KTaskListControl Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        public void Render(Graphics g, Rectangle bounds)
        {
            // Draw standard item without associated picture. Left and bottom underlining.
            if (m_selected)
            {
                g.FillRectangle(m_SelectedColor, bounds);
            }

            g.DrawLine(m_Pen, bounds.Left, bounds.Top, bounds.Right, bounds.Top);
            g.DrawLine(m_Pen, bounds.Left, bounds.Bottom, bounds.Right, bounds.Bottom);

            // The else below belongs to the inner test, so a null or empty subject draws no first
            // line at all. A task due at or before now and not completed uses the overdue brush
            // even when selected. The width handed to SetMaxDimText leaves room for the image: on
            // a 240-pixel row it is 240 - 10 - 35 - 22 = 173.
            if(!string.IsNullOrEmpty(m_TaskSubject))
            if(m_DueDate.CompareTo( DateTime.Now) <= 0 && m_completed == false) // check if overdue
            {
                g.DrawString(SetMaxDimText(g, bounds.Width - c_OFFSET_TEXT_POS_X - c_OFFSET_IMAGE_POS_X - c_IMAGE_WIDTH, 
                    m_TaskSubject, m_FontBold), m_FontBold, m_OverDueTextColor,
                    bounds.Left + c_OFFSET_TEXT_POS_X, bounds.Top + c_OFFSET_TEXT_POS_Y_1);
           }
            else
            {
                if (m_selected)
                {
                    g.DrawString(SetMaxDimText(g, bounds.Width - c_OFFSET_TEXT_POS_X - c_OFFSET_IMAGE_POS_X - c_IMAGE_WIDTH,
                        m_TaskSubject, m_FontBold), m_FontBold, m_TaskTextSelectedColor,
                        bounds.Left + c_OFFSET_TEXT_POS_X, bounds.Top + c_OFFSET_TEXT_POS_Y_1);

                }
                else
                {
                    g.DrawString(SetMaxDimText(g, bounds.Width - c_OFFSET_TEXT_POS_X - c_OFFSET_IMAGE_POS_X - c_IMAGE_WIDTH,
                        m_TaskSubject, m_FontBold), m_FontBold, m_TaskTextColor,
                        bounds.Left + c_OFFSET_TEXT_POS_X, bounds.Top + c_OFFSET_TEXT_POS_Y_1);
                }
            } 


            string txtDetails;
            // A due date equal to this fixed value shows the no-date text in place of a formatted
            // date.
            if (m_DueDate.CompareTo(new DateTime(4501,1,1)) != 0)
                txtDetails = MainForm.m_EndDate + ": " + m_DueDate.ToShortDateString() + ", " +
                    m_TaskPriority ;
            else
                txtDetails = MainForm.m_EndDate + ": " + MainForm.m_NoStartEndDate + ", " +
                    m_TaskPriority ;
            g.DrawString(txtDetails, m_FontRegular, m_DetailsTextColor,
                bounds.Left + c_OFFSET_TEXT_POS_X, bounds.Top + c_OFFSET_TEXT_POS_Y_2);

            // The device context is taken only after all text drawing and is released at the end,
            // because the Graphics object must not be used while its handle is held.
            IntPtr hdc = g.GetHdc();
            // Centres the image vertically; a 60-pixel row and a 22-pixel image put the image's
            // top 19 pixels below the row's top.
            int y = bounds.Top + ( bounds.Height - c_IMAGE_HEIGHT ) / 2;
            // The Rectangle is built with right and bottom edges in the width and height slots.
            // This matches the RECT that IImage.Draw reads.
            Rectangle rectImage = new Rectangle( 
                bounds.Right - c_OFFSET_IMAGE_POS_X, y, 
                ( bounds.Right - c_OFFSET_IMAGE_POS_X ) + c_IMAGE_WIDTH, 
                y + c_IMAGE_HEIGHT );

            if (m_completed)
            {
                if (m_ImgSelected != null)
				    m_ImgSelected.Draw(hdc, ref rectImage, IntPtr.Zero);
            }
            else
            {
                if (m_ImgNormal != null)
				    m_ImgNormal.Draw(hdc, ref rectImage, IntPtr.Zero);
            }
            g.ReleaseHdc( hdc );
        }

        /// <summary>
        /// Returns either the whole text or a prefix with "..." appended. For example, if the
        /// subject measures 200 and maxWidth is 173, characters are added one at a time until the
        /// prefix measures 173 or more. Then "..." is added, so the result keeps the character that
        /// crossed the limit.
        /// </summary>
        private string SetMaxDimText(Graphics gx, int maxWidth, string text, Font font)
        {
            SizeF measure = gx.MeasureString( text, font);
            string textPrint = "";

            if (measure.Width >= maxWidth)
            {
                int index;
                // find position to cut out
                for (index = 0; index < text.Length; index++)
                {
                    textPrint = textPrint + text[index];
                    measure = gx.MeasureString(textPrint, font);
                    if (measure.Width >= maxWidth)
                    {
                        textPrint = textPrint + "...";
                        break;
                    }
                }
            }
            else
            {
                textPrint = text;
            }

            SizeF measurePrint = gx.MeasureString(textPrint, font);
            // If the shortened form is not narrower than the whole text, the whole text is
            // returned.
            if (measurePrint.Width >= gx.MeasureString(text, font).Width)
                return text;
            return textPrint;
        }

    }

}
