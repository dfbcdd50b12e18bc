/*
 * Lets the user pick an alarm date and time on five scrolling wheels (day, month, year, hour,
 * minutes in steps of five), switch the alarm on or off, and then save or cancel. The constructor
 * sizes the panel, builds the wheels and buttons, and calls UpdateOption to load the stored alarm
 * from MainForm's static fields. Every wheel pick runs SetDateField, which checks the date with
 * CheckDate, copies the pick into the m_Temp fields and writes display strings into
 * MainForm.m_DateParam and m_AlarmTimeParam for OnPaint to draw. Save copies the m_Temp fields
 * back into MainForm; cancel only switches back to the main panel.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsCE.Forms;
using System.Runtime.InteropServices;
using Microsoft.WindowsMobile.Status;
using System.IO;
using System.Reflection;

namespace TeldaRia
{
    public class AlarmPanel : Panel
    {
        // modify these values to adjust picker appearance
        private int c_POS_TEXT_X = 18;
        /// <summary>
        /// InitializeComponent overwrites all of these starting values except c_POS_TEXT_X in both
        /// of its branches, so editing the other initializers here changes nothing on screen.
        /// </summary>
        private int c_POS_TEXT_Y = 63;
	    private int c_POS_TEXT_OFFSET_Y = 18;
        private int c_POS_TEXT_X_RIGHT = 225;
        private int c_POS_TEXT_SETALARM_Y = 117;
        private int c_POS_TEXT_SETALARM_IMAGE_Y = 110;
	    private int c_POS_ROLL_Y = 185;
        private int c_DIM_ROLL_Y = 135;
        private int c_ITEM_HEIGHT = 27;

        /// <summary>
        /// Set only in InitializeComponent, to 12 and 3 on screens wider than 240 pixels and to 6
        /// and 1 otherwise, and handed to every wheel.
        /// </summary>
        private int c_MAX_VELOCITY;
        private int c_STEP_VELOCITY;

        /// <summary>
        /// Static, so every AlarmPanel shares one set of wheels, and each new panel replaces them.
        /// </summary>
        static private KListControl    k_DaysList;
        static private KListControl    k_MonthList;
        static private KListControl    k_YearList;
        static private KListControl    k_HourList;
        static private KListControl    k_MinList;

	/// <summary>
	/// Hold the current pick until Save copies them into MainForm; Cancel leaves MainForm's values
	/// untouched.
	/// </summary>
	private int m_TempDay;
	private int m_TempMonth;
	private int m_TempHour = 0;
	private int m_TempMin = 0;
	private int m_TempYear;
	/// <summary>
	/// UpdateOption sets this to the opposite of the stored state and then toggles it back through
	/// ab_SetAlarm_Click.
	/// </summary>
	private bool m_TempAlarmSetON = true;

        private Bitmap m_backgroundImg = null;

        /// <summary>
        /// Created once in CreateBackBuffer at the panel's size; OnPaint draws everything into it
        /// and then copies it to the screen in one call.
        /// </summary>
        private Bitmap m_backBufferBitmap = null;
        private Graphics m_backBuffer = null;

        private Bitmap m_ImgPicker01 = null;
        private Bitmap m_ImgPicker02 = null;
        private Bitmap m_ImgPicker03 = null;
        private Bitmap m_ImgPicker04 = null;
        private Bitmap m_ImgPicker05 = null;

        IImage m_ImgSetAlarmButtonON;
        IImage m_ImgSetAlarmButtonOFF;
        IImage m_ImgSaveButtonUp;
        IImage m_ImgSaveButtonDown;
        IImage m_ImgCancelButtonUp;
        IImage m_ImgCancelButtonDown;

        MyTransparentButton ab_SaveButton;
        MyTransparentButton ab_CancelButton;
        MyTransparentButton ab_SetAlarmButton;

        /// <summary>
        /// OnPaint renders these buttons, and both mouse handlers hit-test against them.
        /// </summary>
        private List<MyTransparentButton> ButtonContainer = new List<MyTransparentButton>();


        public AlarmPanel()
        {
            // Size must be set before CreateBackBuffer, which sizes the back-buffer bitmap from
            // it.
            Size = new Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
            Location = new Point(0, 0);
            Name = "AlarmDateForm";

            //add controls
            InitializeComponent();

            // creo buffer di lavoro temporaneo
            CreateBackBuffer();

	    //load images from path skin
	    IImagingFactory imgFactory = (IImagingFactory)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("327ABDA8-072B-11D3-9D7B-0000F81EF32E")));
	    // Location gives the assembly path. Skin images are then read from Skins under that
	    // folder.
	    string PathImageToSrc = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Skins\\" + MainForm.m_PathSkin;

	    try
	    {
                imgFactory.CreateImageFromFile(PathImageToSrc + "\\allday.on.png", out m_ImgSetAlarmButtonON);
                imgFactory.CreateImageFromFile(PathImageToSrc + "\\allday.off.png", out m_ImgSetAlarmButtonOFF);
                imgFactory.CreateImageFromFile(PathImageToSrc + "\\save.button.png", out m_ImgSaveButtonUp);
                imgFactory.CreateImageFromFile(PathImageToSrc + "\\save.button.over.png", out m_ImgSaveButtonDown);
                imgFactory.CreateImageFromFile(PathImageToSrc + "\\cancel.button.png", out m_ImgCancelButtonUp);
                imgFactory.CreateImageFromFile(PathImageToSrc + "\\cancel.button.over.png", out m_ImgCancelButtonDown);
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show(MainForm.m_MsgErrLoadImg, MainForm.m_AppName);
                Application.Exit();
            }

            // add buttons for this panel

            //create AlarmSet button
            ab_SetAlarmButton = new MyTransparentButton();
            ab_SetAlarmButton.Size(168, c_POS_TEXT_SETALARM_IMAGE_Y, 57, 28);
            ab_SetAlarmButton.ImageUp = m_ImgSetAlarmButtonON;
	        ab_SetAlarmButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_SetAlarmButton.SetType = MyTransparentButton.ButtonType.Save;
            ab_SetAlarmButton.ButtonReleased += new EventHandler(ab_SetAlarm_Click);
            //add to container
            ButtonContainer.Add(ab_SetAlarmButton);

            //create save button
            ab_SaveButton = new MyTransparentButton();
            ab_SaveButton.Size(10, MainForm.m_ButtonPosY, 36, 36);
            ab_SaveButton.ImageUp = m_ImgSaveButtonUp;
            ab_SaveButton.ImageDown = m_ImgSaveButtonDown;
	        ab_SaveButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_SaveButton.SetType = MyTransparentButton.ButtonType.Save;
            ab_SaveButton.ButtonReleased += new EventHandler(ab_SaveButton_Click);
            //add to container
            ButtonContainer.Add(ab_SaveButton);

            //create cancel button
            ab_CancelButton = new MyTransparentButton();
            ab_CancelButton.Size(193, MainForm.m_ButtonPosY, 36, 36);
            ab_CancelButton.ImageUp = m_ImgCancelButtonUp;
            ab_CancelButton.ImageDown = m_ImgCancelButtonDown;
	        ab_CancelButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_CancelButton.SetType = MyTransparentButton.ButtonType.Cancel;
            ab_CancelButton.ButtonReleased += new EventHandler(ab_CancelButton_Click);
            //add to container
            ButtonContainer.Add(ab_CancelButton);


            // Needs both the wheels from InitializeComponent and ab_SetAlarmButton to exist,
            // because it sets the wheel indexes and calls ab_SetAlarm_Click.
            UpdateOption();
        }

        /// <summary>
        /// Chooses layout values from the skin name, doubling them on screens wider than 240
        /// pixels. It then builds five wheels and pads each one with two blank items at both ends.
        /// The year wheel runs from 2009 to the current year plus six, and the minute wheel lists
        /// 00 to 55 in steps of five.
        /// </summary>
        private void InitializeComponent()
        { 
            if(MainForm.m_PathSkin.EndsWith("WQVGA") || MainForm.m_PathSkin.EndsWith("WVGA"))
            {
	            c_POS_TEXT_Y = 63;
	            c_POS_TEXT_OFFSET_Y = 18;
                c_POS_TEXT_X_RIGHT = 225;
		        c_POS_TEXT_SETALARM_Y = 117;
		        c_POS_TEXT_SETALARM_IMAGE_Y = 110;
                c_POS_ROLL_Y = 185;
                c_DIM_ROLL_Y = 135;
                c_ITEM_HEIGHT = 27;
            }
            else
            {
	            c_POS_TEXT_Y = 55;
	            c_POS_TEXT_OFFSET_Y = 15;
                c_POS_TEXT_X_RIGHT = 225;
		        c_POS_TEXT_SETALARM_Y = 97;
		        c_POS_TEXT_SETALARM_IMAGE_Y = 91;
                c_POS_ROLL_Y = 140;
                c_DIM_ROLL_Y = 120;
                c_ITEM_HEIGHT = 24;
            }

            if (Screen.PrimaryScreen.Bounds.Width > 240)
            {
                //don't edit this values
                c_MAX_VELOCITY = 12;
                c_STEP_VELOCITY = 3;
                c_POS_TEXT_X *= 2;
                c_POS_TEXT_Y *= 2;
	            c_POS_TEXT_OFFSET_Y *= 2;
                c_POS_TEXT_X_RIGHT *= 2;
		        c_POS_TEXT_SETALARM_Y *= 2;
                c_POS_ROLL_Y *= 2;
                c_DIM_ROLL_Y *= 2;
                c_ITEM_HEIGHT *= 2;
            }
            else
            {
                //don't edit this values
                c_MAX_VELOCITY = 6;
                c_STEP_VELOCITY = 1;
            }

            Font fontButtons = new Font("Tahoma", 12, System.Drawing.FontStyle.Bold);

            m_TempYear = DateTime.Now.Year;

            //load resources file
            m_ImgPicker01 = MyTool.LoadBitmap(MainForm.m_PathSkin,  "alarm.picker_01.png");
            m_ImgPicker02 = MyTool.LoadBitmap(MainForm.m_PathSkin,  "alarm.picker_02.png");
            m_ImgPicker03 = MyTool.LoadBitmap(MainForm.m_PathSkin,  "alarm.picker_03.png");
            m_ImgPicker04 = MyTool.LoadBitmap(MainForm.m_PathSkin,  "alarm.picker_04.png");
            m_ImgPicker05 = MyTool.LoadBitmap(MainForm.m_PathSkin,  "alarm.picker_05.png");

            SuspendLayout();

         
            // 
            // k_DaysList
            // 
            k_DaysList = new KListControl();
            k_DaysList.Location = new Point(12 * MainForm.c_SCALE_TOVGA, c_POS_ROLL_Y);
            k_DaysList.Width = 40 * MainForm.c_SCALE_TOVGA;
            k_DaysList.Height = c_DIM_ROLL_Y;
            k_DaysList.ItemWidth = 40 * MainForm.c_SCALE_TOVGA;
            k_DaysList.ItemHeight = c_ITEM_HEIGHT;
            k_DaysList.MaxVelocity = c_MAX_VELOCITY;
            k_DaysList.StepVelocity = c_STEP_VELOCITY;
            k_DaysList.SetBgImage = m_ImgPicker01;
            k_DaysList.Font = fontButtons;
            k_DaysList.ForeColor = MyTool.ArrayValueToColor(MainForm.resDateTextPicker);
            k_DaysList.OnPick += new PickerEventHandler(SetDateField);
            this.Controls.Add(k_DaysList);



            k_DaysList.BeginUpdate();
            k_DaysList.AddItem(" ");
            k_DaysList.AddItem(" ");

            for (int i = 1; i < 32; i++)
            {
                k_DaysList.AddItem(Convert.ToString(i));
            }

            k_DaysList.AddItem(" ");
            k_DaysList.AddItem(" ");


            k_DaysList.EndUpdate();

            // 
            // k_MonthList
            // 
            k_MonthList = new KListControl();
            k_MonthList.Location = new Point(52 * MainForm.c_SCALE_TOVGA, c_POS_ROLL_Y);
            k_MonthList.Width = 50 * MainForm.c_SCALE_TOVGA;
            k_MonthList.Height = c_DIM_ROLL_Y;
            k_MonthList.ItemWidth = 50 * MainForm.c_SCALE_TOVGA;
            k_MonthList.ItemHeight = c_ITEM_HEIGHT;
            k_MonthList.MaxVelocity = c_MAX_VELOCITY;
            k_MonthList.StepVelocity = c_STEP_VELOCITY;
            k_MonthList.SetBgImage = m_ImgPicker02;
            k_MonthList.Font = fontButtons;
            k_MonthList.ForeColor = MyTool.ArrayValueToColor(MainForm.resDateTextPicker);
            k_MonthList.OnPick+=new PickerEventHandler(SetDateField);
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

            // 
            // k_YearList
            // 
            k_YearList = new KListControl();
            k_YearList.Location = new Point(102 * MainForm.c_SCALE_TOVGA, c_POS_ROLL_Y);
            k_YearList.Width = 48 * MainForm.c_SCALE_TOVGA;
            k_YearList.Height = c_DIM_ROLL_Y;
            k_YearList.ItemWidth = 48 * MainForm.c_SCALE_TOVGA;
            k_YearList.ItemHeight = c_ITEM_HEIGHT;
            k_YearList.MaxVelocity = c_MAX_VELOCITY;
            k_YearList.StepVelocity = c_STEP_VELOCITY;
            k_YearList.SetBgImage = m_ImgPicker03;
            k_YearList.ForeColor = MyTool.ArrayValueToColor(MainForm.resDateTextPicker);
            k_YearList.Font = new Font("Tahoma", 10, System.Drawing.FontStyle.Regular);
            k_YearList.OnPick += new PickerEventHandler(SetDateField);
            this.Controls.Add(k_YearList);

            k_YearList.BeginUpdate();
            k_YearList.AddItem(" ");
            k_YearList.AddItem(" ");
            for (int i = 2009; i <= DateTime.Today.Year + 6; i++)
            {
                k_YearList.AddItem(Convert.ToString(i));
            }
            k_YearList.AddItem(" ");
            k_YearList.AddItem(" ");
            k_YearList.EndUpdate();

            //
            //k_HourList
            //
            k_HourList = new KListControl();
            k_HourList.Location = new Point(150 * MainForm.c_SCALE_TOVGA, c_POS_ROLL_Y);
            k_HourList.Width = 40 * MainForm.c_SCALE_TOVGA;
            k_HourList.Height = c_DIM_ROLL_Y;
            k_HourList.ItemWidth = 40 * MainForm.c_SCALE_TOVGA;
            k_HourList.ItemHeight = c_ITEM_HEIGHT;
            k_HourList.MaxVelocity = c_MAX_VELOCITY;
            k_HourList.StepVelocity = c_STEP_VELOCITY;
            k_HourList.SetBgImage = m_ImgPicker04;
            k_HourList.ForeColor = MyTool.ArrayValueToColor(MainForm.resDateTextPicker);
            k_HourList.Font = fontButtons;
            k_HourList.OnPick += new PickerEventHandler(SetDateField);
            this.Controls.Add(k_HourList);

            k_HourList.BeginUpdate();
            k_HourList.AddItem(" ");
            k_HourList.AddItem(" ");
            for (int i = 0; i < 24; i++)
            {
                if (i < 10)
                {
                    k_HourList.AddItem("0" + Convert.ToString(i));
                }
                else
                {
                    k_HourList.AddItem(Convert.ToString(i));
                }
            }
            k_HourList.AddItem(" ");
            k_HourList.AddItem(" ");
            k_HourList.EndUpdate();

            //
            //k_MinList
            //
            k_MinList = new KListControl();
            k_MinList.Location = new Point(190 * MainForm.c_SCALE_TOVGA, c_POS_ROLL_Y);
            k_MinList.Width = 40 * MainForm.c_SCALE_TOVGA;
            k_MinList.Height = c_DIM_ROLL_Y;
            k_MinList.ItemWidth = 40 * MainForm.c_SCALE_TOVGA;
            k_MinList.ItemHeight = c_ITEM_HEIGHT;
            k_MinList.MaxVelocity = c_MAX_VELOCITY;
            k_MinList.StepVelocity = c_STEP_VELOCITY;
            k_MinList.SetBgImage = m_ImgPicker05;
            k_MinList.ForeColor = MyTool.ArrayValueToColor(MainForm.resDateTextPicker);
            k_MinList.Font = fontButtons;
            k_MinList.OnPick += new PickerEventHandler(SetDateField);
            this.Controls.Add(k_MinList);

            k_MinList.BeginUpdate();
            k_MinList.AddItem(" ");
            k_MinList.AddItem(" ");
            for (int i = 0; i <= 55; i+=5)
            {
                if (i < 10)
                {
                    k_MinList.AddItem("0" + Convert.ToString(i));
                }
                else
                {
                    k_MinList.AddItem(Convert.ToString(i));
                }
            }
            k_MinList.AddItem(" ");
            k_MinList.AddItem(" ");
            k_MinList.EndUpdate();

            ResumeLayout(false);
        }

        /// <summary>
        /// Reads Size, so it must run after the panel is sized; the bitmap is never resized
        /// afterwards.
        /// </summary>
        void CreateBackBuffer()
        {
            //load background image
            m_backgroundImg = MyTool.LoadBitmap(MainForm.m_PathSkin,"bg.datetime.jpg");

            //crete back buffer
            m_backBufferBitmap = new Bitmap(Size.Width, Size.Height);
            m_backBuffer = Graphics.FromImage(m_backBufferBitmap);
        }

        /// <summary>
        /// Left empty because OnPaint covers the panel with the back buffer, so a separate
        /// background erase would only add a redraw.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //Don't paint the background.
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // draw background
            if (m_backgroundImg != null)
            {
                // Stretches the skin background over the whole panel, whatever the image's own
                // size.
                m_backBuffer.DrawImage(m_backgroundImg,
                    new Rectangle(0, 0, Size.Width, Size.Height),
                    new Rectangle(0, 0, m_backgroundImg.Width, m_backgroundImg.Height),
                    GraphicsUnit.Pixel);
            }

            //screen title
            MyTool.ShowPanelTitle(m_backBuffer, MainForm.m_AlarmTitle, MainForm.c_SCALE_TOVGA);

            // draw input text parameters
            Font fontDesciption = new Font("Tahoma", 10, System.Drawing.FontStyle.Bold);
            // A new font and brush are created on every paint and disposed at the end of OnPaint.
            SolidBrush brushDescriptions = new SolidBrush(MyTool.ArrayValueToColor(MainForm.resDateTextDescriptions));


            m_backBuffer.DrawString(MainForm.m_StartDate, fontDesciption, brushDescriptions, c_POS_TEXT_X, c_POS_TEXT_Y);
            m_backBuffer.DrawString(MainForm.m_AlarmTime, fontDesciption, brushDescriptions, c_POS_TEXT_X, c_POS_TEXT_Y + c_POS_TEXT_OFFSET_Y);

	        //SetAlarm
            m_backBuffer.DrawString(MainForm.m_AlarmTextSetON, fontDesciption, brushDescriptions, c_POS_TEXT_X, c_POS_TEXT_SETALARM_Y);

            // draw updated params
            Font fontDetails = new Font("Tahoma", 10, System.Drawing.FontStyle.Regular);
            SolidBrush brushDetails = new SolidBrush(MyTool.ArrayValueToColor(MainForm.resDateTextDetails));

            //data e ora
            SizeF textSize = e.Graphics.MeasureString(MainForm.m_DateParam, fontDetails);
            // Right-aligns the text at c_POS_TEXT_X_RIGHT: for example, a measured width of 80 on
            // a 240-wide screen gives an x of 225 - 80 = 145. The width is measured with the
            // screen Graphics, but the text is drawn into the back buffer.
            m_backBuffer.DrawString(MainForm.m_DateParam, fontDetails, brushDetails, c_POS_TEXT_X_RIGHT - textSize.Width, c_POS_TEXT_Y);

            textSize = e.Graphics.MeasureString(MainForm.m_AlarmTimeParam, fontDetails);
            m_backBuffer.DrawString(MainForm.m_AlarmTimeParam, fontDetails, brushDetails, c_POS_TEXT_X_RIGHT - textSize.Width, c_POS_TEXT_Y + c_POS_TEXT_OFFSET_Y);

            // disegno bottoni
            foreach (MyTransparentButton btn in ButtonContainer)
            {
                // Buttons are rendered after the text, so they are drawn over it where the two
                // overlap.
                btn.Render(m_backBuffer);
            }

             //overlay back buffer image
             e.Graphics.DrawImage(m_backBufferBitmap, 0, 0);
             fontDesciption.Dispose();
             brushDescriptions.Dispose();
             fontDetails.Dispose();
             brushDetails.Dispose();
        }

        /// <summary>
        /// Hit-tests a one-pixel rectangle at the touch point. Each button under it is marked
        /// pressed and the panel is repainted, with a 40 ms vibration first when
        /// MainForm.m_bVibrationON is set.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            Rectangle mouseArea = new Rectangle(e.X, e.Y, 1, 1);

            //verifico se ho cliccato un bottone
            LED led;
            foreach (MyTransparentButton mbutton in ButtonContainer)
            {
                if (mbutton.Bounds.IntersectsWith(mouseArea))
                {
                    if (MainForm.m_bVibrationON)
                    {
                        led = new LED();
                        led.Vibrate(40); //pass in the duration in milliseconds
                    }

                    mbutton.Pressed = true;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// A button fires MouseReleased only if the pen lifts over it and it was pressed there. Any
        /// button not under the lift point is unpressed, so sliding off a button before lifting
        /// cancels the press.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            Rectangle mouseArea = new Rectangle(e.X, e.Y, 1, 1);

            foreach (MyTransparentButton btn in ButtonContainer)
            {
                if (btn.Bounds.IntersectsWith(mouseArea))
                {
                    //rilascio il bottone
                    if (btn.Pressed)
                    {
                        btn.MouseReleased();
                        btn.Pressed = false;
                        Invalidate();
                    }
                }
                else
                {
                    btn.Pressed = false;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The sender is ignored. Every wheel routes here, so the whole date and time is recomputed
        /// from all five wheels on any pick.
        /// </summary>
        public void SetDateField(object sender)
        {
	    bool bDateIsValid = true;

	    // The year wheel starts at 2009, so adding 2008 to the index turns index 1 into 2009.
	    // Day and month indexes are used directly as day 1-31 and month 1-12.
	    bDateIsValid = CheckDate(k_DaysList.ListIndex, k_MonthList.ListIndex, k_YearList.ListIndex + 2008);

            // On an invalid date, such as 31 in a 30-day month, the m_Temp fields keep their last
            // valid values, and the time line is blanked next to the error text.
            if (!bDateIsValid)
            {
                MainForm.m_DateParam = MainForm.m_MsgErrDate;
                MainForm.m_AlarmTimeParam = "";
            }
            else
            {
                m_TempDay = k_DaysList.ListIndex;
                m_TempMonth = k_MonthList.ListIndex;
                m_TempYear = (k_YearList.ListIndex + 2008);
                
                // The result is used as an index into MainForm.m_DaysValue, and the month is
                // reduced by one to index m_MonthsValue, because months run 1 to 12.
                int iCurrDay = MyTool.TrovaGiorno(m_TempDay, m_TempMonth,m_TempYear );
                MainForm.m_DateParam = MainForm.m_DaysValue[iCurrDay] + " " + m_TempDay + " " + MainForm.m_MonthsValue[(m_TempMonth - 1)] + " " + Convert.ToString(m_TempYear);

                //format current time
                m_TempHour = k_HourList.ListIndex - 1;
                // The minute wheel counts in steps of five, so a ListIndex of 3 gives (3 - 1) * 5
                // = 10 minutes.
                m_TempMin = (k_MinList.ListIndex-1)*5;

                string strMinute = "";
                // Only the minutes are zero-padded, so hour 7 and minute 5 show as "7:05".
                if (m_TempMin < 10)
                {
                    strMinute = "0";
                }

                strMinute += Convert.ToString(m_TempMin);
                MainForm.m_AlarmTimeParam=Convert.ToString(m_TempHour) + ":" + strMinute;
            }

            Invalidate();
        }

        /// <summary>
        /// Loads the stored alarm into the m_Temp fields, the wheel positions and the display
        /// strings, then restores the on/off switch.
        /// </summary>
        public void UpdateOption() 
        {
	    //Get Start Date
	    m_TempDay = MainForm.m_AlarmDay;
	    m_TempMonth = MainForm.m_AlarmMonth;
	    m_TempYear = MainForm.m_AlarmYear;

	    m_TempHour = MainForm.m_AlarmHour;
	    // Rounds the stored minute down to the wheel's step of five: 37 becomes 35, and SetIndex
	    // then gets 35 / 5 = 7.
	    m_TempMin = (MainForm.m_AlarmMinute / 5) * 5;

	    k_DaysList.SetIndex(m_TempDay - 1);
	    k_MonthList.SetIndex(m_TempMonth - 1);
	    // The year wheel's first real entry is 2009, so the stored year minus 2009 gives the wheel
	    // position.
	    k_YearList.SetIndex(m_TempYear - 2009);

	    k_HourList.SetIndex(m_TempHour);
            k_MinList.SetIndex(m_TempMin / 5);

	    //Initialize Date Param
            int iCurrDay = MyTool.TrovaGiorno(m_TempDay,m_TempMonth,m_TempYear);
            MainForm.m_DateParam = MainForm.m_DaysValue[iCurrDay] + " " + MainForm.m_AlarmDay + " " + MainForm.m_MonthsValue[(m_TempMonth - 1)] + " " + Convert.ToString(m_TempYear);

            //Initialize Time Alarm Param
            string strMinute = "";
            if(m_TempMin < 10)
            {
	            strMinute = "0";
            }

            strMinute += Convert.ToString(m_TempMin);
     	    MainForm.m_AlarmTimeParam = Convert.ToString(m_TempHour) + ":" + strMinute;

            // The switch opens as it was saved: the click flips it to the stored state and sets
            // its image and the wheels to match.
            m_TempAlarmSetON = !MainForm.m_AlarmSetON;
            ab_SetAlarm_Click(this, EventArgs.Empty);

            Invalidate();
        }

        /// <summary>
        /// Turning the switch off disables all five wheels, so no pick can change the date until it
        /// is turned on again. Each wheel is invalidated so it redraws in its new enabled state.
        /// </summary>
        private void ab_SetAlarm_Click(object sender, EventArgs e)
        {
            m_TempAlarmSetON = !m_TempAlarmSetON;

            if (m_TempAlarmSetON == false)
            {
                ab_SetAlarmButton.ImageUp = m_ImgSetAlarmButtonOFF;
                k_DaysList.Enabled = false;
                k_MonthList.Enabled = false;
                k_YearList.Enabled = false;
                k_HourList.Enabled = false;
                k_MinList.Enabled = false;
            }
            else
            {
                ab_SetAlarmButton.ImageUp = m_ImgSetAlarmButtonON;
                k_DaysList.Enabled = true;
                k_MonthList.Enabled = true;
                k_YearList.Enabled = true;
                k_HourList.Enabled = true;
                k_MinList.Enabled = true;
            }

            k_DaysList.Invalidate();
            k_MonthList.Invalidate();
            k_YearList.Invalidate();
            k_HourList.Invalidate();
            k_MinList.Invalidate();

            Invalidate();
        }

        /// <summary>
        /// Clears MainForm.b_AppIsSaved and sets b_AlarmDateIsSaved so other code can tell that
        /// alarm settings changed. The summary text goes into MainPanel.itemSetAlarm.Param1: for
        /// example, 3/4/2010 at 7:05 gives "3/4/2010, 7:05".
        /// </summary>
        private void ab_SaveButton_Click(object sender, EventArgs e)
        {
            MainForm.b_AppIsSaved = false;

	    if (m_TempAlarmSetON == true) 
	    {               
		    //update settings value
		    MainPanel.itemSetAlarm.Param1 = m_TempDay.ToString() + "/" + m_TempMonth.ToString() + "/" + m_TempYear.ToString() + ", " +  m_TempHour + ":" + m_TempMin.ToString("00");
	    }
	    else
	    {
		    //update settings value
		    MainPanel.itemSetAlarm.Param1 = MainForm.m_AlarmTextNoAlarm;
	    }

      	    // The picked date and time are stored even when the alarm is switched off; only the
      	    // summary text depends on the switch.
      	    MainForm.m_AlarmDay = m_TempDay;
            MainForm.m_AlarmMonth = m_TempMonth;
            MainForm.m_AlarmYear = m_TempYear;
            MainForm.m_AlarmHour = m_TempHour;
            MainForm.m_AlarmMinute = m_TempMin;

            MainForm.m_AlarmSetON = m_TempAlarmSetON;
	    //set esecution flag
	    MainForm.b_AlarmDateIsSaved = true;

            MainForm.ShowPanel(PanelName.Main);
        }

        /// <summary>
        /// Discards the m_Temp values, although MainForm.m_DateParam and m_AlarmTimeParam keep
        /// whatever SetDateField last wrote to them.
        /// </summary>
        private void ab_CancelButton_Click(object sender, EventArgs e)
        {
            MainForm.ShowPanel(PanelName.Main);
        }
	
        /// <summary>
        /// Takes day g, month m and year a. It rejects only a day past the end of the month; a
        /// month outside 1 to 12 matches no case and is reported valid.
        /// </summary>
        private bool CheckDate(int g, int m, int a)
        {
            bool v = true;

            // Se è un mese di 30 -> no giorno 31
            // Se è un mese di 31 -> no giorno 30
            // Se è un mese bisestile -> no giorno 30 e 31
            // Se non è un bisestile -> no giorno 29, 30, 31

            switch (m)
            {
                // When MyTool.Bisestile(a) is true, days up to 29 pass and day 30 fails; otherwise
                // day 29 fails.
                case 2:
                    if (MyTool.Bisestile(a))
                    {
                        if (g > 29)
                        {
                            v = false;
                        }
                    }
                    else
                    {
                        if (g > 28)
                        {
                            v = false;
                        }
                    }
                    break;
                case 4:
                case 6:
                case 9:
                case 11:
                    if (g > 30)
                    {
                        v = false;
                    }
                    break;
                // No check is needed here because the day wheel stops at 31.
                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                    break;
            }

            return v;

        }

    }
}
