/*
 * A full-screen Windows Mobile panel for picking a start date and an end date with four scrolling
 * lists: day, month, year, and a selector that chooses which of the two dates is being edited.
 * Toggle buttons switch each date on or off. Edits go to private temp fields and to the display
 * strings MainForm.m_DateParam and m_DueDateParam, and only Save copies the temps into MainForm
 * and hands the strings to MainPanel.itemSetDateTime. The constructor must run InitializeComponent
 * before building the buttons and calling UpdateOption, because both read the layout values and
 * lists it creates. All drawing goes to an off-screen bitmap that OnPaint copies to the screen,
 * and the panel draws and hit-tests its own buttons.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using System.Reflection;
using System.IO;

using Microsoft.WindowsMobile.Status;
using Microsoft.WindowsMobile.PocketOutlook;


namespace TeldaRia
{
    public class SetDatePanel : Panel
    {
        /// <summary>
        /// Scroll speed limits passed to every picker list; InitializeComponent sets them to 12 and
        /// 3 on screens wider than 240 pixels, otherwise 6 and 1.
        /// </summary>
        private int c_MAX_VELOCITY;
        private int c_STEP_VELOCITY;

        /// <summary>
        /// Layout positions and sizes in pixels, chosen in InitializeComponent by skin name and
        /// then doubled on wide screens.
        /// </summary>
        private int c_POS_TEXT_X;
        private int c_POS_TEXT_START_Y;
        private int c_POS_TEXT_END_Y;
        private int c_POS_TEXT_OFFSET_Y;
        /// <summary>
        /// These two image rows are never doubled; they are passed to the set-start and set-end
        /// buttons together with ScaleToVGA.
        /// </summary>
        private int c_POS_TEXT_SETSTART_IMAGE_Y;
        private int c_POS_TEXT_SETEND_IMAGE_Y;
        private int c_POS_ROLL_Y;
        private int c_DIM_ROLL_Y;
        private int c_ITEM_HEIGHT;

        /// <summary>
        /// Static, so every SetDatePanel shares one set of lists, and each new panel's
        /// InitializeComponent replaces them.
        /// </summary>
        private static KListControl k_DaysList;
        private static KListControl k_MonthList;
        private static KListControl k_YearList;
        private static KListControl k_StartEndList;
        

        /// <summary>
        /// The values ListIndex of k_StartEndList is compared with to tell whether the start or the
        /// end date is being edited.
        /// </summary>
        enum StartEndDate { Start = 1, End = 2 }
        /// <summary>
        /// The buttons in the order they are added; OnPaint renders and the mouse handlers hit-test
        /// them in this order.
        /// </summary>
        private List<MyTransparentButton> ButtonContainer = new List<MyTransparentButton>();

        /// <summary>
        /// Working copy of the dates being edited. UpdateOption loads it from MainForm, the pickers
        /// and toggles change it, and only Save writes it back.
        /// </summary>
        private int m_TempStartDay;
        private int m_TempStartMonth;
        private int m_TempStartYear;
        private int m_TempEndDay;
        private int m_TempEndMonth;
        private int m_TempEndYear;
        /// <summary>
        /// Whether the start date is on; when false, the text m_NoStartEndDate is shown instead of
        /// the start date.
        /// </summary>
        private bool m_TempSetStartON = true;
        private bool m_TempSetEndON = true;

        // Declare additional needed variables
        private Bitmap m_backBufferBitmap;
        /// <summary>
        /// Graphics over m_backBufferBitmap, created once in CreateBackBuffer and reused by every
        /// OnPaint.
        /// </summary>
        private Graphics m_backBuffer;

        private Bitmap m_backgroundImg;

        /// <summary>
        /// Background images for the day, month, year and selector lists, in that order.
        /// </summary>
        private Bitmap m_ImgPicker01;
        private Bitmap m_ImgPicker02;
        private Bitmap m_ImgPicker03;
        private Bitmap m_ImgPicker04;

        /// <summary>
        /// Button images loaded through the COM imaging factory in the constructor; the ON and OFF
        /// pair is shared by both toggle buttons.
        /// </summary>
        private IImage m_ImgSetAlarmButtonON;
        private IImage m_ImgSetAlarmButtonOFF;
        private IImage m_ImgSaveButtonUp;
        private IImage m_ImgSaveButtonDown;
        private IImage m_ImgCancelButtonUp;
        private IImage m_ImgCancelButtonDown;

        private MyTransparentButton ab_SaveButton;
        private MyTransparentButton ab_CancelButton;
        private MyTransparentButton ab_SetStartButton;
        private MyTransparentButton ab_SetEndButton;

        /// <summary>
        /// Sizes the panel to the screen before CreateBackBuffer, which makes the bitmap from
        /// this.Size. It runs InitializeComponent first so the c_POS_* values are set before the
        /// toggle buttons use them.
        /// </summary>
        public SetDatePanel()
        {
            this.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "DateForm";

            InitializeComponent();

            // Create the backbuffer in component's constructor
            // this ensures the buffer will be available in all overrides
            CreateBackBuffer();


            // The imaging factory is created from a COM class id; it loads the PNG button images
            // as IImage.
            IImagingFactory f = (IImagingFactory)Activator.CreateInstance(System.Type.GetTypeFromCLSID(
                new Guid("327ABDA8-072B-11D3-9D7B-0000F81EF32E") // V1.0.2 for WM5-WM6.5
            ));

            // Skin images are read from the Skins folder next to the executable, in the subfolder
            // named by MainForm.m_PathSkin.
            string sPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Skins\" + MainForm.m_PathSkin;
            // If any image fails to load, the user sees MainForm.m_MsgErrLoadImg and the
            // application exits.
            try
            {

                f.CreateImageFromFile(sPath + @"\allday.on.png", out m_ImgSetAlarmButtonON);
                f.CreateImageFromFile(sPath + @"\allday.off.png", out m_ImgSetAlarmButtonOFF);

                f.CreateImageFromFile(sPath + @"\save.button.png", out m_ImgSaveButtonUp);
                f.CreateImageFromFile(sPath + @"\save.button.over.png", out m_ImgSaveButtonDown);

                f.CreateImageFromFile(sPath + @"\cancel.button.png", out m_ImgCancelButtonUp);
                f.CreateImageFromFile(sPath + @"\cancel.button.over.png", out m_ImgCancelButtonDown);
            }
            catch
            {
                MessageBox.Show(MainForm.m_MsgErrLoadImg, MainForm.m_AppName);
                Application.Exit();
            }

            // The two toggle buttons start with the ON image; UpdateOption below switches them to
            // match the saved states.
            ab_SetStartButton = new MyTransparentButton();
            ab_SetStartButton.Size(168, c_POS_TEXT_SETSTART_IMAGE_Y, 57, 28);
            ab_SetStartButton.ImageUp = m_ImgSetAlarmButtonON;
            ab_SetStartButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_SetStartButton.SetType = MyTransparentButton.ButtonType.Save;
            ab_SetStartButton.ButtonReleased += ab_SetStart_Click;
            ButtonContainer.Add(ab_SetStartButton);

            ab_SetEndButton = new MyTransparentButton();
            ab_SetEndButton.Size(168, c_POS_TEXT_SETEND_IMAGE_Y, 57, 28);
            ab_SetEndButton.ImageUp = m_ImgSetAlarmButtonON;
            ab_SetEndButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_SetEndButton.SetType = MyTransparentButton.ButtonType.Save;
            ab_SetEndButton.ButtonReleased += ab_SetEnd_Click;
            ButtonContainer.Add(ab_SetEndButton);

            ab_SaveButton = new MyTransparentButton();
            ab_SaveButton.Size(10, MainForm.m_ButtonPosY, 36, 36);
            ab_SaveButton.ImageUp = m_ImgSaveButtonUp;
            ab_SaveButton.ImageDown = m_ImgSaveButtonDown;
            ab_SaveButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_SaveButton.SetType = MyTransparentButton.ButtonType.Save;
            ab_SaveButton.ButtonReleased += ab_SaveButton_Click;
            ButtonContainer.Add(ab_SaveButton);

            ab_CancelButton = new MyTransparentButton();
            ab_CancelButton.Size(193, MainForm.m_ButtonPosY, 36, 36);
            ab_CancelButton.ImageUp = m_ImgCancelButtonUp;
            ab_CancelButton.ImageDown = m_ImgCancelButtonDown;
            ab_CancelButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_CancelButton.SetType = MyTransparentButton.ButtonType.Cancel;
            ab_CancelButton.ButtonReleased += ab_CancelButton_Click;
            ButtonContainer.Add(ab_CancelButton);

            // Runs last because it needs the lists, the buttons and the temp fields all in place.
            // It copies MainForm's saved dates into the temps and positions the pickers.
            UpdateOption(); // V1.0.4 update colors..

        }


        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {

            if ((MainForm.m_PathSkin.EndsWith("WQVGA"))
                ||
                (MainForm.m_PathSkin.EndsWith("WVGA"))
                )
            {
                c_POS_TEXT_X = 18;
                c_POS_TEXT_START_Y = 61;
                c_POS_TEXT_END_Y = 101;
                c_POS_TEXT_OFFSET_Y = 16;
                c_POS_TEXT_SETSTART_IMAGE_Y = 63;
                c_POS_TEXT_SETEND_IMAGE_Y = 103;
                c_POS_ROLL_Y = 185;
                c_DIM_ROLL_Y = 135;
                c_ITEM_HEIGHT = 27;
            }
            else
            { // VGA and QVGA..
                c_POS_TEXT_X = 18;
                c_POS_TEXT_START_Y = 53;
                c_POS_TEXT_END_Y = 89;
                c_POS_TEXT_OFFSET_Y = 14;
                c_POS_TEXT_SETSTART_IMAGE_Y = 54;
                c_POS_TEXT_SETEND_IMAGE_Y = 90;

                c_POS_ROLL_Y = 140;
                c_DIM_ROLL_Y = 120;
                c_ITEM_HEIGHT = 24;
            }


            if (Screen.PrimaryScreen.Bounds.Width > 240)
            {
                c_POS_TEXT_X *= 2;
                c_POS_TEXT_START_Y *= 2;
                c_POS_TEXT_END_Y *= 2;
                c_POS_TEXT_OFFSET_Y *= 2;
                c_POS_ROLL_Y *= 2;
                c_DIM_ROLL_Y *= 2;
                c_ITEM_HEIGHT *= 2;
                c_MAX_VELOCITY = 12;
                c_STEP_VELOCITY = 3;
            }
            else
            {
                c_MAX_VELOCITY = 6;
                c_STEP_VELOCITY = 1;
            }

            Font fLabel = new Font(
                "Tahoma",
                12,
                FontStyle.Bold);

            DateTime now = DateTime.Now; // Get current date
            MainForm.m_StartYear = now.Year; // Store Begin year
            MainForm.m_EndYear = DateTime.Now.Year;

            m_ImgPicker01 = MyTool.LoadBitmap(MainForm.m_PathSkin, "picker_01.png");
            m_ImgPicker02 = MyTool.LoadBitmap(MainForm.m_PathSkin, "picker_02.png");
            m_ImgPicker03 = MyTool.LoadBitmap(MainForm.m_PathSkin, "picker_03.png");
            m_ImgPicker04 = MyTool.LoadBitmap(MainForm.m_PathSkin, "picker_04.png");

            this.SuspendLayout();


            #region Days

            k_DaysList = new KListControl();
            k_DaysList.Location = new System.Drawing.Point(12 * MainForm.c_SCALE_TOVGA, c_POS_ROLL_Y);
            k_DaysList.Width = 40 * MainForm.c_SCALE_TOVGA;
            k_DaysList.Height = c_DIM_ROLL_Y;
            k_DaysList.ItemWidth = 40 * MainForm.c_SCALE_TOVGA;
            k_DaysList.ItemHeight = c_ITEM_HEIGHT;
            k_DaysList.MaxVelocity = c_MAX_VELOCITY;
            k_DaysList.StepVelocity = c_STEP_VELOCITY;
            k_DaysList.SetBgImage = m_ImgPicker01;
            k_DaysList.Font = fLabel;
            k_DaysList.ForeColor = MyTool.ArrayValueToColor(MainForm.resDateTextPicker);
            k_DaysList.OnPick += new PickerEventHandler(SetDateField);
            this.Controls.Add(k_DaysList);

            k_DaysList.BeginUpdate();
            k_DaysList.AddItem(" ");
            k_DaysList.AddItem(" ");
            for (int i = 1; i < 32; i++)
            {
                k_DaysList.AddItem(Convert.ToString(i, 10));
            }
            k_DaysList.AddItem(" ");
            k_DaysList.AddItem(" ");
            
            k_DaysList.EndUpdate();


            #endregion Days

            #region Month

            k_MonthList = new KListControl();
            k_MonthList.Location = new System.Drawing.Point(52 * MainForm.c_SCALE_TOVGA, c_POS_ROLL_Y);
            k_MonthList.Width = 50 * MainForm.c_SCALE_TOVGA;
            k_MonthList.Height = c_DIM_ROLL_Y;
            k_MonthList.ItemWidth = 50 * MainForm.c_SCALE_TOVGA;
            k_MonthList.ItemHeight = c_ITEM_HEIGHT;
            k_MonthList.MaxVelocity = c_MAX_VELOCITY;
            k_MonthList.StepVelocity = c_STEP_VELOCITY;
            k_MonthList.SetBgImage = m_ImgPicker02;
            k_MonthList.Font = fLabel;
            k_MonthList.ForeColor = MyTool.ArrayValueToColor(MainForm.resDateTextPicker);
            k_MonthList.OnPick += new PickerEventHandler(SetDateField);
            this.Controls.Add(k_MonthList);

            k_MonthList.BeginUpdate();
            k_MonthList.AddItem(" ");
            k_MonthList.AddItem(" ");
            for (int i = 0; i < 12; i++)
            {
                k_MonthList.AddItem(MainForm.m_MonthsValue[i]);
            }

            k_MonthList.AddItem(" ");
            k_MonthList.AddItem(" ");

            k_MonthList.EndUpdate();

            #endregion Month

            #region Year

            k_YearList = new KListControl();
            k_YearList.Location = new System.Drawing.Point(102 * MainForm.c_SCALE_TOVGA, c_POS_ROLL_Y);
            k_YearList.Width = 70 * MainForm.c_SCALE_TOVGA;
            k_YearList.Height = c_DIM_ROLL_Y;
            k_YearList.ItemWidth = 70 * MainForm.c_SCALE_TOVGA;
            k_YearList.ItemHeight = c_ITEM_HEIGHT;
            k_YearList.MaxVelocity = c_MAX_VELOCITY;
            k_YearList.StepVelocity = c_STEP_VELOCITY;
            k_YearList.SetBgImage = m_ImgPicker03;
            k_YearList.Font = fLabel;
            k_YearList.ForeColor = MyTool.ArrayValueToColor(MainForm.resDateTextPicker);
            k_YearList.OnPick += new PickerEventHandler(SetDateField);
            this.Controls.Add(k_YearList);

            k_YearList.BeginUpdate();
            k_YearList.AddItem(" ");
            k_YearList.AddItem(" ");
            for (int i = 2009; i <= DateTime.Today.Year + 6; i++)
            {
                k_YearList.AddItem(Convert.ToString(i, 10));

            }
            
            k_YearList.AddItem(" ");
            k_YearList.AddItem(" ");
            
            k_YearList.EndUpdate();

            #endregion Year

            #region StartEnd

            k_StartEndList = new KListControl();
            k_StartEndList.Location = new System.Drawing.Point(172 * MainForm.c_SCALE_TOVGA, c_POS_ROLL_Y);
            k_StartEndList.Width = 60 * MainForm.c_SCALE_TOVGA;
            k_StartEndList.Height = c_DIM_ROLL_Y;
            k_StartEndList.ItemWidth = 60 * MainForm.c_SCALE_TOVGA;
            k_StartEndList.ItemHeight = c_ITEM_HEIGHT;
            k_StartEndList.MaxVelocity = c_MAX_VELOCITY;
            k_StartEndList.StepVelocity = c_STEP_VELOCITY;
            k_StartEndList.SetBgImage = m_ImgPicker04;
            k_StartEndList.StartEndSelector = true;
            k_StartEndList.ForeColor = MyTool.ArrayValueToColor(MainForm.resDateTextPicker);

            k_StartEndList.Font = new Font(
                "Tahoma",
                10,
                FontStyle.Regular);


            k_StartEndList.OnPick += new PickerEventHandler(SetDateField);
            this.Controls.Add(k_StartEndList);

            k_StartEndList.BeginUpdate();
            k_StartEndList.AddItem(" ");
            k_StartEndList.AddItem(" ");
            k_StartEndList.AddItem(MainForm.m_StartDate);
            k_StartEndList.AddItem(MainForm.m_EndDate);
            k_StartEndList.AddItem(" ");
            k_StartEndList.AddItem(" ");
            k_StartEndList.EndUpdate();
            k_StartEndList.SetIndex(1);

            #endregion StartEnd

            this.ResumeLayout(false);

        }



        #endregion

        #region Utility Routines

        /// <summary>
        /// Handle creating the offscreen back buffer we'll use to draw on.
        /// </summary>
        private void CreateBackBuffer()
        {
            // Get our background image
            m_backgroundImg = MyTool.LoadBitmap(MainForm.m_PathSkin, "bg.datetime.jpg");

            // Create a back buffer of same size as drawing area
            m_backBufferBitmap = new Bitmap(this.Size.Width, this.Size.Height);

            // Every draw in OnPaint goes to this bitmap first, and the whole bitmap is copied to
            // the screen in one call.
            m_backBuffer = Graphics.FromImage(m_backBufferBitmap);
        }


        /// <summary>
        /// Override paint background to do nothing,
        /// this prevents flickering as the default implentation
        /// clears the drawing area every time an paint is requested.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Left empty so the background is never cleared, because OnPaint covers the whole
            // panel.
            return;
        }

        /// <summary>
        /// Manually control all drawing for form
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Draw the background image
            if (m_backgroundImg != null)
            {
                // Stretches the background image from its own size to the panel size.
                m_backBuffer.DrawImage
                    (m_backgroundImg,
                    new Rectangle(0, 0, this.Size.Width, this.Size.Height),
                    new Rectangle(0, 0, m_backgroundImg.Width, m_backgroundImg.Height),
                    GraphicsUnit.Pixel);
            }

            // Each paint redraws the full scene into the back buffer: background, title, two bold
            // labels, the two date lines below them, then the buttons.
            MyTool.ShowPanelTitle(m_backBuffer, MainForm.m_DateTimeTitle, MainForm.c_SCALE_TOVGA);

            // A new font is made on each paint and disposed before the method returns, as is the
            // brush.
            Font fLabel = new Font(
                            "Tahoma",
                            10,
                            FontStyle.Bold);

            SolidBrush sbText = new SolidBrush(
                MyTool.ArrayValueToColor(MainForm.resDateTextDescriptions));

            // Bold labels, with each date string or error text drawn c_POS_TEXT_OFFSET_Y lower.
            m_backBuffer.DrawString(MainForm.m_StartDate, fLabel, sbText, c_POS_TEXT_X, c_POS_TEXT_START_Y);
            m_backBuffer.DrawString(MainForm.m_EndDate, fLabel, sbText, c_POS_TEXT_X, c_POS_TEXT_END_Y);

            // The bold font is disposed before the regular one takes its variable, so only the
            // regular one is disposed at the end.
            fLabel.Dispose();
            fLabel = new Font(
                            "Tahoma",
                            10,
                            FontStyle.Regular);


            // Shows whatever SetDateField, the state setters or the toggles last wrote: a
            // formatted date, m_MsgErrDate or m_NoStartEndDate.
            m_backBuffer.DrawString(
                MainForm.m_DateParam,
                fLabel, sbText, c_POS_TEXT_X, c_POS_TEXT_START_Y + c_POS_TEXT_OFFSET_Y);

            m_backBuffer.DrawString(
                MainForm.m_DueDateParam,
                fLabel, sbText, c_POS_TEXT_X, c_POS_TEXT_END_Y + c_POS_TEXT_OFFSET_Y);


            // Each button draws its own image from its Pressed state.
            foreach (MyTransparentButton button in ButtonContainer)
            {
                button.Render(m_backBuffer);
            }


            // Now Blt the backbuffer to the screen
            e.Graphics.DrawImage(m_backBufferBitmap, 0, 0);
            // Both GDI objects are released after the blit to the screen.
            fLabel.Dispose();
            sbText.Dispose();
        }

        /// <summary>
        /// Marks each button under the tap point as pressed and repaints. If
        /// MainForm.m_bVibrationON is set, it also vibrates for 40.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // A 1×1 rectangle at the tap point, so IntersectsWith acts as a point-in-bounds test.
            Rectangle mouseRect = new Rectangle(e.X, e.Y, 1, 1);

            foreach (MyTransparentButton button in ButtonContainer)
            {
                if (button.Bounds.IntersectsWith(mouseRect))
                {
                    if (MainForm.m_bVibrationON)
                    {
                        LED l = new LED();
                        l.Vibrate(40);
                    }
                    button.Pressed = true;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// A button fires only when released over itself after being pressed. Any button not under
        /// the release point is reset, so sliding off a pressed button cancels it.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            Rectangle mouseRect = new Rectangle(e.X, e.Y, 1, 1);

            foreach (MyTransparentButton button in ButtonContainer)
            {
                if (button.Bounds.IntersectsWith(mouseRect))
                {
                    if (button.Pressed)
                    {
                        // MouseReleased comes before the flag is cleared, which keeps the button
                        // pressed while its handler runs.
                        button.MouseReleased();
                        button.Pressed = false;
                        this.Invalidate();
                    }
                }
                else
                {
                    button.Pressed = false;
                    this.Invalidate();
                }


            }
        }
        #endregion Utility Routines

        /// <summary>
        /// Handler for OnPick from all four lists. A pick on day, month or year validates the date
        /// and, if valid, stores it in the temps for the date the selector shows. A pick on the
        /// selector moves the pickers to the stored values of the newly chosen date.
        /// </summary>
        public void SetDateField(object sender)
        {

            // The sender is compared as a string; "StartEndSelector" marks a pick on the selector
            // list, which alone has StartEndSelector set.
            if ((string)sender != "StartEndSelector")
            {
                int iPos;
                // ListIndex is read directly as the day (1–31) and month (1–12), and the year is
                // ListIndex + 2008. For example, ListIndex 3 on the year list gives 2011.
                if (k_StartEndList.ListIndex == (int)SetDatePanel.StartEndDate.Start)
                {
                    // check if date is correct..
                    if (CheckDate(k_DaysList.ListIndex, k_MonthList.ListIndex, k_YearList.ListIndex + 2008) == false)
                    {
                        // An impossible date such as 31 April shows the error text in place of
                        // the date. The temp fields keep the last valid date, which Save stores.
                        MainForm.m_DateParam = MainForm.m_MsgErrDate; // entered date is not correct
                        // Returning early leaves the temps unchanged, so a later selector switch
                        // or Save still uses the last valid date.
                        this.Invalidate();
                        return;
                    }

                    // The date passed CheckDate, so it becomes the new kept start date.
                    m_TempStartDay = k_DaysList.ListIndex;
                    m_TempStartMonth = k_MonthList.ListIndex;
                    m_TempStartYear = k_YearList.ListIndex + 2008;

                    // The index MyTool.TrovaGiorno returns selects the weekday name in
                    // m_DaysValue. The month name uses month - 1 because m_MonthsValue is
                    // zero-based. For day 5 in month 3, the month part is m_MonthsValue[2].
                    iPos = MyTool.TrovaGiorno(m_TempStartDay, m_TempStartMonth, m_TempStartYear);
                    // Format = date
                    MainForm.m_DateParam = MainForm.m_DaysValue[iPos]
                        + " " + m_TempStartDay + " " + MainForm.m_MonthsValue[m_TempStartMonth - 1]
                        + " " + Convert.ToString(m_TempStartYear);

                }
                else
                {
                    // check if date is correct..
                    if (CheckDate(k_DaysList.ListIndex, k_MonthList.ListIndex, k_YearList.ListIndex + 2008) == false)
                    {
                        // Same handling as for the start date, but on the end-date string and
                        // temps.
                        MainForm.m_DueDateParam = MainForm.m_MsgErrDate;// entered date is not correct
                        this.Invalidate();
                        return;
                    }

                    m_TempEndDay = k_DaysList.ListIndex;
                    m_TempEndMonth = k_MonthList.ListIndex;
                    m_TempEndYear = k_YearList.ListIndex + 2008;

                    iPos = MyTool.TrovaGiorno(m_TempEndDay, m_TempEndMonth, m_TempEndYear);

                    // Format = date
                    MainForm.m_DueDateParam = MainForm.m_DaysValue[iPos] 
                        + " " + m_TempEndDay + " " + MainForm.m_MonthsValue[m_TempEndMonth - 1]
                        + " " + Convert.ToString(m_TempEndYear);



                }


            }
            else
            {
                // The selector changed. Setting a list uses one below the value read back: day -
                // 1, month - 1, and year - 2009 against the read of ListIndex + 2008.
                if (k_StartEndList.ListIndex == (int)SetDatePanel.StartEndDate.Start)
                {
                    k_DaysList.SetIndex(m_TempStartDay - 1); // start day
                    k_MonthList.SetIndex(m_TempStartMonth - 1); // start month
                    k_YearList.SetIndex(m_TempStartYear - 2009); // start year
                    // Also restores the chosen date's display string and toggle image, and turns
                    // the three pickers on or off to match its state.
                    SetStartState(m_TempSetStartON);
                }
                else
                {
                    k_DaysList.SetIndex(m_TempEndDay - 1); // end day
                    k_MonthList.SetIndex(m_TempEndMonth - 1); // end month
                    k_YearList.SetIndex(m_TempEndYear - 2009); // end year
                    SetEndState(m_TempSetEndON);
                }
            }

            // Repaints so the date strings under the labels update.
            this.Invalidate();
        }

        #region Public AlarmOption
        /// <summary>
        /// Reloads the temps from MainForm's saved values, discarding unsaved edits, and positions
        /// the pickers on whichever date the selector shows.
        /// </summary>
        public void UpdateOption()
        {
            m_TempStartDay = MainForm.m_StartDay; //V1.0.2
            m_TempStartMonth = MainForm.m_StartMonth; //V1.0.2
            m_TempStartYear = MainForm.m_StartYear; //V1.0.2
            m_TempEndDay = MainForm.m_EndDay; //V1.0.2
            m_TempEndMonth = MainForm.m_EndMonth; //V1.0.2
            m_TempEndYear = MainForm.m_EndYear; //V1.0.2
            m_TempSetStartON = MainForm.m_SetStartON; //V1.0.2
            m_TempSetEndON = MainForm.m_SetEndON; //V1.0.2

            if (k_StartEndList.ListIndex == (int)SetDatePanel.StartEndDate.Start)
            {
                k_DaysList.SetIndex(m_TempStartDay - 1); // start day
                k_MonthList.SetIndex(m_TempStartMonth - 1); // start month
                k_YearList.SetIndex(m_TempStartYear - 2009); // start year
            }
            else
            {
                k_DaysList.SetIndex(m_TempEndDay - 1); // end day
                k_MonthList.SetIndex(m_TempEndMonth - 1); // end month
                k_YearList.SetIndex(m_TempEndYear - 2009); // end year
            }
            // Both states are applied one after the other, then the pickers follow the toggle
            // of the date that the selector shows.
            SetStartState(m_TempSetStartON); // Set Start Alarm State
            SetEndState(m_TempSetEndON); // Set End Alarm State
            // Each state setter also calls EnablePicker, so after both run the pickers follow the
            // end state. This line sets them back to the state of the date actually shown.
            EnablePicker(k_StartEndList.ListIndex == (int)SetDatePanel.StartEndDate.Start ? m_TempSetStartON : m_TempSetEndON);

            this.Invalidate(); // refresh graphics
        }

        #endregion

        /// <summary>
        /// Rebuilds m_DateParam from the temp start date when on, or sets m_NoStartEndDate when
        /// off. It then sets the toggle image and the pickers to match, whichever date the selector
        /// shows.
        /// </summary>
        private void SetStartState(bool value)
        {
            if (value == true)
            {
                // Uses the temps, not the pickers, so the string always shows the last valid kept
                // date.
                int iPos = MyTool.TrovaGiorno(m_TempStartDay, m_TempStartMonth, m_TempStartYear);
                // Format = date
                // Set strings to show again
                MainForm.m_DateParam = MainForm.m_DaysValue[iPos]
                    + " " + m_TempStartDay + " " + MainForm.m_MonthsValue[m_TempStartMonth - 1]
                    + " " + Convert.ToString(m_TempStartYear);

            }
            else
            {
                MainForm.m_DateParam = MainForm.m_NoStartEndDate;
            }

            if (value == true)
            {
                ab_SetStartButton.ImageUp = m_ImgSetAlarmButtonON;
                EnablePicker(true);
            }
            else
            {
                ab_SetStartButton.ImageUp = m_ImgSetAlarmButtonOFF;
                EnablePicker(false);
            }

        }

        /// <summary>
        /// Same as SetStartState, for the end date, m_DueDateParam and the end toggle button.
        /// </summary>
        private void SetEndState(bool value)
        {
            if (value == true)
            {
                int iPos = MyTool.TrovaGiorno(m_TempEndDay, m_TempEndMonth, m_TempEndYear);

                // Format = date
                // Set strings to show again
                MainForm.m_DueDateParam = MainForm.m_DaysValue[iPos]
                    + " " + m_TempEndDay + " " + MainForm.m_MonthsValue[m_TempEndMonth - 1]
                    + " " + Convert.ToString(m_TempEndYear);

            }
            else
            {
                MainForm.m_DueDateParam = MainForm.m_NoStartEndDate;
            }

            if (value == true)
            {
                ab_SetEndButton.ImageUp = m_ImgSetAlarmButtonON;
                EnablePicker(true);
            }
            else
            {
                ab_SetEndButton.ImageUp = m_ImgSetAlarmButtonOFF;
                EnablePicker(false);
            }
        }

        #region Button events

        /// <summary>
        /// Flips the start on/off state. The pickers are enabled or disabled only while the
        /// selector shows the start date, so toggling a date that is not being edited leaves them
        /// alone.
        /// </summary>
        private void ab_SetStart_Click(object sender, System.EventArgs e)
        {
            if (m_TempSetStartON == true)
            {
                m_TempSetStartON = false;
                ab_SetStartButton.ImageUp = m_ImgSetAlarmButtonOFF; // set image to button UP
                // When off, the start string is replaced by m_NoStartEndDate; the temp date is
                // kept and returns when toggled back on.
                MainForm.m_DateParam = MainForm.m_NoStartEndDate;

                if (k_StartEndList.ListIndex == (int)SetDatePanel.StartEndDate.Start)
                {
                    EnablePicker(false);
                }
            }
            else
            {
                m_TempSetStartON = true;
                ab_SetStartButton.ImageUp = m_ImgSetAlarmButtonON; // set image to button UP

                int iPos = MyTool.TrovaGiorno(m_TempStartDay, m_TempStartMonth, m_TempStartYear);

                // Format = date
                // Set strings to show again
                MainForm.m_DateParam = MainForm.m_DaysValue[iPos]
                    + " " + m_TempStartDay + " " + MainForm.m_MonthsValue[m_TempStartMonth - 1]
                    + " " + Convert.ToString(m_TempStartYear);

                if (k_StartEndList.ListIndex == (int)SetDatePanel.StartEndDate.Start)
                {
                    EnablePicker(true);
                }
            }

            this.Invalidate(); // refresh graphics
        }

        /// <summary>
        /// Same as ab_SetStart_Click, for the end date and m_DueDateParam.
        /// </summary>
        private void ab_SetEnd_Click(object sender, System.EventArgs e)
        {
            if (m_TempSetEndON == true)
            {
                m_TempSetEndON = false;
                ab_SetEndButton.ImageUp = m_ImgSetAlarmButtonOFF; // set image to button UP

                MainForm.m_DueDateParam = MainForm.m_NoStartEndDate;
                if (k_StartEndList.ListIndex == (int)SetDatePanel.StartEndDate.End)
                {
                    EnablePicker(false);
                }
            }
            else
            {
                m_TempSetEndON = true;
                ab_SetEndButton.ImageUp = m_ImgSetAlarmButtonON; // set image to button UP

                int iPos = MyTool.TrovaGiorno(m_TempEndDay, m_TempEndMonth, m_TempEndYear);

                // Format = date
                // Set strings to show again
                MainForm.m_DueDateParam = MainForm.m_DaysValue[iPos]
                    + " " + m_TempEndDay + " " + MainForm.m_MonthsValue[m_TempEndMonth - 1]
                    + " " + Convert.ToString(m_TempEndYear);

                if (k_StartEndList.ListIndex == (int)SetDatePanel.StartEndDate.End)
                {
                    EnablePicker(true);
                }
            }

            this.Invalidate(); // refresh graphics
        }


        /// <summary>
        /// Enables or disables the day, month and year lists together. The selector list is never
        /// touched, so the user can still switch between dates.
        /// </summary>
        private void EnablePicker(bool value)
        {
            k_DaysList.Enabled = value;
            k_MonthList.Enabled = value;
            k_YearList.Enabled = value;

            // V1.0.2
            k_DaysList.Invalidate(); // refresh graphics
            // Each list is repainted so its enabled look updates at once.
            k_MonthList.Invalidate(); // refresh graphics
            k_YearList.Invalidate(); // refresh graphics
        }

        /// <summary>
        /// Commits the edit: it writes the temps to MainForm and the display strings to
        /// MainPanel.itemSetDateTime, then returns to the main panel.
        /// </summary>
        private void ab_SaveButton_Click(object sender, System.EventArgs e)
        {
            // Marks the application data as changed since the last save.
            MainForm.b_AppIsSaved = false;

            // The display strings are made again from the kept dates, so an error text shown for
            // an impossible date gives way to the last valid date, which is what is saved.
            SetStartState(m_TempSetStartON);
            SetEndState(m_TempSetEndON);
            // Param1 and Param2 take the strings just rebuilt above, so an off date is passed as
            // m_NoStartEndDate.
            MainPanel.itemSetDateTime.Param1 = MainForm.m_DateParam;

            MainPanel.itemSetDateTime.Param2 = MainForm.m_DueDateParam;

            MainForm.m_StartDay = m_TempStartDay; //V1.0.2
            MainForm.m_StartMonth = m_TempStartMonth; //V1.0.2
            MainForm.m_StartYear = m_TempStartYear; //V1.0.2
            MainForm.m_EndDay = m_TempEndDay; //V1.0.2
            MainForm.m_EndMonth = m_TempEndMonth; //V1.0.2
            MainForm.m_EndYear = m_TempEndYear; //V1.0.2
            MainForm.m_SetStartON = m_TempSetStartON; //V1.0.2
            MainForm.m_SetEndON = m_TempSetEndON; //V1.0.2

            // While no alarm date has been saved, the alarm date follows the end date.
            if (MainForm.b_AlarmDateIsSaved == false)
            {
                MainForm.m_AlarmDay = m_TempEndDay;
                MainForm.m_AlarmMonth = m_TempEndMonth;
                MainForm.m_AlarmYear = m_TempEndYear;
            }

            MainForm.ShowPanel(PanelName.Main);


        }

        /// <summary>
        /// Returns without copying anything to MainForm. The edited temps stay until UpdateOption
        /// reloads them.
        /// </summary>
        private void ab_CancelButton_Click(object sender, System.EventArgs e)
        {

            MainForm.ShowPanel(PanelName.Main);

        }

        /// <summary>
        /// Returns false only when the day g is past the month's length. Months 1, 3, 5, 7, 8, 10
        /// and 12 always pass, as does any month outside 1–12.
        /// </summary>
        private bool CheckDate(int g, int m, int a)
        {
            bool ret = true;

            switch (m)
            {
                // February allows 29 days when MyTool.Bisestile returns true for year a, otherwise
                // 28. For example, g = 29 with Bisestile false gives false.
                case 2:
                    if (MyTool.Bisestile(a))
                    {
                        if (g > 29)
                        {
                            ret = false;
                        }
                    }
                    else
                    {
                        if (g > 28)
                        {
                            ret = false;
                        }
                    }
                    break;
                case 1:
                    break;
                case 3:
                    break;
                case 4:
                    // Months 4, 6, 9 and 11 reject day 31. For example, g = 31 and m = 4 gives
                    // false.
                    if (g > 30)
                    {
                        ret = false;
                    }
                    break;
                case 5:
                    break;
                case 6:
                    if (g > 30)
                    {
                        ret = false;
                    }
                    break;
                case 7:
                    break;
                case 8:
                    break;
                case 9:
                    if (g > 30)
                    {
                        ret = false;
                    }
                    break;
                case 10:
                    break;
                case 11:
                    if (g > 30)
                    {
                        ret = false;
                    }
                    break;
                case 12:
                    break;
            }

            return ret;
        }



        #endregion Button events

    }
}
