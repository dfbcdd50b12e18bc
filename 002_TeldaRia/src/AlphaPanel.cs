using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;


namespace TeldaRia
{
    /// <summary>
    /// Panel with Transparent viewing mode
    /// </summary>
    public class AlphaPanel : Panel
    {
        private Bitmap m_BackImage;
        private Bitmap backBuffer;

        /// <summary>
        /// Constructor
        /// </summary>
        public AlphaPanel()
        {
            m_BackImage = MyTool.LoadBitmap(MainForm.m_PathSkin, "bk_alpha.jpg");
            backBuffer = new Bitmap(this.ClientSize.Width, this.ClientSize.Height, PixelFormat.Format32bppRgb);
        }

        /// <summary>
        /// Redefining of OnPaintBackground, this is empty for don't paint the Background
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Redefining of OnPaint for creating the effects
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The empty background override keeps the panel from being cleared before the blend.
            // This Graphics is needed only to get a device context for the skin image.
            using (Graphics g = Graphics.FromImage(m_BackImage))
            {
                IntPtr hdc = e.Graphics.GetHdc();
                IntPtr mdc = g.GetHdc();

                BlendFunction blend = new BlendFunction();
                blend.BlendOp = 0;
                blend.BlendFlags = 0;
                // A constant alpha of 80 out of 255 is roughly 31% opacity, and AlphaFormat 0
                // ignores per-pixel alpha. The whole image is stretched into a fixed 230 by 284
                // area at (5, 5).
                blend.SourceConstantAlpha = 80;
                blend.AlphaFormat = 0;
                PlatformAPIs.AlphaBlend(hdc, 5, 5, 230, 284, mdc, 0, 0, m_BackImage.Width, m_BackImage.Height, blend);

                e.Graphics.ReleaseHdc(hdc);
                g.ReleaseHdc(mdc);
            }
        }
    }
}
