/*
 * Describes a button that is not a Windows control but is drawn and driven by its host panel. The
 * host gives its position in unscaled units through Size, and ScaleToVGA multiplies that into
 * Bounds. The host draws it by calling Render with its own Graphics, tests Bounds against the
 * pointer, sets Pressed, and calls MouseReleased or MousePressed to raise the matching event.
 * Render picks the up or down image from Pressed, then lays out Text1, Text2, Param1 and Param2
 * according to ButtonType and Multiline.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TeldaRia
{
    /// <summary>
    /// Button with Transparent viewing mode
    /// </summary>
    public class MyTransparentButton
    {
        /// <summary>
        /// This enum define the Button Type
        /// </summary>
        public enum ButtonType { None, DateTime, Repeat, Categories, Alarm, CatOption, Save, Cancel, SIP, Menu, Send }

        /// <summary>
        /// This is the interface for the button
        /// </summary>
        public interface IButton
        {
            /// <summary>
            /// Set the position and size of the button
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <param name="w"></param>
            /// <param name="h"></param>
            void Size(int x, int y, int w, int h);

            ButtonType SetType { get; set; }
            bool Visible { get; set; }
            int ScaleToVGA { set; }
            int BorderSX { set; }
            int BorderDX { set; }
            int CenterCommand { set; }
            bool Multiline { set; get; }
            bool Pressed { set; get; }
            IImage ImageUp { set; }
            IImage ImageDown { set; }
            string Text1 { set; get; }
            string Text2 { set; get; }
            string Param1 { set; get; }
            string Param2 { set; get; }
            Rectangle Bounds { set; get; }
            void Render(Graphics gx);
            void MousePressed();
            void MouseReleased();
        }

        /// <summary>
        /// Raised by MousePressed and MouseReleased; RepeatPanel subscribes to ButtonReleased to
        /// run its Save and Cancel actions.
        /// </summary>
        public event EventHandler ButtonPressed;
        public event EventHandler ButtonReleased;

        private string m_Text1 = "";
        private string m_Text2 = "";
        private string m_Param1 = "";
        private string m_Param2 = "";
        private bool m_bPressed;
        private bool m_bMultiline;
        private bool m_bVisible = true;
        private int m_ScaleToVGA = 1;
        private int m_BorderSX;
        private int m_BorderDX;
        private int m_BorderIconSX;
        private int m_CenterCommand;
        private ButtonType m_ButtonType;
        private Rectangle m_Bounds;
        private IImage m_ImgUp;
        private IImage m_ImgDown;
        /// <summary>
        /// Unscaled position and size as passed to Size, kept so Resize can rebuild m_Bounds
        /// whenever ScaleToVGA changes.
        /// </summary>
        private int xPos;
        private int yPos;
        private int m_Width;
        private int m_Height;

        /// <summary>
        /// Constructor
        /// </summary>
        public MyTransparentButton()
        {
            // Default margins in unscaled units: a left text margin of 15, a right parameter
            // margin of 35, and a 20-unit icon strip that Save and Cancel text is kept clear of.
            m_BorderSX = 15;
            m_BorderDX = 35;
            m_BorderIconSX = 20;
            m_CenterCommand = 50;
            m_ButtonType = ButtonType.None;
        }

        /// <summary>
        /// Set the position and size of the button
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        public void Size(int x, int y, int w, int h)
        {
            xPos = x;
            yPos = y;
            m_Width = w;
            m_Height = h;
            // Bounds is the scaled rectangle used for hit-testing, e.g. Size(10, 0, 36, 36) at
            // scale 2 gives (20, 0, 72, 72); before any ScaleToVGA is set the scale is 1.
            m_Bounds = new Rectangle(x * m_ScaleToVGA, y * m_ScaleToVGA, w * m_ScaleToVGA, h * m_ScaleToVGA);
        }

        private void Resize()
        {
            m_Bounds = new Rectangle(xPos * m_ScaleToVGA, yPos * m_ScaleToVGA, m_Width * m_ScaleToVGA, m_Height * m_ScaleToVGA);
        }

        public bool Visible
        {
            set { m_bVisible = value; }
            get { return m_bVisible; }
        }

        public ButtonType SetType
        {
            set { m_ButtonType = value; }
            get { return m_ButtonType; }
        }

        public int ScaleToVGA
        {
            set
            {
                m_ScaleToVGA = value;
                // Setting the scale after Size works because Resize recomputes m_Bounds from the
                // stored unscaled values; any rectangle put in through the Bounds setter is
                // replaced at this point.
                Resize();
            }
        }

        public int BorderSX
        {
            set { m_BorderSX = value; }
        }

        public int BorderDX
        {
            set { m_BorderDX = value; }
        }

        public int CenterCommand
        {
            set { m_CenterCommand = value; }
        }

        public string Text1
        {
            set { m_Text1 = value; }
            get { return m_Text1; }
        }

        public string Text2
        {
            set { m_Text2 = value; }
            get { return m_Text2; }
        }

        public string Param1
        {
            set { m_Param1 = value; }
            get { return m_Param1; }
        }

        public string Param2
        {
            set { m_Param2 = value; }
            get { return m_Param2; }
        }

        public bool Multiline
        {
            set { m_bMultiline = value; }
            get { return m_bMultiline; }
        }

        public bool Pressed
        {
            set { m_bPressed = value; }
            get { return m_bPressed; }
        }

        public IImage ImageUp
        {
            set { m_ImgUp = value; }
        }

        public IImage ImageDown
        {
            set { m_ImgDown = value; }
        }

        public Rectangle Bounds
        {
            set { m_Bounds = value; }
            get { return m_Bounds; }
        }

        /// <summary>
        /// Render of button
        /// </summary>
        /// <param name="gx"></param>
        public void Render(Graphics gx)
        {
            // An invisible button draws nothing, neither image nor text.
            if (!m_bVisible) return;

            // The images draw through a raw device context taken from gx, so nothing else is drawn
            // on gx until the handle is released below.
            IntPtr dc = gx.GetHdc();

            // Unlike Bounds, the third and fourth values are far edges (position plus size):
            // Size(193, 0, 36, 36) at scale 1 gives 193, 0, 229, 36.
            Rectangle rect = new Rectangle(xPos * m_ScaleToVGA, yPos * m_ScaleToVGA,
                (xPos + m_Width) * m_ScaleToVGA, (yPos + m_Height) * m_ScaleToVGA);

            // While pressed the down image is shown, falling back to the up image when no down
            // image was given; when not pressed and no up image is set, only the text is drawn.
            if(m_bPressed)
            {
                if (m_ImgDown != null)
                    m_ImgDown.Draw(dc, ref rect, IntPtr.Zero);
                else
                    m_ImgUp.Draw(dc, ref rect, IntPtr.Zero);
            }
            else
            {
                if (m_ImgUp != null)
                    m_ImgUp.Draw(dc, ref rect, IntPtr.Zero);
            }

            // The handle is returned before RenderText because GDI+ drawing calls on gx are not
            // accepted while its device context is held.
            gx.ReleaseHdc(dc);

            // Text1 starts as an empty string, so the text layout runs unless Text1 has been set
            // to null.
            if (Text1 != null)
                RenderText(gx);
        }

        public void RenderText(Graphics gx)
        {
            // Fonts and brushes are created on every call and disposed at the end, so nothing is
            // kept between renders.
            Font font = new Font("Tahoma", 10, FontStyle.Regular);
            Font fontB = new Font("Tahoma", 10, FontStyle.Bold);
            SolidBrush BrushBlack = new SolidBrush(Color.Black);
            SolidBrush BrushGray = new SolidBrush(Color.Gray);
            SolidBrush BrushWhite = new SolidBrush(Color.White);
            SizeF size;

            if (!m_bMultiline)
            {
                // Save and Cancel show Text1 in white, centred in the part of Bounds to the right
                // of the icon strip. For Bounds (10, y, 36, 36) at scale 1, the text box starts at
                // x 30 and is 36 - 23 = 13 wide.
                if (m_ButtonType == ButtonType.Save || m_ButtonType == ButtonType.Cancel)
                {
                    StringFormat format = new StringFormat();

                    format.Alignment = StringAlignment.Center;
                    format.LineAlignment = StringAlignment.Center;

                    Rectangle rect = new Rectangle(m_Bounds.Left + (m_BorderIconSX * m_ScaleToVGA), m_Bounds.Top,
                        m_Bounds.Width - ((m_BorderIconSX + 3) * m_ScaleToVGA), m_Bounds.Height);

                    gx.DrawString(m_Text1, fontB, BrushWhite, rect, format);
                    format.Dispose();
                }
                else
                {
                    // Other single-line buttons draw bold Text1 at x = BorderSX times scale,
                    // measured from the surface's left edge rather than Bounds.Left. The text is
                    // centred vertically by (Height - text height) / 2, white when pressed and
                    // gray otherwise.
                    size = gx.MeasureString(m_Text1, fontB);

                    if (m_bPressed)
                        gx.DrawString(m_Text1, fontB, BrushWhite, m_BorderSX * m_ScaleToVGA, m_Bounds.Top + (m_Bounds.Height - size.Height) / 2);
                    else
                        gx.DrawString(m_Text1, fontB, BrushGray, m_BorderSX * m_ScaleToVGA, m_Bounds.Top + (m_Bounds.Height - size.Height) / 2);

                    // Param1 is right-aligned so that its right end sits BorderDX scaled units
                    // inside Bounds.Right.
                    if (m_Param1 != null)
                    {
                        size = gx.MeasureString(m_Param1, font);
                        gx.DrawString(m_Param1, font, BrushBlack, m_Bounds.Right - size.Width - m_BorderDX * m_ScaleToVGA, m_Bounds.Top + (m_Bounds.Height - size.Height) / 2);
                    }
                }
            }
            else
            {
                // In the two-line layout, Text1 and Param1 end at the vertical middle of Bounds
                // and Text2 and Param2 start there. Names sit on the left and values are
                // right-aligned as in the single-line case.
                size = gx.MeasureString(m_Text1, fontB);
                gx.DrawString(m_Text1, fontB, BrushGray, m_BorderSX * m_ScaleToVGA, m_Bounds.Top + m_Bounds.Height / 2 - size.Height);
                gx.DrawString(m_Text2, fontB, BrushGray, m_BorderSX * m_ScaleToVGA, m_Bounds.Top + m_Bounds.Height / 2);

                size = gx.MeasureString(m_Param1, font);
                gx.DrawString(m_Param1, font, BrushBlack, m_Bounds.Right - size.Width - m_BorderDX * m_ScaleToVGA, m_Bounds.Top + m_Bounds.Height / 2 - size.Height);

                size = gx.MeasureString(m_Param2, font);
                gx.DrawString(m_Param2, font, BrushBlack, m_Bounds.Right - size.Width - m_BorderDX * m_ScaleToVGA, m_Bounds.Top + m_Bounds.Height / 2);
            }
            font.Dispose();
            fontB.Dispose();
            BrushBlack.Dispose();
            BrushGray.Dispose();
            BrushWhite.Dispose();
        }

        public void MousePressed()
        {
            ButtonPressed(this, new EventArgs());
        }

        /// <summary>
        /// RepeatPanel calls this when the pointer is released over a pressed button, which runs
        /// its Save or Cancel handler.
        /// </summary>
        public void MouseReleased()
        {
            ButtonReleased(this, new EventArgs());
        }
    }
}
