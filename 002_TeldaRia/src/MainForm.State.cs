/*
 * Holds the application's shared state as static fields on MainForm, so every panel reads and
 * writes the same values without passing them around. The fields fall into groups: interface text
 * filled from the language file, the values of the task being edited, layout numbers chosen from
 * the screen height, one instance per panel, and skin colors stored as three-byte arrays. The
 * MainForm constructor fills most of these through the MyTool loaders and then calls
 * SetDefaultParameters, which resets the task-edit fields before any panel shows them. Because
 * everything is static, the values persist for the whole process and are shared by any MainForm
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook.MessageInterception;

namespace TeldaRia
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Title used as the caption of every message box the form shows.
        /// </summary>
        public static string m_AppName = "TeldaRia";
        /// <summary>
        /// Used both as the launcher identifier given to MessageInterceptor and as the file name of
        /// the executable expected in the same folder as this assembly.
        /// </summary>
        private static string SMSClientAppName = "TaltaRix";
        /// <summary>
        /// Together with m_RegistryAppName this forms the key path
        /// "Software\&lt;company&gt;\&lt;app&gt;" under HKEY_LOCAL_MACHINE, where the version and
        /// trial data are written.
        /// </summary>
        public static string m_RegistryCompanyInfo = "Veltetra Style Sagl";
        public static string m_RegistryAppName = "TeldaRia 1.0";

       //variables of LanguageStrings file
        //TextUI
        public static string m_Subject;
        public static string m_Location;
        public static string m_StartDate;
        public static string m_EndDate;
        public static string m_NoStartEndDate;
        public static string m_AlarmTime;
        public static string m_AlarmTimeParam;
        public static string m_AlarmTextSetON;
        public static string m_AlarmTextNoAlarm;
        public static string m_Options;
        public static string m_Repeat;
        public static string m_Categories;
        public static string m_Alarm;
        public static string m_Note;
        public static string m_OkButton;
        public static string m_SendOkButton;
        public static string m_CancelButton;
        public static string m_CloseButton;
        public static string m_NewCategory;

        /// <summary>
        /// Current display values of the task being edited, shown as Param1 on the matching
        /// MainPanel items; SetDefaultParameters resets the date, repeat, categories and note
        /// values for a new task.
        /// </summary>
        public static string m_DateParam;
        public static string m_DueDateParam;
        public static string m_RepeatParam;
        public static string m_CategoriesParam;
        public static string m_AlarmParam;
        public static string m_NoteParam;

        //FormTitles
        public static string m_TaskListTitle;
        public static string m_MainTitle;
        public static string m_DateTimeTitle;
        public static string m_RepeatTitle;
        public static string m_CategoriesTitle;
        public static string m_AlarmTitle;
        public static string m_NoteTitle;
        public static string m_ContactTitle;
        public static string m_OptionsTitle;
        //OPTIONS
        public static string m_Priority;
        public static string m_PriorityHigh;
        public static string m_PriorityNormal;
        public static string m_PriorityLow;

        public static string m_Status;
        public static string m_StatusNotCompleted;
        public static string m_StatusCompleted;

        public static string m_Sensitivity;
        public static string m_SensitivityNormal;
        public static string m_SensitivityPersonal;
        public static string m_SensitivityPrivate;
        public static string m_SensitivityConfidential;
        
        //SORT and FILTER
        public static string m_SortByStatus;
        public static string m_SortByDue;
        public static string m_SortByStart;
        public static string m_SortBySubject;
        public static string m_SortByPriority;
        public static string m_SortByCategory;
        public static string m_FilterAllCategories;

        //values of status and sensitivhy
        public static int m_StatusValue;
        /// <summary>
        /// SetDefaultParameters sets both this and m_StatusValue to 0, which its comments label as
        /// normal sensitivity and not completed.
        /// </summary>
        public static int m_SensitivityValue;

        //MESSAGE TASK
        public static string m_MsgNoContact;
        public static string m_MsgNoTask;
        public static string m_MsgDeleteTask;
        public static string m_MsgSelectTask;
        public static string m_MsgExitProgram;
        public static string m_MsgDateSaved;
        public static string m_MsgDateAlreadySaved;
        public static string m_MsgErrLicense;
        public static string m_MsgErrDate;
        public static string m_MsgErrSubject;
        public static string m_MsgErrLoadImg;
        public static string m_MsgClose;
        public static string m_MsgSmsSent;
        public static string m_MsgSmsTooLarge;
        public static string m_TextSendSms;
        public static string m_TextOptions;
        public static string m_TextAbout;        
        public static string m_TextExit;        
        public static string m_TextHide;        
        public static string m_TextCloseMenu;  
        public static string m_TextEditTask;
        public static string m_TextDeleteTask;
        
        //MIN REMINDER
        public static int m_MinReminder;

        //variables of Parametrs file
        //ALARM
        public static int m_StartYear;
        /// <summary>
        /// The start, end and alarm dates are kept as separate day, month and year integers rather
        /// than a DateTime; SetDefaultParameters sets all of them to today.
        /// </summary>
        public static int m_StartMonth;
        public static int m_StartDay;

        public static int m_EndYear;
        public static int m_EndMonth;
        public static int m_EndDay;

        public static int m_AlarmDay;
        public static int m_AlarmMonth;
        public static int m_AlarmYear;
        public static int m_AlarmHour;
        public static int m_AlarmMinute;

        /// <summary>
        /// Not read or written anywhere in this form's code beyond its initializer.
        /// </summary>
        public static bool b_AppIsSaved = false;
        public static bool b_AlarmDateIsSaved = false;

        /// <summary>
        /// The initializer matches the value SetDefaultParameters uses for normal priority.
        /// </summary>
        public static int m_PriorityValue = 1;
        public static bool m_AlarmSetON;
        /// <summary>
        /// Defaults differ on purpose: SetDefaultParameters resets the start flag to false and the
        /// end flag to true.
        /// </summary>
        public static bool m_SetStartON;
        public static bool m_SetEndON;

        //ordinamento per status
        public static int m_SortByIndex = 1;

        //bVibrationON
        public static bool m_bVibrationON = true;

        //app version
        public static String AppVersion;

        //days and months value
        public static string[] m_DaysValue = new string[7];
        /// <summary>
        /// Day names are indexed by the result of MyTool.TrovaGiorno, so that result must fall in
        /// 0..6; month names are indexed by month minus one, so month 1 reads index 0 and month 12
        /// reads index 11.
        /// </summary>
        public static string[] m_MonthsValue = new string[12];

        //categories list
        public static List<string> CategoriesList = new List<string>();
        /// <summary>
        /// Starts as a copy of CategoriesList made in the constructor, so later changes to the
        /// filter list do not alter the category list.
        /// </summary>
        public static List<string> CategoriesFilter = new List<string>();

        //repeat value
        public static string[] m_RepeatValue = new string[5];
        /// <summary>
        /// m_RepeatValue has five entries; SetDefaultParameters sets this index to 0 and shows
        /// m_RepeatValue[0].
        /// </summary>
        public static int m_RepeatIndex = 0;

        //categories value
        public static int m_CategoriesIndex = 0;

        //Skin name
        public static string m_PathSkin = "Jungle";
        /// <summary>
        /// Default skin folder and language file names, used when nothing else replaces them.
        /// </summary>
        public static string m_FileLanguage = "English.txt";

        /// <summary>
        /// Scale factor set by the constructor from the screen height: 1 for heights 320 and 400, 2
        /// for 640 and 800.
        /// </summary>
        public static int c_SCALE_TOVGA = 1;

        //NewScreen Size
        public static int m_ScreenHeight = 320;
        /// <summary>
        /// These initializers match the 320-pixel case; on taller screens the constructor raises
        /// them to 363 and 260.
        /// </summary>
        public static int m_ButtonPosY = 283;
        public static int m_KineticRadioHeight = 200; //il bouncing
        
        //Panel showed
        public static int m_PanelNumber = 0;

        /// <summary>
        /// One shared instance per panel; ShowPanel brings the chosen one to the front, so each
        /// panel must be assigned before its case is reached. The constructor creates only the
        /// main, task list and set date panels.
        /// </summary>
        public static MainPanel formMain = null;
        public static TaskListPanel formTaskList = null;
        public static SetDatePanel formSetDate = null;
        public static SetOptionsPanel formOptions = null;
        public static RepeatPanel formRepeat = null;
        public static CategoriesPanel formCategories = null;
        public static AlarmPanel formAlarm = null;
        public static NotePanel formNote = null;
        public static ContactsPanel formContacts = null;
        public static DialogSendPanel formDialogSend = null;
        public static NumberPanel formNumber = null;
        public static SortMenuPanel formSortMenu = null;
        public static FilterMenuPanel formFilterMenu = null;
		public static OptionsMenuPanel formOptionsMenu = null;

        /// <summary>
        /// Skin colors, each held as three bytes that MyTool.ArrayValueToColor turns into a Color;
        /// the arrays are sized here and filled by MyTool.LoadSkinColors.
        /// </summary>
        public static byte[] resMainTextButtons = new byte[3];
        public static byte[] resMainTextDetails = new byte[3];
        public static byte[] resMainScrollBar = new byte[3];
        public static byte[] resMainInputTextNormal = new byte[3];
        public static byte[] resMainInputTextGrayed = new byte[3];
        public static byte[] resMainInputTextBackground = new byte[3];
        public static byte[] resDateTextDescriptions = new byte[3];
        public static byte[] resDateTextDetails = new byte[3];
        public static byte[] resDateTextPicker = new byte[3];
        public static byte[] resRepeatTextNormal = new byte[3];
        public static byte[] resRepeatTextSelected = new byte[3];
        public static byte[] resRepeatScrollbar = new byte[3];
        public static byte[] resCategoriesTextNormal = new byte[3];
        public static byte[] resCategoriesTextSelected = new byte[3];
        public static byte[] resCategoriesScrollbar = new byte[3];
        public static byte[] resAlarmTextNormal = new byte[3];
        public static byte[] resAlarmTextSelected = new byte[3];
        public static byte[] resAlarmScrollbar = new byte[3];
        public static byte[] resNoteInputText = new byte[3];
        public static byte[] resNoteInputTextBackground = new byte[3];
        public static byte[] resOptionMenuTextNormal = new byte[3];
        public static byte[] resOptionMenuTextSelected = new byte[3];
        public static byte[] resContactName = new byte[3];
        public static byte[] resContactNameSelected = new byte[3];
        public static byte[] resContactNumber = new byte[3];
        public static byte[] resContactScrollbar = new byte[3];
        public static byte[] resContactScrollbarText = new byte[3];
        public static byte[] resContactSelected = new byte[3];
        public static byte[] resTaskListSubject = new byte[3];
        public static byte[] resTaskListSubjectSelected = new byte[3];
        public static byte[] resTaskListDetails = new byte[3];
        public static byte[] resTaskListScrollbar = new byte[3];
        public static byte[] resTaskListSelected = new byte[3];
        public static byte[] resTaskListOverDue = new byte[3];

    }   
}
