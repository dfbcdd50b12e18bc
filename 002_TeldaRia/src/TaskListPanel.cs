/*
 * Shows the task list screen: it loads Pocket Outlook tasks on a background thread, keeps those
 * whose categories pass the current filter, and adds them to a scrolling KTaskListControl by
 * marshalling each add to the UI thread. The loader thread and painting share m_DrawingStatus: the
 * thread sets it to NullItems or Normal when it finishes, and OnPaint reads it to draw either a
 * spinner, an empty message or the list. While loading, a 250 ms timer keeps repainting, so the
 * status change is picked up on the next tick. Five skinned buttons are pressed on mouse down and
 * fire on mouse up, and holding Cancel opens the Today screen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Threading;
using Microsoft.WindowsMobile.PocketOutlook;
using System.IO;
using System.Reflection;

namespace TeldaRia
{
    public class TaskListPanel : Panel
    {
        /// <summary>
        /// Loading draws the spinner, NullItems draws the no-task message, and Normal reveals the
        /// list control.
        /// </summary>
        enum DrawingStatus { Loading, NullItems, Normal };
      
        // parametri di caricamento
        private int m_FramePosition = 0;
        /// <summary>
        /// Unit-circle points at 45-degree steps, repeating with period 8, so indices 8 to 10 equal
        /// 0 to 2; DrawAnimation reads indices frame to frame+2 with frame 0 to 7, so the three-dot
        /// trail wraps without a modulo. For example, frame 7 uses indices 7, 8 and 9.
        /// </summary>
        private double[] CosValue = { 1.00, 0.707, 0.00, -0.707, -1.00, -0.707, 0.00, 0.707, 1.00, 0.707, 0 };
        private double[] SinValue = { 0.00, 0.707, 1.00, 0.707, 0.00, -0.707, -1.00, -0.707, 0.00, 0.707, 1 };

        // posizioni utili per visualizzazione task list
        private int c_POS_ROLL_X = 12; //(x1)
        private int c_POS_ROLL_Y = 70; //(y1)
        private int c_DIM_ROLL_X = 217; //(x2) DIM=WIDTH

        /// <summary>
        /// Doubled to 80 in InitializeComponent on screens wider than 240 pixels.
        /// </summary>
        private int c_ITEM_HEIGHT = 40;

        /// <summary>
        /// Cleared when a load starts and set when PopulateTaskList finishes, whatever its outcome.
        /// </summary>
        private bool m_bTaskLoaded = false;

        /// <summary>
        /// Runs PopulateTaskList; a new thread is created for each load.
        /// </summary>
        private Thread backThread ;
        /// <summary>
        /// Written by the loader thread and read by OnPaint on the UI thread.
        /// </summary>
        private DrawingStatus m_DrawingStatus;
      
        private int c_MAX_VELOCITY; // VALORE VIRGOLA FISSA!
        private int c_STEP_VELOCITY;
        private int c_DIM_ROLL_Y; //(y2) DIM=HEIGHT

        /// <summary>
        /// Property name passed to TaskCollection.Sort on the next load, with SortOrder as its
        /// second argument.
        /// </summary>
        public string SortBy = "DueDate"; //default
        public bool SortOrder = true;

        /// <summary>
        /// Static, so the most recently built panel's list is the one every instance uses.
        /// </summary>
        private static KTaskListControl k_TaskList = null;

        /// <summary>
        /// Off-screen surface the size of the panel; OnPaint composes the whole frame here, then
        /// copies it to the screen in one call.
        /// </summary>
        private Bitmap m_backBufferBitmap = null;
        private Graphics m_backBuffer = null;
        private Bitmap m_backgroundImg = null;

        // immagini button
        IImage m_ImgAddButtonUp = null;
        IImage m_ImgAddButtonDown = null;
        IImage m_ImgCancelButtonUp = null;
        IImage m_ImgCancelButtonDown = null;
        IImage m_ImgMenuButtonUp = null;
        IImage m_ImgMenuButtonDown = null;
        IImage m_ImgSortButtonUp = null;
        IImage m_ImgSortButtonDown = null;
        IImage m_ImgFilterButtonUp = null;
        IImage m_ImgFilterButtonDown = null;
        IImage m_ImgFilterON = null;
        IImage m_ImgNotCompleted = null;
        IImage m_ImgCompleted = null;

        // PULSANTI
        private MyTransparentButton ab_AddButton = null;
        private MyTransparentButton ab_CancelButton = null;
        private MyTransparentButton ab_MenuButton = null;
        private MyTransparentButton ab_SortButton = null;
        private MyTransparentButton ab_FilterButton = null;

        /// <summary>
        /// Drives the loading animation by invalidating the panel on each tick.
        /// </summary>
        private System.Windows.Forms.Timer m_WaitTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Fires once after Cancel has been held for 1.5 s.
        /// </summary>
        private System.Windows.Forms.Timer m_HoldTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Order of insertion is both the render order and the hit-test order.
        /// </summary>
        private List<MyTransparentButton> ButtonContainer = new List<MyTransparentButton>();
     
        public TaskListPanel()
        {
            // Must run first: it sets the panel size that CreateBackBuffer uses and creates
            // k_TaskList, which StartPopulateListProcess uses.
            InitializeComponent();
            
            // Creazione del backbuffer
            CreateBackBuffer();

            // Carima elenco activity
            StartPopulateListProcess(false);
        
            // FRAMEWORK
            IImagingFactory imageFactory = (IImagingFactory)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("{327ABDA8-072B-11D3-9D7B-0000F81EF32E}")));
            // Skin images are read from the Skins subfolder beside the executable, under the skin
            // folder chosen in MainForm.
            string skinFolder = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Skins\\" + MainForm.m_PathSkin;

            try 
            {
                imageFactory.CreateImageFromFile(skinFolder + "\\add.button.png", out m_ImgAddButtonUp);
                imageFactory.CreateImageFromFile(skinFolder + "\\add.button.over.png", out m_ImgAddButtonDown);

                imageFactory.CreateImageFromFile(skinFolder + "\\cancel.button.png", out m_ImgCancelButtonUp);
                imageFactory.CreateImageFromFile(skinFolder + "\\cancel.button.over.png", out m_ImgCancelButtonDown);

                imageFactory.CreateImageFromFile(skinFolder + "\\menu.button.png", out m_ImgMenuButtonUp);
                imageFactory.CreateImageFromFile(skinFolder + "\\menu.button.over.png", out m_ImgMenuButtonDown);

                imageFactory.CreateImageFromFile(skinFolder + "\\sort.button.png", out m_ImgSortButtonUp);
                imageFactory.CreateImageFromFile(skinFolder + "\\sort.button.over.png", out m_ImgSortButtonDown);

                imageFactory.CreateImageFromFile(skinFolder + "\\filter.button.png", out m_ImgFilterButtonUp);
                imageFactory.CreateImageFromFile(skinFolder + "\\filter.button.over.png", out m_ImgFilterButtonDown);
                imageFactory.CreateImageFromFile(skinFolder + "\\filter.on.png", out m_ImgFilterON);

                imageFactory.CreateImageFromFile(skinFolder + "\\radio.on.png", out m_ImgCompleted);
                imageFactory.CreateImageFromFile(skinFolder + "\\radio.off.png", out m_ImgNotCompleted);
            }
            catch 
            {
                // Any exception while loading an image shows the error text and exits the
                // application.
                MessageBox.Show(MainForm.m_MsgErrLoadImg, MainForm.m_AppName);
                Application.Exit();
            }

            ab_AddButton = new MyTransparentButton();
            // Buttons are 36 by 36 units in a row at x 10, 56, 102, 148 and 193, with a VGA scale
            // factor applied.
            ab_AddButton.Size(10, MainForm.m_ButtonPosY, 36, 36);
            ab_AddButton.ImageUp = m_ImgAddButtonUp;
            ab_AddButton.ImageDown = m_ImgAddButtonDown;
            ab_AddButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_AddButton.SetType = MyTransparentButton.ButtonType.Save;
            ab_AddButton.ButtonReleased += new EventHandler(ab_AddButton_Click);
            ButtonContainer.Add(ab_AddButton);

           

            ab_SortButton = new MyTransparentButton();
            ab_SortButton.Size(56, MainForm.m_ButtonPosY, 36, 36);
            ab_SortButton.ImageUp = m_ImgSortButtonUp;
            ab_SortButton.ImageDown = m_ImgSortButtonDown;
            ab_SortButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_SortButton.SetType = MyTransparentButton.ButtonType.Menu;
            ab_SortButton.ButtonReleased += new EventHandler(ab_SortButton_Click);
            ButtonContainer.Add(ab_SortButton);

            ab_FilterButton = new MyTransparentButton();
            ab_FilterButton.Size(102, MainForm.m_ButtonPosY, 36, 36);
            ab_FilterButton.ImageUp = m_ImgFilterButtonUp;
            ab_FilterButton.ImageDown = m_ImgFilterButtonDown;
            ab_FilterButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_FilterButton.SetType = MyTransparentButton.ButtonType.Menu;
            ab_FilterButton.ButtonReleased += new EventHandler(ab_FilterButton_Click);
            ButtonContainer.Add(ab_FilterButton);

            ab_MenuButton = new MyTransparentButton();
            ab_MenuButton.Size(148, MainForm.m_ButtonPosY, 36, 36);
            ab_MenuButton.ImageUp = m_ImgMenuButtonUp;
            ab_MenuButton.ImageDown = m_ImgMenuButtonDown;
            ab_MenuButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_MenuButton.SetType = MyTransparentButton.ButtonType.Menu;
            ab_MenuButton.ButtonReleased += new EventHandler(ab_MenuButton_Click);
            ButtonContainer.Add(ab_MenuButton);

            ab_CancelButton = new MyTransparentButton();
            ab_CancelButton.Size(193, MainForm.m_ButtonPosY, 36, 36);
            ab_CancelButton.ImageUp = m_ImgCancelButtonUp;
            ab_CancelButton.ImageDown = m_ImgCancelButtonDown;
            ab_CancelButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_CancelButton.SetType = MyTransparentButton.ButtonType.Cancel;
            ab_CancelButton.ButtonReleased += new EventHandler(ab_CancelButton_Click);
            ButtonContainer.Add(ab_CancelButton);

            // Timer per animazione attesa
            m_WaitTimer.Interval = 250;
            m_WaitTimer.Tick += new EventHandler(m_WaitTimer_Tick);
         
           
        }

        #region Initialization

        /// <summary>
        /// A skin name ending in WQVGA or WVGA gets a taller list area (258 rather than 207).
        /// Screens wider than 240 pixels double every position, size and item height and use faster
        /// scroll settings. For example, a WVGA skin on a 480-wide screen puts the list at (24,
        /// 144), 434 by 516, with 80-pixel items.
        /// </summary>
        private void InitializeComponent()
        {
            //
            // ListForm
            //
            
            this.SuspendLayout();

            if (MainForm.m_PathSkin.EndsWith("WQVGA") || MainForm.m_PathSkin.EndsWith("WVGA"))
            {
                c_POS_ROLL_Y = 72;
                c_POS_ROLL_X = 12;
                c_DIM_ROLL_Y = 258;
                c_DIM_ROLL_X = 217;
            }
            else
            {
                c_POS_ROLL_Y = 66;
                c_POS_ROLL_X = 13;
                c_DIM_ROLL_Y = 207;
                c_DIM_ROLL_X = 214;
            }


            Rectangle rect = Screen.PrimaryScreen.Bounds;

            if (rect.Width > 240)
            {
                c_MAX_VELOCITY = 50;
                c_STEP_VELOCITY = 10;

                c_POS_ROLL_X = c_POS_ROLL_X * 2;
                c_POS_ROLL_Y = c_POS_ROLL_Y * 2;
                c_DIM_ROLL_X = c_DIM_ROLL_X * 2;
                c_DIM_ROLL_Y = c_DIM_ROLL_Y * 2;
                c_ITEM_HEIGHT = c_ITEM_HEIGHT * 2;
            }
            else
            {
                c_MAX_VELOCITY = 20;
                c_STEP_VELOCITY = 4;
            }
            

            this.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "TaskListForm";

            // List
            k_TaskList = new KTaskListControl();
            k_TaskList.Location = new System.Drawing.Point(c_POS_ROLL_X, c_POS_ROLL_Y);

            k_TaskList.Width = c_DIM_ROLL_X;
            k_TaskList.Height = c_DIM_ROLL_Y;

            k_TaskList.ItemWidth = c_DIM_ROLL_X;
            k_TaskList.ItemHeight = c_ITEM_HEIGHT;

            k_TaskList.MaxVelocity = c_MAX_VELOCITY;
            k_TaskList.StepVelocity = c_STEP_VELOCITY;
            k_TaskList.ScaleToVGA = MainForm.c_SCALE_TOVGA;

            k_TaskList.ScrollBarColor = MyTool.ArrayValueToColor(MainForm.resTaskListScrollbar);
            k_TaskList.TaskTextColor = MyTool.ArrayValueToColor(MainForm.resTaskListSubject);
            k_TaskList.TaskTextSelectedColor = MyTool.ArrayValueToColor(MainForm.resTaskListSubjectSelected);
            k_TaskList.DetailsTextColor = MyTool.ArrayValueToColor(MainForm.resTaskListDetails);
            k_TaskList.OverDueTextColor = MyTool.ArrayValueToColor(MainForm.resTaskListOverDue);
            k_TaskList.SelectedColor = MyTool.ArrayValueToColor(MainForm.resTaskListSelected);

            k_TaskList.OnPickTask += new PickerEventHandler(OnTaskListSelected);
            k_TaskList.OnChangeTaskStatus += new TaskStatusEventHandler(k_TaskList_OnChangeTaskStatus);

            this.Controls.Add(k_TaskList);
        
            m_HoldTimer.Interval = 1500;
            m_HoldTimer.Enabled = false;
            m_HoldTimer.Tick += new EventHandler(m_HoldTimer_Tick);
            
            this.ResumeLayout(false);
        }

        #endregion

        #region Membri

    
        /// <summary>
        /// Loads the skin background and allocates the back buffer at the panel size; the buffer is
        /// not reallocated if the size changes later.
        /// </summary>
        private void CreateBackBuffer()
        {
            m_backgroundImg = MyTool.LoadBitmap(MainForm.m_PathSkin, "bg.tasklist.jpg");

            m_backBufferBitmap = new Bitmap(this.Size.Width, this.Size.Height);
            m_backBuffer = Graphics.FromImage(m_backBufferBitmap);
        }

        #endregion Membri

        #region OnPaint

        /// <summary>
        /// Left empty so the background is never erased before OnPaint, since OnPaint covers the
        /// whole panel from the back buffer and an erase would only flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // NOP => si becca il cast.            
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_backgroundImg != null)
            {
                // Stretches the background image to the full panel.
                m_backBuffer.DrawImage(m_backgroundImg,
                    new Rectangle(0, 0, this.Size.Width, this.Size.Height),
                    new Rectangle(0, 0, m_backgroundImg.Width, m_backgroundImg.Height), GraphicsUnit.Pixel);
            }

            // Title
            MyTool.ShowPanelTitle(m_backBuffer, MainForm.m_TaskListTitle, MainForm.c_SCALE_TOVGA);

            // Buttons
            foreach (MyTransparentButton ButtonToProcess in ButtonContainer)
            {
                ButtonToProcess.Render(m_backBuffer);
            }

            // icon x filter active
            if (MainForm.CategoriesFilter.Count < MainForm.CategoriesList.Count)
            {
                // The imaging API draws through a device context, so the HDC is taken from the
                // back buffer and must be released before further Graphics calls.
                IntPtr dc = m_backBuffer.GetHdc();
                // The four values are read as left, top, right and bottom, giving a 20 by 20 icon
                // at x 121 before scaling.
                Rectangle dest = new Rectangle(121 * MainForm.c_SCALE_TOVGA, (MainForm.m_ButtonPosY - 2) * MainForm.c_SCALE_TOVGA, 141 * MainForm.c_SCALE_TOVGA, (MainForm.m_ButtonPosY + 18) * MainForm.c_SCALE_TOVGA);
                m_ImgFilterON.Draw(dc, ref dest, IntPtr.Zero);
                m_backBuffer.ReleaseHdc(dc);
            }

            // rettangolo filtro...
            Rectangle recRollBackground = new Rectangle(c_POS_ROLL_X - 1, c_POS_ROLL_Y - 1, c_DIM_ROLL_X + 1, c_DIM_ROLL_Y + 1);

            // box waiting...
            Rectangle recWaitingDraw = new Rectangle(c_POS_ROLL_X, c_POS_ROLL_Y + 20, c_DIM_ROLL_X, 40);
            StringFormat strFormat = new StringFormat();


            // Loading also turns on the wait timer, so each 250 ms tick repaints and advances the
            // spinner by one frame. Normal stops the timer, ends the batched update and makes the
            // list visible.
            switch (m_DrawingStatus)
            {
                case DrawingStatus.Loading:
                    strFormat.Alignment = StringAlignment.Center;
                    strFormat.LineAlignment = StringAlignment.Near;
                    m_backBuffer.DrawString("Loading...", new Font("Tahoma", 10, FontStyle.Regular), new SolidBrush(Color.LightGray), recWaitingDraw, strFormat);
                    m_WaitTimer.Enabled = true;
                    DrawAnimation(m_backBuffer);

                    break;
                case DrawingStatus.NullItems:
                    strFormat.Alignment = StringAlignment.Center;
                    strFormat.LineAlignment = StringAlignment.Near;
                    m_backBuffer.DrawString(MainForm.m_MsgNoTask, new Font("Tahoma", 10, FontStyle.Bold), new SolidBrush(Color.Black), recWaitingDraw, strFormat);

                    break;
                case DrawingStatus.Normal:
                    backThread.Abort();
                    m_WaitTimer.Enabled = false;
                    k_TaskList.EndUpdate();
                    k_TaskList.Visible = true;

                    break;
            }

            e.Graphics.DrawImage(m_backBufferBitmap, 0, 0);
        }


        private void m_WaitTimer_Tick(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        /// <summary>
        /// Draws three dots on a circle of radius 15 (scaled) centred horizontally on the list
        /// area, 60 units below its top. The dots are dark, light and white at consecutive
        /// 45-degree steps, and each call advances the start by one step, wrapping after 8.
        /// </summary>
        private void DrawAnimation(Graphics gx)
        {
            int x;
            int y;

            int raggio = 15 * MainForm.c_SCALE_TOVGA;
            int diametro = 6 * MainForm.c_SCALE_TOVGA;

            x = (int)((c_POS_ROLL_X + c_DIM_ROLL_X) / 2 + (raggio * CosValue[m_FramePosition]));
            y = (int)(c_POS_ROLL_Y + (60 * MainForm.c_SCALE_TOVGA) + (raggio * SinValue[m_FramePosition]));
            gx.FillEllipse(new SolidBrush(Color.DarkGray), x, y, diametro, diametro);

            x = (int)((c_POS_ROLL_X + c_DIM_ROLL_X) / 2 + (raggio * CosValue[m_FramePosition + 1]));
            y = (int)(c_POS_ROLL_Y + (60 * MainForm.c_SCALE_TOVGA) + (raggio * SinValue[m_FramePosition + 1]));
            gx.FillEllipse(new SolidBrush(Color.LightGray), x, y, diametro, diametro);

            x = (int)((c_POS_ROLL_X + c_DIM_ROLL_X) / 2 + (raggio * CosValue[m_FramePosition + 2]));
            y = (int)(c_POS_ROLL_Y + (60 * MainForm.c_SCALE_TOVGA) + (raggio * SinValue[m_FramePosition + 2]));
            gx.FillEllipse(new SolidBrush(Color.White), x, y, diametro, diametro);

            m_FramePosition++;

            if (m_FramePosition == 8)
            {
                m_FramePosition = 0;
            }

        }

        #endregion OnPaint

        /// <summary>
        /// Pass true to empty the list before reloading; the constructor passes false because the
        /// list starts empty. Hides the list and begins a batched update until OnPaint sees Normal.
        /// </summary>
        public void StartPopulateListProcess(bool value) 
        {
            if (value)
            {
                k_TaskList.Clear();
            }

            m_bTaskLoaded = false;
            m_DrawingStatus = DrawingStatus.Loading;
            k_TaskList.Visible = false;
            k_TaskList.BeginUpdate();

           
            backThread = new Thread(new ThreadStart(PopulateTaskList));
            backThread.Start();
        }

        /// <summary>
        /// Runs on backThread, so list items are added through Invoke. It does not invalidate the
        /// panel; the running wait timer's next repaint shows the new status.
        /// </summary>
        public void PopulateTaskList()
        {
            OutlookSession session = new OutlookSession();
            TaskCollection tasks = session.Tasks.Items;

            // With no tasks at all, the sort and filter are skipped.
            if (tasks.Count == 0)
            {
                session.Dispose();
                m_bTaskLoaded = true;
                m_DrawingStatus = DrawingStatus.NullItems;
                return;
            }

                
            tasks.Sort(SortBy, SortOrder);

            for (int secuence = 0; secuence < tasks.Count; secuence++)
            {
                // The task's whole Categories string must equal a filter entry.
                if (MainForm.CategoriesFilter.Contains(tasks[secuence].Categories))
                {                    
                    k_TaskList.Invoke(new EventHandler(kListAddItem), tasks[secuence], EventArgs.Empty);
                }

                // Uncategorised tasks are kept when the first entry of CategoriesList is in the
                // filter, so that entry stands for tasks with no category.
                if (MainForm.CategoriesFilter.Contains(MainForm.CategoriesList[0]) && (tasks[secuence].Categories == ""))
                {
                    k_TaskList.Invoke(new EventHandler(kListAddItem), tasks[secuence], EventArgs.Empty);
                }
            }
            session.Dispose();

            m_bTaskLoaded = true;

            // NullItems is also chosen when tasks exist but none pass the filter.
            if (k_TaskList.Count == 0)
            {
                m_DrawingStatus = DrawingStatus.NullItems;
                return;
            }

            m_DrawingStatus = DrawingStatus.Normal;       
        }

        /// <summary>
        /// Invoked on the UI thread with the Task as obj. Importance values other than Low, Normal
        /// and High leave the priority text null. The ItemId is kept so that selection and
        /// completion events can find the task again.
        /// </summary>
        private void kListAddItem(object obj, EventArgs e)
        {
            Task task = (Task)obj;
            string priority = null;

            switch (task.Importance)
            {
                case Importance.Low:
                    priority = MainForm.m_PriorityLow;
                    break;
                case Importance.Normal:
                    priority = MainForm.m_PriorityNormal;
                    break;
                case Importance.High:
                    priority = MainForm.m_PriorityHigh;
                    break;
            }

            k_TaskList.AddItem(task.Subject, task.DueDate, priority, m_ImgNotCompleted, m_ImgCompleted, task.Complete, task.ItemId);
        }

        /// <summary>
        /// Also clears the shared task that other panels edit.
        /// </summary>
        public void DeselectAllItems()
        {
            k_TaskList.DeselectItems();
            MainPanel.TaskToModify = null;
        }
        #region UI

        /// <summary>
        /// Hit-tests a 1 by 1 rectangle at the tap point against every button. Pressing Cancel
        /// starts the hold timer, and the vibration lasts 40 when enabled.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            Rectangle rect = new Rectangle(e.X, e.Y, 1, 1);

            foreach (MyTransparentButton ButtonToProcess in ButtonContainer)
            {
                if (ButtonToProcess.Bounds.IntersectsWith(rect))
                {
                    if (ButtonToProcess.SetType == MyTransparentButton.ButtonType.Cancel)
                    {
                        m_HoldTimer.Enabled = true;
                    }

                    if (MainForm.m_bVibrationON) 
                    {
                        LED led = new LED();
                        led.Vibrate(40);
                    }

                    ButtonToProcess.Pressed = true;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Only a button that is still marked pressed reacts to a release over it, so a release
        /// after the hold timer fired on Cancel does nothing.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            Rectangle rect = new Rectangle(e.X, e.Y, 1, 1);

            foreach (MyTransparentButton ButtonToProcess in ButtonContainer)
            {
                if (ButtonToProcess.Bounds.IntersectsWith(rect))
                {
                    if (ButtonToProcess.Pressed)
                    {
                        if (ButtonToProcess.SetType == MyTransparentButton.ButtonType.Cancel)
                        {
                            m_HoldTimer.Enabled = false;
                        }

                        ButtonToProcess.MouseReleased();
                        ButtonToProcess.Pressed = false;
                        this.Invalidate();
                    }
                }
                else
                {
                    // Releasing outside a button unpresses it, so a drag off the button cancels
                    // the click, and the hold on Cancel with it.
                    if (ButtonToProcess.SetType == MyTransparentButton.ButtonType.Cancel)
                        m_HoldTimer.Enabled = false;
                    ButtonToProcess.Pressed = false;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// sender is the ItemId of the picked row; the Task opened from it becomes the shared task
        /// to modify.
        /// </summary>
        public void OnTaskListSelected(object sender)
        {
            Task task = new Task((ItemId)sender);
            MainPanel.TaskToModify = task;
        }

        /// <summary>
        /// sender holds the ItemId and the new completed flag; Update writes the change back to the
        /// Outlook store.
        /// </summary>
        private void k_TaskList_OnChangeTaskStatus(object[] sender)
        {
            Task task = new Task((ItemId)sender[0]);
            task.Complete = (bool)sender[1];
            task.Update();
        }

        /// <summary>
        /// Does nothing when no task is selected. The confirmation defaults to No, and a confirmed
        /// delete removes the task from the store and clears the selection.
        /// </summary>
        public void DeleteTask()
        {
            if (MainPanel.TaskToModify != null)
            {
                DialogResult dlRes = MessageBox.Show(MainForm.m_MsgDeleteTask, MainForm.m_AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (dlRes == DialogResult.Yes)
                {
                    MainPanel.TaskToModify.Delete();
                    MainPanel.TaskToModify = null;
                }
            }

        }

        /// <summary>
        /// Resets the shared edit fields before switching to the main panel, so it opens for a new
        /// task.
        /// </summary>
        private void ab_AddButton_Click(object sender, EventArgs e)
        {
            MainForm.SetDefaultParameters();
            MainForm.ShowPanel(PanelName.Main);
        }

        private void ab_CancelButton_Click(object sender, EventArgs e)
        {
            // Exit confirmation defaults to No.
            DialogResult dlRes = MessageBox.Show(MainForm.m_MsgExitProgram, MainForm.m_AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (dlRes == DialogResult.Yes)
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// Clearing Pressed here is what makes the later mouse up skip the Cancel release, so
        /// holding never also asks to exit.
        /// </summary>
        void m_HoldTimer_Tick(object sender, EventArgs e)
        {
            MyTool.ShowTodayScreen();
            m_HoldTimer.Enabled = false;
            ab_CancelButton.Pressed = false;
        }

        /// <summary>
        /// The options panel is created and added to the parent once, then kept in MainForm and
        /// reused on later clicks; the sort and filter buttons work the same way.
        /// </summary>
        private void ab_MenuButton_Click(object sender, EventArgs e)
        {
            if (MainForm.formOptionsMenu == null)
            {
                MainForm.formOptionsMenu = new OptionsMenuPanel();
                this.Parent.Controls.Add(MainForm.formOptionsMenu);
            }
            MainForm.ShowPanel(PanelName.Options);

        }

        private void ab_SortButton_Click(object sender, EventArgs e)
        {
            if (MainForm.formSortMenu == null)
            {
                MainForm.formSortMenu = new SortMenuPanel();
                this.Parent.Controls.Add(MainForm.formSortMenu);
            }
            MainForm.ShowPanel(PanelName.SortMenu);
        }

        private void ab_FilterButton_Click(object sender, EventArgs e)
        {
            if (MainForm.formFilterMenu == null)
            {
                MainForm.formFilterMenu = new FilterMenuPanel();
                this.Parent.Controls.Add(MainForm.formFilterMenu);
            }
            MainForm.ShowPanel(PanelName.FilterMenu);
        }

        #endregion
    }
}
