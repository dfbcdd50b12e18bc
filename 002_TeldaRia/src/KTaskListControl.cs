using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

using System.IO;
using System.Reflection;

using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.Status;

namespace TeldaRia
{
    /// <summary>
    /// Owner-drawn, finger-scrolled list of task rows. Rows are a fixed height, m_yOffset is the
    /// scroll distance in pixels from the top of the content, and all painting goes through a back
    /// buffer sized to m_Bounds.
    /// </summary>
    public class KTaskListControl : UserControl
    {
        /// <summary>
        /// Row contract the control relies on. Render is called with row bounds already shifted by
        /// the scroll offset, so an implementation must draw only inside the rectangle it is given.
        /// </summary>
        public interface IKTaskListItem
        {
            KTaskListControl Parent { get; set; }
            bool Selected { get; set; }
            bool Completed { get; set; }
            DateTime TaskDueDate { get; set; }
            string Text { get; set; }
            string TaskSubject { get; set; }
            object Value { get; set; }
            ItemId ItemID { get; set; }
            void Render( Graphics g, Rectangle bounds );
        }

        /// <summary>
        /// PickerEvent, defines delegate method for receiving the event when the user picking
        /// up task item
        /// </summary>
        public event PickerEventHandler OnPickTask;

        /// <summary>
        /// TaskStatusChangeEvent, defines delegate method for receiving the event when the user changes
        /// the status of task item
        /// </summary>
        public event TaskStatusEventHandler OnChangeTaskStatus;

        /// <summary>
        /// Item container.
        /// </summary>
        private List<IKTaskListItem> m_items = new List<IKTaskListItem>();
        /// <summary>
        /// Drag velocity, in pixels.
        /// </summary>
        private int m_velocity;

        /// <summary>
        /// Temporary vars, used for handling mouse activity.
        /// </summary>
        private int m_oldX, m_oldY;

        /// <summary>
        /// Stopping assistant (time accumulator).
        /// </summary>
        private int m_timerCount;

        /// <summary>
        /// Control in list-updating mode.
        /// </summary>
        private bool m_updating;

        /// <summary>
        /// Items height, in pixels.
        /// </summary>
        private int m_itemHeight = 60;

        /// <summary>
        /// Current scrollbar position.
        /// </summary>
        private int m_yOffset;

        /// <summary>
        /// Maximum velocity, in pixels per scan.
        /// </summary>
        private int m_maxVelocity = 10;

        /// <summary>
        /// Scroll down velocity, in pixels(1-3).
        /// </summary>
        public int StepVelocity = 1;
        public int ScaleToVGA = 1;

        /// <summary>
        /// Currently selected item index.
        /// </summary>
        private int m_selectedIndex;

        /// <summary>
        /// Last valid Y-coordinate of mouse button press.
        /// </summary>
        private int m_mouseDownY = -1;

        /// <summary>
        /// Last selected item.
        /// </summary>
        private IKTaskListItem m_selectedItem;

        /// <summary>
        /// Back buffer bitmap.
        /// </summary>
        private Bitmap m_backBufferBitmap;

        /// <summary>
        /// Back buffer graphics object.
        /// </summary>
        private Graphics m_backBuffer;

        /// <summary>
        /// Inertial stopping animation timer.
        /// </summary>
        private Timer m_timer = new Timer();

        /// <summary>
        /// Background image of itemList.
        /// </summary>
        private Bitmap m_backgroundImg = null;	// image of itemlist

        public Color TaskTextColor;
        public Color TaskTextSelectedColor;
        public Color DetailsTextColor;
        public Color OverDueTextColor;
        public Color ScrollBarColor;
        public Color SelectedColor;

        public string debug_Text;
		public String SelectedPhoneNumber;

        /// <summary>
        /// Index of the item currently being painted.
        /// </summary>
        private int startIndex;

        /// <summary>
        /// Just draw the application surface.
        /// </summary>
		public KTaskListControl()
		{
            // m_Bounds is taken from the control's bounds at construction, before any size is
            // assigned. Only the ItemHeight and ItemWidth setters update it later; resizing the
            // control does not.
            m_Bounds = new Rectangle( this.Bounds.Left, this.Bounds.Top, this.Bounds.Width, this.Bounds.Height );
			// The back buffer is created here from m_Bounds, and Reset creates it again whenever
			// the items or the size change.
			CreateBackBuffer();					// craete surface
            // Mono creates the window handle only later, and the loading thread of TaskListPanel calls
            // Invoke on this control straight away.
            MyTool.CreateHandleForInvoke(this);

            // load background image of itemlist
            m_backgroundImg = null;
            string _imageFile = Path.GetDirectoryName( System.Reflection.Assembly.GetExecutingAssembly().Location ) 
                                + "\\Skins\\" + MainForm.m_PathSkin + "\\bg.contacts.jpg";
            // A missing or unreadable skin image is ignored, and OnPaint then skips the
            // background.
            try
            {
                m_backgroundImg = new Bitmap( _imageFile.Replace('\\', Path.DirectorySeparatorChar) );
            }
            catch
            { }

            // Sets the inertia tick. Velocity is applied once per tick and reduced only every
            // tenth tick, so a fling coasts for a while before it slows.
            m_timer.Interval = 10;				// smooth scroll
            m_timer.Tick += new EventHandler(m_timer_Tick);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the Control and optionally
        /// releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources;
        /// false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Cleanup back buffer.
            CleanupBackBuffer();
            // The timer is stopped so that no Tick can reach the disposed back buffer.
            m_timer.Enabled = false;
            if (disposing)
                m_timer.Dispose();
            if (disposing && m_backgroundImg != null)
                m_backgroundImg.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// This event is raised after the content list changed.
        /// </summary>
        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Get item object by its index.
        /// </summary>
        public IKTaskListItem this[int index]
        {
            get { return m_items[index]; }
        }

        /// <summary>
        /// Gets index of selected item or -1 if item is not selected.
        /// </summary>
        public int SelectedIndex
        {
            get { return m_selectedIndex; }
        }

        /// <summary>
        /// This is one-based (SetIndex stores value + 1), unlike SelectedIndex, which is
        /// zero-based.
        /// </summary>
        public int ListIndex = 0;
        /// <summary>
        /// Gets selected item or null.
        /// </summary>
        public IKTaskListItem SelectedItem
        {
            get { return m_selectedItem; }
        }

        private bool m_Waiting = false;
        public bool Waiting
        {
            get { return m_Waiting; }
            set { m_Waiting = value; }
        }

        /// <summary>
        /// Gets total item number.
        /// </summary>
        public int Count
        {
            get { return m_items.Count; }
        }

        /// <summary>
        /// Maximum velocity.
        /// </summary>
        public int MaxVelocity
        {
            get { return m_maxVelocity; }
            set { m_maxVelocity = value; }
        }

        /// <summary>
        /// Gets or sets item width. Used for define scroll bar position.
        /// </summary>
        public int ItemHeight
        {
            get { return m_itemHeight; }
            // Changing the row height invalidates every row rectangle, so the scroll and selection
            // state are reset. m_Bounds.Height is also brought up to date with the current control
            // height.
            set
            {
                m_itemHeight = value;
                m_Bounds.Height = this.Height;
                Reset();
            }
        }

        private Rectangle m_Bounds;

        public int ItemWidth
        {
            get { return m_Bounds.Width; }
            set { m_Bounds.Width = value; }
        }

        /// <summary>
        /// Adds new item to the end of list.
        /// </summary>
        public void AddItem(string subject, DateTime dueDate, string priority, IImage picNormal, IImage picSelected, bool status, ItemId id)
        {
            // Brushes are created from the control's current colours, so the colours must be set
            // before items are added. Later colour changes do not affect rows that already exist.
            KTaskListItem _item = new KTaskListItem( this, id, "" );
            _item.m_TaskSubject = subject;
            _item.m_TaskPriority = priority;
            _item.Completed = status;
            _item.m_ImgNormal = picNormal;
            _item.m_ImgSelected = picSelected;
            _item.TaskDueDate = dueDate;
            _item.m_TaskTextColor = new SolidBrush( this.TaskTextColor );
            _item.m_TaskTextSelectedColor = new SolidBrush( this.TaskTextSelectedColor );
            _item.m_DetailsTextColor = new SolidBrush( this.DetailsTextColor );
            _item.m_OverDueTextColor = new SolidBrush( this.OverDueTextColor );
            _item.m_SelectedColor = new SolidBrush( this.SelectedColor );
            AddItem((IKTaskListItem)_item);
        }

        /// <summary>
        /// Adds new item to the end of list.
        /// </summary>
        public void AddItem(IKTaskListItem item)
        {
            // Every add resets the scroll position and clears the selection. Wrap bulk adds in
            // BeginUpdate/EndUpdate so that the reset and buffer rebuild happen only once.
            item.Parent = this;
            item.Selected = false;
            m_items.Add(item);
            Reset();
        }

        public void RemoveItem(IKTaskListItem item)
        {
            m_items.Remove(item);
            Reset();
        }

        /// <summary>
        /// Sort item according to due date
        /// </summary>
        public void SortByDueDate()
        {
            // This reorders items in place but does not call Reset or Invalidate, so the caller
            // must repaint. List.Sort is not stable, which means tasks with equal due dates may
            // swap places.
            m_items.Sort(CompareByDueDate);
        }

        /// <summary>
        /// Compaprision method to sort by due date
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        private static int CompareByDueDate(IKTaskListItem item1, IKTaskListItem item2)
        {
            return item1.TaskDueDate.CompareTo(item2.TaskDueDate);
        }

        /// <summary>
        /// Clears content.
        /// </summary>
        public void Clear()
        {
            m_items.Clear();
            Reset();
        }

        public void Invalidate(IKTaskListItem item)
        {
            // An item that is not in the list gives index -1, which is a rectangle one row above
            // the first row.
            Rectangle rect = ItemBounds(m_items.IndexOf(item));
            if (m_Bounds.IntersectsWith(rect))
            {
                this.Invalidate(rect);
            }
        }

        /// <summary>
        /// Lock invalidations. Used when we are changing visual parameters.
        /// </summary>
        public void BeginUpdate()
        {
            // While this flag is set, Reset does nothing at all: the offset, the selection and the
            // back buffer are all left untouched until EndUpdate.
            m_updating = true;
        }

        /// <summary>
        /// Unlock invalidations and invalidate control.
        /// </summary>
        public void EndUpdate()
        {
            m_updating = false;
            Reset();
        }

        /// <summary>
        /// Invalidate control when resizing.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Reset();
        }

        public void SetIndex(int value)
        {
            // Scrolls so that row 'value' is at the top. ClipScrollPosition then pulls the offset
            // back when fewer than a screenful of rows remain below it.
            this.m_yOffset = m_itemHeight * value;  // move display position to previous
            ClipScrollPosition();
            this.Invalidate();
            ListIndex = value + 1;
        }

        public void DeselectItems()
        {
            for ( int i = 0; i < m_items.Count; i++ )
            {
                m_items[i].Selected = false;
            }
        }
        #region Animation and smooth scrolling
        /// <summary>
        /// Inertia step: this runs only after the stylus is released (Capture false). Once
        /// |velocity| drops to StepVelocity or lower, the offset stops moving. The timer also stops
        /// if velocity reaches exactly 0 or clipping hits an end.
        /// </summary>
        private void m_timer_Tick(object sender, EventArgs e)
        {
            // Test capturing flag.
            if (!this.Capture && m_velocity != 0)
            {
                if (Math.Abs(m_velocity) > StepVelocity)
                {
                    // Move items.
                    m_yOffset += m_velocity;
                    // Clip position.
                    ClipScrollPosition();
                    // Move stopping animation.
                    if (((m_timerCount++) % 10) == 0)
                    {
                        // Example: with StepVelocity 5 and velocity 23, the velocity goes 23, 18,
                        // 13, 8 and then stays at 8 (above 5), so coasting continues until an edge
                        // clips it.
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
                this.Invalidate();
            }
            if (m_velocity == 0)
                m_timer.Enabled = false;
        }

        private void ClipScrollPosition()
        {
            int contentHeight = m_items.Count * m_itemHeight;

            // If the content fits inside the control, or the offset goes above the top, the list
            // is pinned to the top and any coasting stops.
            if (m_yOffset < 0 || contentHeight <= m_Bounds.Height)
            {
                // Case for list content is higher or equal to control height.
                m_yOffset = 0;
                m_velocity = 0;
                m_timer.Enabled = false;
                return;
            }
            // The largest valid offset puts the last row flush with the bottom edge. Example: 10
            // rows × 60 with a height of 240 gives 360.
            if (m_yOffset > (m_items.Count * m_itemHeight - m_Bounds.Height))
            {
                m_yOffset = (m_items.Count * m_itemHeight - m_Bounds.Height);
                m_velocity = 0;
                m_timer.Enabled = false;
            }
        }

        private void ClipVelocity(ref int velocity)
        {
            velocity = Math.Min(velocity, m_maxVelocity);
            velocity = Math.Max(velocity, -m_maxVelocity);
        }
        #endregion

        #region Drawing the control
        /// <summary>
        /// Left empty on purpose. The back buffer covers the whole area, and erasing first would
        /// make the list flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)			// paint nothing
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_backBuffer != null)
            {
                // Fill back buffer.
                if (m_backgroundImg != null)   // draw background of list    
                {
                    // Copies the part of the skin image that lies under this control, using the
                    // control's position on its parent, so the list lines up with the parent's
                    // background.
                    m_backBuffer.DrawImage(m_backgroundImg,
                        new Rectangle(0, 0, m_Bounds.Width, m_Bounds.Height),	// destnation rect - fit all list
                        new Rectangle(this.Bounds.Left, this.Bounds.Top, 
                        m_Bounds.Width, m_Bounds.Height),
                        GraphicsUnit.Pixel);

                }
                // Starts at the first row that is visible, even if only partly. A -1 result means
                // the offset lies past the last row, which happens for example when the list is
                // empty: then only the background is shown.
                startIndex = FindIndex(m_Bounds.Top);
                if (startIndex == -1)
                {
                    e.Graphics.DrawImage(m_backBufferBitmap, 0, 0);
                    return;
                }

                // Paint all items.
                Rectangle rect = ItemBounds(startIndex);

                // The loop stops at the first row that falls below the visible area, so only the
                // rows on screen are rendered.
                while (startIndex < m_items.Count)
                {
                    if (!m_Bounds.IntersectsWith(rect))
                        break;
                    m_items[startIndex].Render(m_backBuffer, rect);
                    startIndex++;
                    rect.Offset(0, m_itemHeight);
                }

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

        private void DrawScrollBarIndicator(Graphics gx)
        {
            int offsetY, indicatorHeight;
            // factor is the fraction of the content that is visible. Example: a height of 240 and
            // 600 px of content gives 0.4, so the thumb is about 40% of the track and moves 0.4 px
            // for every pixel scrolled.
            float factor = (float)m_Bounds.Height / (float)(m_items.Count * m_itemHeight);

            // Leaves a 5 px top inset plus 10 px of slack so the thumb does not touch the ends.
            // All values are multiplied by ScaleToVGA on high-resolution screens.
            indicatorHeight = (int)((m_Bounds.Height - (15 * ScaleToVGA) ) * factor);
            offsetY = m_Bounds.Top + 5 * ScaleToVGA + (int)(m_yOffset * factor);
            Rectangle rect = new Rectangle(m_Bounds.Right - (5 * ScaleToVGA), 
                offsetY, 5 * ScaleToVGA, indicatorHeight);
            SolidBrush brush = new SolidBrush(ScrollBarColor);
            Pen pen = new Pen(ScrollBarColor);
            gx.FillRectangle(brush, rect);
            gx.DrawLine(pen, rect.Left
                + ScaleToVGA, rect.Top - 1, rect.Right - 2, rect.Top - 1);
            gx.DrawLine(pen, rect.Left 
                + ScaleToVGA, rect.Bottom, rect.Right - 2, rect.Bottom);
            brush.Dispose();
            pen.Dispose();
        }
        #endregion

        #region Handling mouse events.
        /// <summary>
        /// Mouse down handling.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            this.Capture = true;
            m_oldX = e.X;
            m_oldY = e.Y;
            m_mouseDownY = e.Y;
            Rectangle mouse = new Rectangle(e.X,e.Y,1,1);
            // The right-hand strip of every row is the tick box. A press here is remembered, and
            // on release it toggles Completed instead of opening the task.
            Rectangle ItemButton = new Rectangle(m_Bounds.Right- 35 * ScaleToVGA, m_Bounds.Top,
                   30 * ScaleToVGA, m_Bounds.Height );
            if (ItemButton.IntersectsWith(mouse))
            {
                m_bPressedOnButton = true;
            }
            this.Invalidate();
        }

        private bool m_bPressedOnButton = false;

        /// <summary>
        /// Mouse move handling. Scrolls the list while the stylus is dragged.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (e.Button == MouseButtons.Left)
            {
                int delta = m_oldY - e.Y;
                // Velocity is derived from the last move delta, halved, scaled by StepVelocity and
                // capped at ±MaxVelocity. Example: a delta of 14 with step 1 gives 7.
                m_velocity = (delta / 2) * StepVelocity; 
                ClipVelocity(ref m_velocity);
                // While the stylus is down, the list follows the finger exactly. The computed
                // velocity is only used later, after release.
                m_yOffset += delta;
                ClipScrollPosition();
                m_oldX = e.X;
                m_oldY = e.Y;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Mouse up handling. Decides if that was a click or a scroll.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // Movement of less than one row height counts as a tap; anything more counts as a
            // fling and starts the inertia timer.
            if (Math.Abs(e.Y - m_mouseDownY) < m_itemHeight)
            {
                // Click!
                m_selectedIndex = FindIndex(e.Y);
                // A tap below the last row does nothing, but it still clears the capture and the
                // button flag.
                if (m_selectedIndex == -1)
                {
                    this.m_mouseDownY = -1;
                    m_bPressedOnButton = false;
                    this.Capture = false;
                    return;
                }
                if (m_selectedItem != null)
                    m_selectedItem.Selected = false;

                m_selectedItem = m_items[m_selectedIndex];
                m_selectedItem.Selected = true;
                m_velocity = 0;
                if (m_bPressedOnButton)
                {
                    // The completed state is flipped locally before listeners are told. Listeners
                    // receive the new value together with the item id.
                    m_selectedItem.Completed = !m_selectedItem.Completed;

                    if (this.OnChangeTaskStatus != null)
                        this.OnChangeTaskStatus(m_selectedItem.ItemID, m_selectedItem.Completed);
                    m_bPressedOnButton = false;
                }
                else
                {
                    if (this.OnPickTask != null)
                        this.OnPickTask(m_selectedItem.ItemID);
                }
                if (MainForm.m_bVibrationON)
                {
					LED LEDControl = new LED();
					LEDControl.Vibrate(40);

                }
            }
            else
            {
                // Scroll!
                this.m_timer.Enabled = true;
            }
            // This clears the per-gesture state on both the tap path and the fling path, so the
            // next press starts fresh.
            this.m_mouseDownY = -1;
            m_bPressedOnButton = false;
            this.Capture = false;
            this.Invalidate();

        }
        #endregion

        /// <summary>
        /// Reset internal state variables.
        /// </summary>
        private void Reset()
        {
            // Calls made during an update are not queued, which is why EndUpdate calls Reset again
            // itself.
            if (m_updating)
                return;
            m_selectedItem = null;
            m_selectedIndex = -1;
            this.Capture = false;
            m_timer.Enabled = false;
            m_yOffset = 0;
            m_velocity = 0;
            // Recreate back buffer to match current window parameters.
            CreateBackBuffer();
            this.Invalidate();
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, new EventArgs());
            }
        }

        #region Back buffer managment
        private void CleanupBackBuffer()
        {
            if (m_backBufferBitmap != null)
            {
                // Cleanup back buffer.
                m_backBufferBitmap.Dispose();
                m_backBufferBitmap = null;
                m_backBuffer.Dispose();
                m_backBuffer = null;
            }
        }
        private void CreateBackBuffer()
        {
            // Recreate back buffer to match current window parameters.
            CleanupBackBuffer();
            // The size comes from m_Bounds, not the current control size. If m_Bounds has zero
            // width or height, the Bitmap constructor throws.
            m_backBufferBitmap = new Bitmap(m_Bounds.Width, m_Bounds.Height);
            m_backBuffer = Graphics.FromImage(m_backBufferBitmap);
        }
        #endregion
        public void SetBackBitmap(Bitmap b)
        {
            CleanupBackBuffer();
            m_backBufferBitmap = b;
            m_backBuffer = Graphics.FromImage(m_backBufferBitmap);
        }

        #region Misc helpers.
        /// <summary>
        /// Returns the row rectangle in control coordinates after the scroll offset is applied. It
        /// can lie partly or fully outside the visible area.
        /// </summary>
        private Rectangle ItemBounds(int index)
        {
            int y = m_Bounds.Top + (m_itemHeight * index - m_yOffset);
            return new Rectangle(m_Bounds.Left, y, m_Bounds.Width, m_itemHeight);
        }

        private int FindIndex(int y)
        {
            // Integer division maps a pixel y-coordinate to a row. Example: with y 130, offset 60
            // and height 60, the row is 3. Only indices past the end are rejected, not negative
            // ones.
            int i = (y + m_yOffset - m_Bounds.Top) / m_itemHeight;
            if (i >= m_items.Count)
                return -1;
            return i;
        }
        #endregion

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // KTaskListControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Name = "KTaskListControl";
            this.Click += new System.EventHandler(this.KTaskListControl_Click);
            this.ResumeLayout(false);

        }

        private void KTaskListControl_Click(object sender, EventArgs e)
        {
        }
    }
}
