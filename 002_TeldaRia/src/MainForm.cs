/*
 * Starts the application and switches between its panels. The constructor picks layout values from
 * the screen height, runs the trial check, loads the setup, strings, colors and categories through
 * MyTool, creates the first panels and resets the task fields with SetDefaultParameters. When the
 * form loads, it shows the task list and registers a message launcher for the companion
 * executable. Panels are raised with ShowPanel, which records the current panel number and, for
 * most panels, refreshes the panel before bringing it to the front.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using Microsoft.WindowsMobile.PocketOutlook.MessageInterception;
using Microsoft.Win32;

namespace TeldaRia
{
	public partial class MainForm : Form
    {
    	/// <summary>
    	/// Shown on both trial-expiry paths in CheckLicenseCode.
    	/// </summary>
    	const string ExpiredPeriod = "Expired period for trial version. Please visit our website www.vendor.example and buy a complete license. To enter license code, please run SetTaskConfig tool in the TeldaRia folder.";

        /// <summary>
        /// Holds the value MyTool.Distanza returns for today's date; on the first run it is stored
        /// in the registry as the reference point for later runs.
        /// </summary>
        private long NumberOfDays;
    	
        /// <summary>
        /// The order of steps matters: SetDefaultParameters reads the loaded strings, skin colors,
        /// day and month names and CategoriesList[0], and it writes to MainPanel members, so it has
        /// to run after the loaders and after formMain is created.
        /// </summary>
        public MainForm()
        {
			InitializeComponent();

            m_ScreenHeight = Screen.PrimaryScreen.Bounds.Height;
           
            // Only heights 320, 400, 640 and 800 are handled; any other height shows a message and
            // ends the application.
            if (m_ScreenHeight == 320)
            {
                c_SCALE_TOVGA=1;
                m_ButtonPosY = 283;
                m_KineticRadioHeight = 200; 
            }
            else if (m_ScreenHeight == 400)
            {
                c_SCALE_TOVGA = 1;
                m_ButtonPosY = 363;	//283+80
                m_KineticRadioHeight = 260; //200+60
            }
            else if (m_ScreenHeight == 640)
            {
                // 640 and 800 are exactly double 320 and 400, so these cases reuse the button and
                // list values of the smaller screens and only change the scale factor to 2.
                c_SCALE_TOVGA = 2;
                m_ButtonPosY = 283;	
                m_KineticRadioHeight = 200; //bouncing
            }
            else if (m_ScreenHeight == 800)
            {
                c_SCALE_TOVGA = 2;
                m_ButtonPosY = 363;	
                m_KineticRadioHeight = 260;
            }
            else
            {
            	MessageBox.Show("The screen resolution of your device is not supported. Please contact us at www.vendor.example", m_AppName);
            	Application.Exit();
            	// Returning here skips the trial check, all loading and the creation of every
            	// panel.
            	return;
            }
                

            CheckLicenseCode();  
            MyTool.LoadSetupFile();
            
            MyTool.LoadResStrings();
            MyTool.LoadSkinColors();
            
            MyTool.LoadNewCategories();
            
            //Put the CategoriesList in CategoriesFilter 
            for (int i = 0; i < CategoriesList.Count; i++)
            {
            	CategoriesFilter.Add(CategoriesList[i]);
            }
            
            // The panel fields are static, so only the first MainForm in the process creates and
            // hosts these panels.
            if (formMain == null)
            {
                formMain = new MainPanel();
                Controls.Add(formMain);      
            }
            
            if (formTaskList == null)
            {
                formTaskList = new TaskListPanel();
                Controls.Add(formTaskList);      
            }
            
            SetDefaultParameters();

            //Set date Screen
            formSetDate = new SetDatePanel();
            Controls.Add(formSetDate);
        }

        /// <summary>
        /// Resets all task-edit state to a new, empty task dated today, both in the static fields
        /// and in the MainPanel items that display them.
        /// </summary>
        public static void SetDefaultParameters()
        {
        	int WeekDayNumber;
        	
            // Set start date equal today date
            //Date to show  
            m_StartDay = (DateTime.Now).Day;
            m_StartMonth = (DateTime.Now).Month;
            m_StartYear = (DateTime.Now).Year;
            
            // Set end date equal today date
            m_EndDay =(DateTime.Now).Day;
            m_EndMonth = (DateTime.Now).Month;
            m_EndYear = (DateTime.Now).Year;
								
			// Set reminder alarm date and time equal today date
            m_AlarmDay =(DateTime.Now).Day;
            m_AlarmMonth = (DateTime.Now).Month;
            m_AlarmYear = (DateTime.Now).Year;
            
            // Set reminder alarm time equal today time
            m_AlarmHour = (DateTime.Now).Hour;
            m_AlarmMinute = (DateTime.Now).Minute;

            // Flag that indicates if the buttons "Save" and "Cancel" in the alarmform was pressed at least once
            //used in case the user sends an sms or cancels the task before has saved the alarm date and time
            b_AlarmDateIsSaved = false;
			
			// Flags used to indicate if the user pressed SAVE 
			//on the SetDateForm to save the new date or time of the task
			m_SetStartON = false;
			m_SetEndON = true;
            
          	//Alarm not Set
            m_AlarmSetON = false;
            
            //set default values
            //tb_Subject
            MainPanel.m_IsModify = false;
            MainPanel.TaskToModify = null;
            MainPanel.tb_Subject.Text = m_Subject;
            // The grayed color marks the subject text as placeholder text rather than user input.
            MainPanel.tb_Subject.ForeColor = MyTool.ArrayValueToColor(resMainInputTextGrayed);

            MainPanel.k_MainMenuList.Focus();

            //priority normal
            m_PriorityValue = 1;

            //status not completed
            m_StatusValue = 0;
            
            //sensitivity normal
            m_SensitivityValue = 0;

            //date
            m_DateParam = m_NoStartEndDate;
            MainPanel.itemSetDateTime.Param1 = m_DateParam;

            // With a start month of 3, the month name comes from m_MonthsValue[2]; the day name
            // comes from m_DaysValue at the index TrovaGiorno returns.
            WeekDayNumber = MyTool.TrovaGiorno(m_StartDay, m_StartMonth, m_StartYear);
            MainPanel.itemSetDateTime.Param2 = m_DaysValue[WeekDayNumber] + " " + m_StartDay + " " + m_MonthsValue[m_StartMonth - 1] + " " + Convert.ToString(m_StartYear);

            //repeat
            m_RepeatIndex = 0;
            m_RepeatParam = m_RepeatValue[0];
            MainPanel.itemSetRepeat.Param1 = m_RepeatParam;

            //categories
            m_CategoriesIndex = 0;
            // CategoriesList must hold at least one entry here, or indexing [0] throws
            // ArgumentOutOfRangeException.
            m_CategoriesParam = CategoriesList[0];
            MainPanel.itemSetCategories.Param1 = m_CategoriesParam;

            //Alarm
            MainPanel.itemSetAlarm.Param1 = m_AlarmTextNoAlarm;

            //note
            m_NoteParam = "";
            MainPanel.itemSetNote.Param1 = m_NoteParam;
        }

        /// <summary>
        /// Showing the task list also clears its selection, because ShowPanel calls
        /// DeselectAllItems for that panel.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            ShowPanel(PanelName.TaskList);

            //Installazione 
            Register_SMSApplication();
        }
        
        /// <summary>
        /// CreateSubKey opens the key or creates it if absent, and the current assembly version is
        /// written to it on every start.
        /// </summary>
        private void CheckLicenseCode()
        {
            AppVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            String strRegSoftwareKeyVeltetra = "Software\\" + m_RegistryCompanyInfo + "\\" + m_RegistryAppName;
            RegistryKey rk = Registry.LocalMachine.CreateSubKey(strRegSoftwareKeyVeltetra);
            rk.SetValue("Version", AppVersion);
            
            // The trial check runs only when MyTool.CheckKey returns false.
            if (!MyTool.CheckKey())
            {
            	DateTime System_DateTime = DateTime.Now;
            	if (System_DateTime.Month  > 3) 
            	{
            		MessageBox.Show(ExpiredPeriod, m_AppName);
            		rk.Close();
            		Application.Exit();
            	}

            	string FirstStartDate;
            	Int64 DaysAfterFirtsStart;
            		
            	// The default "none" marks a first run, when nothing has been stored under this
            	// value name yet.
            	FirstStartDate = (string)rk.GetValue("10100", "none");

                NumberOfDays = MyTool.Distanza(DateTime.Now.Day, DateTime.Now.Month, DateTime.Now.Year);
                    
                if(FirstStartDate == "none") 
                    rk.SetValue("10100", NumberOfDays.ToString());
                else
                {
                	// If 1000 was stored on the first run and today gives 1016, the difference is
                	// 16, which is above 15, so the expiry message is shown; a negative
                	// difference, where today's value is below the stored one, is treated the same
                	// way.
                	DaysAfterFirtsStart = Convert.ToInt64(NumberOfDays) - Convert.ToInt64(FirstStartDate);
                    if (DaysAfterFirtsStart > 15 | DaysAfterFirtsStart < 0) 
                    {
				        MessageBox.Show(ExpiredPeriod, m_AppName);
				        rk.Close();
				        Application.Exit();
                    }
                }
            }
            rk.Close();
        }

        /// <summary>
        /// Registers the companion executable so the system starts it when a matching text message
        /// arrives, even if this application is not running.
        /// </summary>
        private void Register_SMSApplication()
        {
            //Register veltetra outlook service
            string strCurrentDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string AppPath = strCurrentDir + "\\" + SMSClientAppName + ".exe";

            bool bIsEnabled;
            // The check keeps an existing registration from being created again on each start.
            bIsEnabled = MessageInterceptor.IsApplicationLauncherEnabled(SMSClientAppName);
            if (!bIsEnabled)
            {
                // NotifyAndDelete removes a matching message from the inbox after notifying; true
                // asks for notifications on the forms thread.
                MessageInterceptor miLaunchEmbeddedAppOnMobileOriginatedMessage = new MessageInterceptor(InterceptionAction.NotifyAndDelete, true);

                //if you need to band only gek sms messages you can use this message condition.
                miLaunchEmbeddedAppOnMobileOriginatedMessage.MessageCondition = new Microsoft.WindowsMobile.PocketOutlook.MessageInterception.
                MessageCondition(Microsoft.WindowsMobile.PocketOutlook.MessageInterception.MessageProperty.Body,
                Microsoft.WindowsMobile.PocketOutlook.MessageInterception.
                MessagePropertyComparisonType.StartsWith, "T:", false);

                // The condition matches messages whose body starts with "T:", compared without
                // case sensitivity; the launcher is registered under SMSClientAppName with the
                // executable path built above.
                miLaunchEmbeddedAppOnMobileOriginatedMessage.EnableApplicationLauncher(SMSClientAppName, AppPath);
                // The launcher registration is kept by the system, so the interceptor object
                // itself can be disposed right away.
                miLaunchEmbeddedAppOnMobileOriginatedMessage.Dispose();
            }
        }

        /// <summary>
        /// Records the chosen panel in m_PanelNumber and raises that panel over the others; a
        /// PanelName with no case here changes nothing.
        /// </summary>
        public static void ShowPanel(PanelName name)
        {
            switch(name)
            {
                case PanelName.Main:
                    m_PanelNumber = (int)PanelName.Main;
                    formMain.BringToFront();
                    break;

                case PanelName.TaskList:
                    m_PanelNumber = (int)PanelName.TaskList;
                    formTaskList.DeselectAllItems();
                    formTaskList.BringToFront();
                    break;

                case PanelName.SetDate:
                    m_PanelNumber = (int)PanelName.SetDate;
                    // UpdateOption is called before BringToFront so the panel shows the current
                    // static values when it appears.
                    formSetDate.UpdateOption();
                    formSetDate.BringToFront();
                    break;

                case PanelName.SetOptionsTask:
                    m_PanelNumber = (int)PanelName.SetOptionsTask;
                    formOptions.UpdateOption();
                    formOptions.BringToFront();
                    break;

                case PanelName.Repeat:
                    m_PanelNumber = (int)PanelName.Repeat;
                    formRepeat.UpdateOption();
                    formRepeat.BringToFront();
                    break;

                case PanelName.Categories:
                    m_PanelNumber = (int)PanelName.Categories;
                    formCategories.UpdateOption();
                    formCategories.BringToFront();
                    break;

                case PanelName.Alarm:
                    m_PanelNumber = (int)PanelName.Alarm;
                    formAlarm.UpdateOption();
                    formAlarm.BringToFront();
                    break;

                case PanelName.Note:
                    m_PanelNumber = (int)PanelName.Note;
                    // The note editor always reloads the stored note, so text left unsaved from an
                    // earlier visit is replaced.
                    formNote.tb_Note.Text = m_NoteParam;
                    formNote.BringToFront();
                    break;

				// The options menu, contacts, send dialog and number panels are raised without a
				// refresh call.
				case PanelName.Options:
					m_PanelNumber = (int)PanelName.Options;
					formOptionsMenu.BringToFront();
                    break;

                case PanelName.Contacts:
                    m_PanelNumber = (int)PanelName.Contacts;
                    formContacts.BringToFront();
                    break;

                case PanelName.DialogSend:
                    m_PanelNumber = (int)PanelName.DialogSend;
                    formDialogSend.BringToFront();
                    break;

                case PanelName.NumberSIP:
                    m_PanelNumber = (int)PanelName.NumberSIP;
                    formNumber.BringToFront();
                    break;

                case PanelName.SortMenu:
                    m_PanelNumber = (int)PanelName.SortMenu;
                    formSortMenu.UpdateOption();
                    formSortMenu.BringToFront();
                    break;

                case PanelName.FilterMenu:
                    m_PanelNumber = (int)PanelName.FilterMenu;
                    formFilterMenu.UpdateOption();
                    formFilterMenu.BringToFront();
                    break;

            }
        }
	}
}
