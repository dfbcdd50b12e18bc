/*
 * Scrolling is driven from the mouse handlers. A press captures the pointer and stops any fling,
 * and each move shifts m_yOffset by the finger's travel and records a speed. The release either
 * hands the row under the finger to OnTap or starts a 10 ms timer that keeps moving the list, with
 * a falling speed, until OnSettled. ClipScrollPosition bounds every change of m_yOffset, and
 * OnPaint draws through the subclass's RenderItem only the rows that meet m_Bounds, then a
 * proportional scroll bar. BeginUpdate and EndUpdate batch changes so that Reset, which returns to
 * the top and rebuilds the back buffer, runs once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TeldaRia
{
    /// <summary>
    /// Owner-drawn, finger-scrolled list of fixed-height rows, shared by KListControl,
    /// KRadioControl and KContactControl. m_yOffset is the scroll distance in pixels from the top
    /// of the content, and all painting goes through a back buffer sized to m_Bounds.
    /// </summary>
    public abstract class KScrollControl : UserControl
    {
        protected int m_itemHeight = 40;
        protected int m_yOffset;
        /// <summary>
        /// -1 means no row is selected, and Reset always puts it back to -1.
        /// </summary>
        protected int m_selectedIndex = -1;
        protected bool m_updating;
        /// <summary>
        /// Taken from Bounds at construction; afterwards only ItemHeight (height) and ItemWidth
        /// (width) change it, so it does not follow a resize on its own.
        /// </summary>
        protected Rectangle m_Bounds;
        protected Bitmap m_backgroundImg;

        /// <summary>
        /// Pixels moved per timer tick; a positive value moves toward later rows.
        /// </summary>
        private int m_velocity;
        private int m_maxVelocity = 10;
        /// <summary>
        /// Never reset, so the phase of the every-tenth-tick slowdown carries over from one fling
        /// to the next.
        /// </summary>
        private int m_timerCount;
        private int m_oldY;
        /// <summary>
        /// -1 when no press is in progress, which makes OnMouseMove and OnMouseUp ignore the
        /// pointer.
        /// </summary>
        private int m_mouseDownY = -1;
        private Bitmap m_backBufferBitmap;
        private Graphics m_backBuffer;
        private Timer m_timer = new Timer();

        /// <summary>
        /// Serves as the drop in fling speed, the speed at or below which a fling stops, and the
        /// multiplier of the drag speed.
        /// </summary>
        public int StepVelocity = 1;
        /// <summary>
        /// Multiplies the scroll bar's 5-pixel width and its margins.
        /// </summary>
        public int ScaleToVGA = 1;
        public Color ScrollBarColor;

        protected KScrollControl()
        {
            m_Bounds = new Rectangle(this.Bounds.Left, this.Bounds.Top, this.Bounds.Width, this.Bounds.Height);
            CreateBackBuffer();
            m_timer.Interval = 10;
            m_timer.Tick += new EventHandler(m_timer_Tick);
        }

        protected override void Dispose(bool disposing)
        {
            CleanupBackBuffer();
            m_timer.Enabled = false;
            base.Dispose(disposing);
        }

        protected abstract int ItemCount { get; }
        protected abstract void RenderItem(Graphics g, int index, Rectangle bounds);
        /// <summary>A tap, less than half a row of movement, on row index.</summary>
        protected abstract void OnTap(int index);
        /// <summary>Called when a fling has come to rest.</summary>
        protected virtual void OnSettled() { }

        public int MaxVelocity
        {
            get { return m_maxVelocity; }
            set { m_maxVelocity = value; }
        }

        /// <summary>
        /// Set it after the control has its final size: the height is re-read from the control.
        /// </summary>
        public int ItemHeight
        {
            get { return m_itemHeight; }
            set
            {
                m_itemHeight = value;
                // Re-reading Height and calling Reset rebuilds the back buffer at that height;
                // between BeginUpdate and EndUpdate the rebuild waits for EndUpdate.
                m_Bounds.Height = this.Height;
                Reset();
            }
        }

        public int ItemWidth
        {
            get { return m_Bounds.Width; }
            // Only m_Bounds changes; the back buffer keeps its old width until the next Reset.
            set { m_Bounds.Width = value; }
        }

        public void BeginUpdate()
        {
            m_updating = true;
        }

        public void EndUpdate()
        {
            m_updating = false;
            Reset();
        }

        /// <summary>
        /// Scrolls so that row 'value' is at the top, as far as the content allows.
        /// </summary>
        protected void ScrollTo(int value)
        {
            // With 40-pixel rows, value 3 asks for 120 pixels; 5 rows in a 150-pixel view allow at
            // most 200 - 150 = 50, so the list stops at 50.
            m_yOffset = m_itemHeight * value;
            ClipScrollPosition();
            Invalidate();
        }

        protected void Reset()
        {
            if (m_updating)
                return;
            m_selectedIndex = -1;
            this.Capture = false;
            m_timer.Enabled = false;
            m_yOffset = 0;
            m_velocity = 0;
            CreateBackBuffer();
            Invalidate();
        }

        private void m_timer_Tick(object sender, EventArgs e)
        {
            if (this.Capture)
                return;
            // Ten-millisecond ticks lower the speed by StepVelocity on every tenth tick. With
            // StepVelocity 1, a start speed of 10 and the counter at 0, the speed reaches 1 after
            // 81 ticks, about 0.8 s.
            if (Math.Abs(m_velocity) > StepVelocity)
            {
                m_yOffset += m_velocity;
                // Reaching either end stops the fling at once.
                if (ClipScrollPosition())
                    m_velocity = 0;
                else if (((m_timerCount++) % 10) == 0)
                    m_velocity -= Math.Sign(m_velocity) * StepVelocity;
                Invalidate();
            }
            // Also true on the first tick when the release speed was already at most StepVelocity,
            // so a slow release settles at once and OnSettled still runs.
            if (Math.Abs(m_velocity) <= StepVelocity)
            {
                m_timer.Enabled = false;
                m_velocity = 0;
                OnSettled();
            }
        }

        /// <summary>
        /// Keeps the offset inside the content and tells whether it had to be moved.
        /// </summary>
        private bool ClipScrollPosition()
        {
            // Ten 40-pixel rows in a 150-pixel view give max 250; an empty list, or one shorter
            // than the view, gives 0 and pins the offset to the top.
            int max = Math.Max(0, ItemCount * m_itemHeight - m_Bounds.Height);
            int clipped = Math.Max(0, Math.Min(m_yOffset, max));
            bool moved = clipped != m_yOffset;
            m_yOffset = clipped;
            return moved;
        }

        /// <summary>
        /// Left empty because OnPaint covers the whole area from the back buffer.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Copies the part of the background image that lies under this control, so the list lines
        /// up with its parent's background.
        /// </summary>
        protected virtual void DrawBackground(Graphics g)
        {
            if (m_backgroundImg != null)
            {
                // The source rectangle is taken at the control's own Left and Top, so the image is
                // read as covering the parent in the parent's coordinates.
                g.DrawImage(m_backgroundImg, new Rectangle(0, 0, m_Bounds.Width, m_Bounds.Height),
                    new Rectangle(this.Bounds.Left, this.Bounds.Top, m_Bounds.Width, m_Bounds.Height), GraphicsUnit.Pixel);
            }
        }

        protected virtual bool ShowScrollBar
        {
            get { return true; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Null when the buffer was freed and not rebuilt, as after Dispose.
            if (m_backBuffer == null)
            {
                base.OnPaint(e);
                return;
            }
            DrawBackground(m_backBuffer);
            // Offset 130 with 40-pixel rows starts at row 3, drawn 10 pixels above the top and cut
            // off; the loop ends at the first row wholly outside m_Bounds.
            for (int i = Math.Max(0, m_yOffset / m_itemHeight); i < ItemCount; i++)
            {
                Rectangle rect = ItemBounds(i);
                if (!m_Bounds.IntersectsWith(rect))
                    break;
                RenderItem(m_backBuffer, i, rect);
            }
            if (ShowScrollBar && m_Bounds.Height < ItemCount * m_itemHeight)
            {
                // A 200-pixel view over ten 40-pixel rows gives factor 0.5 and a bar 92 pixels
                // tall; at the largest offset, 200, the bar starts 105 pixels down and ends at
                // 197.
                float factor = (float)m_Bounds.Height / (float)(ItemCount * m_itemHeight);
                Rectangle bar = new Rectangle(m_Bounds.Right - (5 * ScaleToVGA), m_Bounds.Top + (5 * ScaleToVGA) + (int)(m_yOffset * factor),
                    5 * ScaleToVGA, (int)((m_Bounds.Height - (15 * ScaleToVGA)) * factor));
                m_backBuffer.FillRectangle(new SolidBrush(ScrollBarColor), bar);
            }
            e.Graphics.DrawImage(m_backBufferBitmap, 0, 0);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!this.Enabled)
                return;
            // Capture keeps move and up events coming here after the finger leaves the control,
            // and it makes the timer ticks do nothing.
            this.Capture = true;
            m_timer.Enabled = false;
            m_oldY = e.Y;
            m_mouseDownY = e.Y;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left && m_mouseDownY != -1)
            {
                // Moving the finger up gives a positive delta, and the list follows the finger
                // pixel for pixel.
                int delta = m_oldY - e.Y;
                // Half the step, by integer division, times StepVelocity, capped at MaxVelocity: a
                // 30-pixel move gives 15, capped to 10 by default, and a 1-pixel move gives 0.
                // Only the last move sets the fling speed.
                m_velocity = Math.Max(-m_maxVelocity, Math.Min(m_maxVelocity, (delta / 2) * StepVelocity));
                m_yOffset += delta;
                ClipScrollPosition();
                m_oldY = e.Y;
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (m_mouseDownY == -1)
                return;
            // Only the ends of the press count: with 40-pixel rows a tap is under 20 pixels from
            // the press point, however far the finger went in between.
            bool tap = Math.Abs(e.Y - m_mouseDownY) < m_itemHeight / 2;
            m_mouseDownY = -1;
            this.Capture = false;
            if (tap)
            {
                // A release at y 55 with offset 130 and m_Bounds.Top 0 gives 185 / 40, row 4; a
                // tap below the last row gives an index past ItemCount and is ignored.
                int index = (e.Y + m_yOffset - m_Bounds.Top) / m_itemHeight;
                if (index >= 0 && index < ItemCount)
                {
                    if (MainForm.m_bVibrationON)
                    {
                        LED l = new LED();
                        l.Vibrate(40);
                    }
                    OnTap(index);
                }
            }
            else
            {
                // The speed left by the last OnMouseMove carries the list on from here.
                m_timer.Enabled = true;
            }
            Invalidate();
        }

        protected Rectangle ItemBounds(int index)
        {
            return new Rectangle(m_Bounds.Left, m_Bounds.Top + (m_itemHeight * index - m_yOffset), m_Bounds.Width, m_itemHeight);
        }

        private void CleanupBackBuffer()
        {
            if (m_backBufferBitmap != null)
            {
                m_backBufferBitmap.Dispose();
                m_backBufferBitmap = null;
                m_backBuffer.Dispose();
                m_backBuffer = null;
            }
        }

        private void CreateBackBuffer()
        {
            CleanupBackBuffer();
            // A zero width or height in m_Bounds makes the Bitmap constructor throw
            // ArgumentException, so the control needs a size before this runs.
            m_backBufferBitmap = new Bitmap(m_Bounds.Width, m_Bounds.Height);
            m_backBuffer = Graphics.FromImage(m_backBufferBitmap);
        }
    }
}
