/*
 * Shows a vertically scrolling list of fixed-height rows that the user drags with the stylus or
 * finger. Each paint draws into an off-screen bitmap: a slice of a skin background image, then
 * every row that meets the view through its Render method, then a scroll indicator, and finally
 * copies the bitmap to the screen. m_yOffset is the shared scroll position. Mouse moves add the
 * drag distance to it, the timer keeps adding the last drag velocity after release while slowing
 * it, and ClipScrollPosition keeps it in range after each change. A release close to where the
 * press started counts as a tap: it selects the row under it, raises OnPickField with its index
 * and snaps the list to a row boundary. Adding, removing or clearing items resets scrolling and
 * selection, except between BeginUpdate and EndUpdate, where EndUpdate then performs a single
 * reset.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.WindowsMobile.Status;


namespace TeldaRia
{
    /// <summary>
    /// A simple implementation of a listbox
    /// </summary>
    public class KMainMenuControl : UserControl
    {
        /// <summary>
        /// Raised from OnMouseUp with the tapped row index, after m_selectedItem is set and before
        /// the vibration and the snap.
        /// </summary>
        public event PickerEventHandler OnPickField;

        /// <summary>
        /// List order is display order; row i occupies content pixels i*m_itemHeight up to
        /// (i+1)*m_itemHeight.
        /// </summary>
        private List<IKMainMenuItem> m_items = new List<IKMainMenuItem>();

        /// <summary>
        /// Cap on drag velocity in pixels per timer tick, applied by ClipVelocity as the range
        /// -m_maxVelocity..m_maxVelocity.
        /// </summary>
        private int m_maxVelocity = 10;
        /// <summary>
        /// Pixels added to m_yOffset on each inertia tick; positive values scroll toward later
        /// rows. Mouse moves set it, and taps, Reset and ClipScrollPosition at either edge zero it.
        /// </summary>
        private int m_velocity;
        /// <summary>
        /// Serves both as the factor that turns drag distance into velocity and as the amount
        /// velocity drops every tenth tick. Inertia stops moving the list once the velocity
        /// magnitude is at or below it.
        /// </summary>
        public int StepVelocity = 1;
        /// <summary>
        /// Counts the ticks that move the list, so velocity decays only on every tenth one; the
        /// count carries over from one fling to the next.
        /// </summary>
        private int m_timerCount;

        //Scrolling
        private int m_oldX;
        /// <summary>
        /// Last pointer Y seen, so each move scrolls by the change since the previous event rather
        /// than since the press.
        /// </summary>
        private int m_oldY;
        /// <summary>
        /// Scroll position in pixels, meaning how far the content's top lies above the view's top;
        /// 0 shows the first row at the top.
        /// </summary>
        private int m_yOffset;

        //Selection
        private int m_itemHeight = 60;
        /// <summary>
        /// -1 when nothing is selected, as after Reset or a tap below the last row.
        /// </summary>
        private int m_selectedIndex;
        private IKMainMenuItem m_selectedItem;

        /// <summary>
        /// Y of the current press, or -1 when no press is in progress; OnMouseUp compares it with
        /// the release Y to tell a tap from a drag.
        /// </summary>
        private int m_mouseDownY = -1;
        /// <summary>
        /// While true, Reset does nothing, so a batch of changes between BeginUpdate and EndUpdate
        /// leads to one reset.
        /// </summary>
        private bool m_updating;

        /// <summary>
        /// Drives inertial scrolling. It is enabled on a drag release and disabled by
        /// AdjustPosition, by Reset, and by ClipScrollPosition at an edge.
        /// </summary>
        private Timer m_timer = new Timer();

        private bool m_Waiting;

        //Rectangle and Double Buffering
        private Rectangle m_Bounds;
        /// <summary>
        /// Off-screen surface sized from m_Bounds; OnPaint draws everything here, then copies it to
        /// the screen in one call.
        /// </summary>
        private Bitmap m_backBufferBitmap;
        private Graphics m_backBuffer;

        /// <summary>
        /// Stays null when the skin image cannot be loaded, and OnPaint then draws the rows without
        /// a background.
        /// </summary>
        Bitmap m_backgroundImg;

        //riferimento per il refresh
        private EventHandler m_selectedItemChanged;

        //colore del testo 
        public Color TextColor;
        public Color TextParamColor;
        public Color ScrollBarColor;
        /// <summary>
        /// Multiplier for scrollbar sizes and margins; for example, 2 turns the 5-pixel bar width
        /// into 10.
        /// </summary>
        public int ScaleToVGA = 1;

        //Test
        public string debug_Text;

        public string SelectedPhoneNumber;


        /// <summary>
        /// Copies the control's current bounds as the drawing area and allocates a back buffer of
        /// that size. Later size changes reach m_Bounds only through ItemHeight and ItemWidth.
        /// </summary>
        public KMainMenuControl()
        {
            m_Bounds = new Rectangle(this.Bounds.Left, this.Bounds.Top, this.Bounds.Width, this.Bounds.Height);

            CreateBackBuffer();
            m_backgroundImg = null;

           string sfilePath =  System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            
           // The image is read from the Skins folder beside the executable, in the subfolder named
           // by MainForm.m_PathSkin.
           string filename = sfilePath + @"\Skins\" + MainForm.m_PathSkin + @"\bg.main.task.jpg";

           // Any failure while loading is swallowed, leaving m_backgroundImg null so the control
           // still works.
           try
           {
               m_backgroundImg = new Bitmap(filename.Replace('\\', System.IO.Path.DirectorySeparatorChar));
           }
           catch
           {
           }

            m_timer.Interval = 10;
            m_timer.Tick += m_timer_Tick;
        }

        protected override void Dispose(bool disposing)
        {
            // The back buffer is released and the timer disabled in every case, while the timer
            // and background image are disposed only when disposing is true.
            CleanupBackBuffer();
            m_timer.Enabled = false;
            if (disposing)
                m_timer.Dispose();
            if (disposing && m_backgroundImg != null)
                m_backgroundImg.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Backed by a plain delegate field that Reset raises. It therefore fires on add, remove,
        /// clear, an ItemHeight change and EndUpdate when not updating, but not on a tap or on
        /// SetIndex.
        /// </summary>
        public event EventHandler SelectedItemChanged
        {
            add { m_selectedItemChanged += value; }
            remove { m_selectedItemChanged -= value; }
        }


        /// <summary>Indexer over the listbox items. Returning an item allows the containing
        /// control take responsibility for user interaction, such as highlighting.</summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public IKMainMenuItem this[int index]
        {
            get
            {
                // An index outside 0..Count-1 throws ArgumentOutOfRangeException from the list.
                return m_items[index];
            }
        }


        public int SelectedIndex
        {
            get
            {
                return m_selectedIndex;
            }
        }

        public IKMainMenuItem SelectedItem { get { return m_selectedItem; } }

        /// <summary>Gets/Sets the state of the waiting.
        /// </summary>
        public bool Waiting
        {
            get
            {
                return m_Waiting;
            }
            set
            {
                m_Waiting = value;
            }
        }


        public int Count
        {
            get
            {
                return m_items.Count;
            }
        }

        /// <summary>Gets/Sets the maximum velocity of the listbox (inertial scrolling)</summary>
        public int MaxVelocity
        {
            get
            {
                return m_maxVelocity;
            }
            set
            {
                m_maxVelocity = value;
            }
        }


        /// <summary>Gets/Sets the height of the items in the listbox. All items are the same height</summary>
        public int ItemHeight
        {
            get
            {
                return m_itemHeight;
            }
            set
            {
                m_itemHeight = value;
                // Refreshes the view height from the control's current height; Reset then rebuilds
                // the back buffer at that size and scrolls to the top.
                m_Bounds.Height = this.Height;
                Reset();
            }
        }

        /// <summary>Gets/Sets the width of the items in the listbox. All items are the same width</summary>
        public int ItemWidth
        {
            get
            {
                return m_Bounds.Width;
            }
            set
            {
                // Only m_Bounds changes here; the back buffer keeps its old width until the next
                // Reset.
                m_Bounds.Width = value;
            }
        }

        /// <summary>Adds a new item to the bottom of list</summary>
        /// <param name="item">The item to add</param>
        public void AddItem(string text, IImage pressed, IImage icon, IImage radio_on, IImage radio_off)
        {
            // The item's brushes are built from TextColor and TextParamColor as they are at this
            // moment, so later colour changes do not reach items already added.
            KMainMenuItem item = new KMainMenuItem(this, text, pressed, icon, radio_on, radio_off, "");
            item.m_TextColor = new SolidBrush(this.TextColor);
            item.m_TextParamColor = new SolidBrush(this.TextParamColor);
            this.AddItem(item);
        }
 
        /// <summary>Adds a new item to the bottom of list</summary>
        /// <param name="item">The item to add</param>
        public void AddItem(IKMainMenuItem item)
        {
            // Claims the item for this list before storing it; Reset then scrolls to the top and
            // clears the selection.
            item.Parent = this;
            m_items.Add(item);
            Reset();
        }

        /// <summary>Removes an item from the list and resets the selection
        /// </summary>
        /// <param name="item">The item to remove</param>
        public void RemoveItem(IKMainMenuItem item)
        {
            m_items.Remove(item);
            Reset();
        }


        /// <summary>Removes all items from the list. Will deselect the item</summary>
        public void Clear()
        {
            m_items.Clear();
            Reset();
        }


        /// <summary>Signals an item that it needs to repaint. Use this method if the item rendering has changed</summary>
        /// <param name="item">The item to repaint</param>
        public void Invalidate(IKMainMenuItem item)
        {
            // IndexOf gives -1 for an item not in the list, which places the bounds one row above
            // the first row.
            Rectangle bounds = ItemBounds(m_items.IndexOf(item));

            // Rows outside the visible area are not repainted.
            if (m_Bounds.IntersectsWith(bounds))
            {
                Invalidate(bounds);
            }
        }


        /// <summary>Suspends updating of the control</summary>
        public void BeginUpdate()
        {
            m_updating = true;
        }

        /// <summary>Resumes updating and resets all state in the control</summary>
        public void EndUpdate()
        {
            m_updating = false;
            Reset();
        }

        void m_timer_Tick(object sender, EventArgs e)
        {
            // Inertia runs only while no press holds the capture and some velocity remains.
            if (!Capture && m_velocity != 0)
            {
                // Worked case with StepVelocity 1 and velocity 10: the list moves 10 px on each of
                // ten ticks, then 9 px for ten ticks, and so on down to 2 px. At 1 the offset
                // stops changing, though each tick still repaints.
                if (Math.Abs(m_velocity) > StepVelocity)
                {
                    m_yOffset += m_velocity;
                    ClipScrollPosition();

                    //Must have this inside test for no velocity because m_timer is stopped in ClipScroll
                    if ((++m_timerCount) % 10 == 0)
                    {
                        if (m_velocity < -StepVelocity)
                        {
                            m_velocity += StepVelocity;
                        }
                        else if (m_velocity > StepVelocity)
                        {
                            m_velocity -= StepVelocity;
                        }
                    }
                }
                Invalidate();
            }
        }

        public void SetIndex(int value)
        {
            // Scrolls so the chosen row is at the top, unless that would pass the last offset. For
            // example, row 8 of ten 60-pixel rows in a 300-pixel view asks for 480, which is
            // clipped to 300. No event is raised.
            m_selectedIndex = value;
            m_selectedItem = m_items[value];
            m_yOffset = m_itemHeight * value;
            ClipScrollPosition();
            Invalidate();
        }

        /// <summary>
        /// Snaps to the nearest row boundary and ends inertia. With 60-pixel rows, an offset of 95
        /// (remainder 35, above 30) goes to 120, and 80 (remainder 20) goes to 60; a remainder of
        /// exactly 30 rounds down.
        /// </summary>
        private void AdjustPosition()
        {
            int remainder = m_yOffset % m_itemHeight;
            if (remainder > m_itemHeight / 2)
            {
                m_yOffset += m_itemHeight - remainder;
            }
            else
            {
                m_yOffset -= remainder;
            }
            // At the bottom a row boundary can lie past the last offset, so the snap is clipped.
            ClipScrollPosition();

            m_timer.Enabled = false;

        }
        /// <summary>
        /// Keeps m_yOffset between 0 and Count*m_itemHeight - m_Bounds.Height, and at 0 when the
        /// rows fit in the view. Reaching either edge also ends inertia by zeroing velocity and
        /// stopping the timer.
        /// </summary>
        private void ClipScrollPosition()
        {
            if (m_yOffset < 0 || m_items.Count * m_itemHeight <= m_Bounds.Height)
            {
                m_yOffset = 0;
                m_velocity = 0;
                m_timer.Enabled = false;
            }
            else if (m_yOffset > (m_items.Count * m_itemHeight) - m_Bounds.Height)
            {
                m_yOffset = (m_items.Count * m_itemHeight) - m_Bounds.Height;
                m_velocity = 0;
                m_timer.Enabled = false;
            }

        }
        /// <summary>
        /// Keeps a velocity within ±m_maxVelocity; with the default cap, 15 becomes 10 and -15
        /// becomes -10.
        /// </summary>
        private void ClipVelocity(ref int velocity)
        {
            velocity = Math.Min(velocity, m_maxVelocity);
            velocity = Math.Max(velocity, -m_maxVelocity);
        }
        /// <summary>
        /// Left empty because OnPaint fills the whole surface from the back buffer, so the default
        /// erase is not needed.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }

        /// <summary>
        /// Reused by each paint as the running row index; its value means nothing between paints.
        /// </summary>
        int startIndex;
        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_backBuffer != null)
            {

                //disegna immagine di sfondo
                if(m_backgroundImg != null)
                {
                    // The source rectangle starts at the control's position in its parent, so the
                    // drawn slice of the background matches where the control sits.
                    m_backBuffer.DrawImage(m_backgroundImg, new Rectangle(0, 0, m_Bounds.Width, m_Bounds.Height),
                        new Rectangle(this.Bounds.Left, this.Bounds.Top, m_Bounds.Width, m_Bounds.Height),
                        GraphicsUnit.Pixel);
                  
                }

                // First visible row, which here works out to m_yOffset / m_itemHeight; an offset
                // of 95 with 60-pixel rows gives row 1, partly scrolled off.
                startIndex = FindIndex(m_Bounds.Top);
                Rectangle rect = ItemBounds(startIndex);

                while (startIndex < m_items.Count)
                {
                    // Rows are rendered until the first one that lies wholly below the view.
                    if (!m_Bounds.IntersectsWith(rect))
                    {
                        break;
                    }

                    m_items[startIndex].Render(m_backBuffer, rect);

                    startIndex++;
                    rect.Offset(0, m_itemHeight);
                }

                // The indicator appears only when the rows are taller than the view, which also
                // keeps the factor in DrawScrollBarIndicator below 1.
                if (m_Bounds.Height < m_items.Count * m_itemHeight)
                {
                    DrawScrollBarIndicator(m_backBuffer);
                }

                e.Graphics.DrawImage(m_backBufferBitmap, 0, 0);
            }
            else
            {
                base.OnPaint(e);
            }
        }



        //Draw the ScrollBar on the right
        private void DrawScrollBar(System.Drawing.Graphics gx)
        {
           // Draws a light gray track along the right edge, then the indicator over it.
           Rectangle rectScrollBar = new Rectangle(m_Bounds.Right - 5 * ScaleToVGA, m_Bounds.Top + 5*ScaleToVGA, 5*ScaleToVGA, m_Bounds.Height - 5*ScaleToVGA);

           gx.FillRectangle(new SolidBrush(Color.LightGray), rectScrollBar);
           gx.DrawLine(new Pen(Color.LightGray), rectScrollBar.Left + ScaleToVGA, rectScrollBar.Top - ScaleToVGA, rectScrollBar.Right - 2*ScaleToVGA, rectScrollBar.Top - ScaleToVGA);
           gx.DrawLine(new Pen(Color.LightGray), rectScrollBar.Left + ScaleToVGA, rectScrollBar.Bottom, rectScrollBar.Right - 2*ScaleToVGA, rectScrollBar.Bottom);
            
           DrawScrollBarIndicator(gx);
        }

        private void DrawScrollBarIndicator(System.Drawing.Graphics gx)
        {
            int iTop;
            int iHeight;
            // Visible fraction of the content. With a 300-pixel view and ten 60-pixel rows the
            // factor is 0.5, giving a 142-pixel thumb at scale 1 whose top moves from 5 at offset
            // 0 to 155 at the last offset of 300.
            float factor = (float)m_Bounds.Height / (float)(m_items.Count * m_itemHeight);

            iHeight = (int)((m_Bounds.Height - 15*ScaleToVGA) * factor);
            iTop = m_Bounds.Top + 5*ScaleToVGA + (int)( m_yOffset * factor);

            Rectangle rectScrollBar = new Rectangle(m_Bounds.Right - 5*ScaleToVGA , iTop, 5*ScaleToVGA, iHeight );

            SolidBrush brush = new SolidBrush(this.ScrollBarColor);
            Pen pen = new Pen(this.ScrollBarColor);
            gx.FillRectangle(brush, rectScrollBar);
            gx.DrawLine(pen, rectScrollBar.Left + ScaleToVGA, rectScrollBar.Top - 1, rectScrollBar.Right - 2, rectScrollBar.Top - 1);
            gx.DrawLine(pen, rectScrollBar.Left + ScaleToVGA, rectScrollBar.Bottom, rectScrollBar.Right - 2, rectScrollBar.Bottom);
            // The brush and pen are created on each paint and disposed here.
            brush.Dispose();
            pen.Dispose();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Capturing the pointer sends moves and the release to this control even outside its
            // bounds, and it also pauses the timer's inertia until release.
            this.Focus();
            
            this.Capture = true;
            m_oldX = e.X;
            m_oldY = e.Y;
            m_mouseDownY = e.Y;

            Invalidate();

            // When MainForm.m_bVibrationON is set, Vibrate(40) is called on every press.
            LED l = new LED();
            if (MainForm.m_bVibrationON)
            {
                l.Vibrate(40);
            }

  
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (e.Button == MouseButtons.Left)
            {
                // Positive when the pointer moves up, which raises m_yOffset and brings later rows
                // into view.
                int distance = m_oldY - e.Y;

                // Integer halving means a 1-pixel move gives no velocity, while a 30-pixel move up
                // with StepVelocity 1 gives 15, clipped to 10. The last move before release sets
                // the inertia.
                m_velocity = (distance / 2) * StepVelocity;
                ClipVelocity(ref m_velocity);

                m_yOffset += distance;
                ClipScrollPosition();

                m_oldX = e.X;
                m_oldY = e.Y;
                Invalidate();

            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // A release within half a row height of the press is a tap; with 60-pixel rows, that
            // means a total movement under 30 pixels.
            if (Math.Abs(e.Y - m_mouseDownY) < m_itemHeight / 2)
            {
                // Maps the release Y through the current offset to a row number, which can reach
                // Count or more below the last row.
                m_selectedIndex = FindIndex(e.Y);
                // A tap below the last row picks nothing.
                if (m_selectedIndex >= m_items.Count)
                {
                    m_selectedIndex = -1;
                    m_mouseDownY = -1;
                    this.Capture = false;
                    return;
                }
                m_selectedItem = m_items[m_selectedIndex];
                if (OnPickField != null)
                    OnPickField.Invoke(m_selectedIndex);

                //Vibra 
                if (MainForm.m_bVibrationON)
                {
                    LED l = new LED();
                    l.Vibrate(40);
                }
                
                // Velocity is cleared before the snap so no later tick moves the list away from
                // the boundary.
                m_velocity = 0;

                AdjustPosition();
                
            }
            else
            {
                // Any other release hands the last drag velocity to the timer for inertial
                // scrolling.
                m_timer.Enabled = true;
            }
            // Releasing the capture here is what lets the timer's inertia proceed.
            m_mouseDownY = -1;
            this.Capture = false;
            Invalidate();
        }

      
        /// <summary>
        /// Brings the control back to a fresh state: nothing selected, scrolled to the top, no
        /// inertia, capture released and a new back buffer sized from m_Bounds. It then notifies
        /// SelectedItemChanged listeners, and does nothing at all while m_updating is true.
        /// </summary>
        private void Reset()
        {
            if (!m_updating)
            {
                m_timer.Enabled = false;
                m_selectedItem = null;
                m_selectedIndex = -1;

                this.Capture = false;
                m_velocity = 0;
                m_yOffset = 0;
                CreateBackBuffer();

                Invalidate();

                if (m_selectedItemChanged != null)
                {
                    m_selectedItemChanged(this, new EventArgs());
                }
            }
        }


        /// <summary>
        /// The bitmap and its Graphics are released together and both fields set to null, so
        /// OnPaint falls back to default painting until a new buffer exists.
        /// </summary>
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
            m_backBufferBitmap = new Bitmap(m_Bounds.Width, m_Bounds.Height);
            m_backBuffer = Graphics.FromImage(m_backBufferBitmap);
        }

        /// <summary>
        /// Uses the caller's bitmap as the back buffer in place of the current one; a later Reset
        /// or Dispose disposes it.
        /// </summary>
        public void SetBackBitmap(Bitmap b)
        {
            CleanupBackBuffer();
            m_backBufferBitmap = b;
            m_backBuffer = Graphics.FromImage(m_backBufferBitmap);
        }

        /// <summary>
        /// Screen rectangle of a row, found from its content position minus the scroll offset; with
        /// 60-pixel rows and offset 95, row 3 starts at Top + 85.
        /// </summary>
        private Rectangle ItemBounds(int index)
        {
            int top = m_Bounds.Top + (m_itemHeight * index - m_yOffset);
            return new Rectangle(m_Bounds.Left, top, m_Bounds.Width, m_itemHeight);
        }

        /// <summary>
        /// Inverse of ItemBounds: y 100 with offset 95 and Top 0 gives 195 / 60, which is row 3.
        /// </summary>
        private int FindIndex(int y)
        {
            return (y + m_yOffset - m_Bounds.Top) / m_itemHeight;
        }

        #region Unused Methods

        #region InitializeComponent
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // KMainMenuControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Name = "KMainMenuControl";
            this.Click += new System.EventHandler(this.KMainMenuControl_Click);
            this.ResumeLayout(false);

        }
        #endregion

        private void KMainMenuControl_Click(object sender, EventArgs e)
        {

        }



        #endregion

        /// <summary>
        /// Row contract: OnPaint passes Render the back-buffer Graphics and the row's rectangle,
        /// and AddItem sets Parent before storing the row.
        /// </summary>
        public interface IKMainMenuItem
        {
            KMainMenuControl Parent
            {
                get;
                set;
            }
            bool Multiline
            {
                get;
                set;
            }
            bool Pressed
            {
                get;
                set;
            }
            string Text1
            {
                get;
                set;
            }
            string Text2
            {
                get;
                set;
            }
            string Param1
            {
                get;
                set;
            }
            string Param2
            {
                get;
                set;
            }

            object Value
            {
                get;
                set;
            }
            IImage ImgNormal
            {
                get;
                set;
            }
            IImage ImgPressed
            {
                get;
                set;
            }
            IImage ImgIcon
            {
                get;
                set;
            }
            void Render(Graphics g, Rectangle bounds);
        }
    }
}
