/*
 * Runs a full-screen form that intercepts SMS messages whose body starts with "T:" and turns each
 * one into a Task through SmsParser. The constructor reads the screen size and calls MyTool to
 * load setup and resource strings into static fields. MainForm_Load then uses those fields for the
 * skin background and the Close button before it registers the interceptor. Each received message
 * is routed by its parsed ActionType: Accept goes to an AcceptPanel, and every other action goes
 * to a NotifyPanel. Each panel is created on first use and raised above the background.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

using Microsoft.WindowsMobile.PocketOutlook.MessageInterception;
using Microsoft.WindowsMobile.PocketOutlook;

namespace TaltaRix
{
    public partial class MainForm : Form
    {
        #region Fields

        public static bool m_bVibrationON = true;

        // resource strings
        public static string m_Subject;
        public static string m_Location;
        public static string m_StartTime;
        public static string m_EndTime;
        /// <summary>
        /// MainForm_Load uses this as the Close button's text, so it must be filled before the form
        /// loads.
        /// </summary>
        public static string m_CloseButton;
        public static string m_AcceptButton;
        public static string m_DeclineButton;
        public static string m_TentativeButton;
        public static string m_MsgInvitingYou;
        public static string m_MsgNotifySent;
        public static string m_MsgProposalAccepted;
        public static string m_MsgProposalDeclined;
        public static string m_MsgProposalTentative;
        public static string m_MsgSmsTooLong;
        public static string m_MsgNoSmsReceived;

        // subpanels
        private AcceptPanel panelAccept = null;   // panel used to accept or decline meeting proposal
        /// <summary>
        /// Both panels stay null until the first message of their kind arrives, and are then kept
        /// and reused for later messages.
        /// </summary>
        private NotifyPanel panelNotify = null;   // panel used to display info about sent or received notification

        // display
        public static int ScreenWidth;
        public static int ScreenHeight;
        /// <summary>
        /// The constructor chooses this from the screen height, and MainForm_Load applies it to
        /// bt_Close.
        /// </summary>
        public static int m_ButtonPosY;

        // main task processing variable
        public static string appName = "TaltaRix"; // unique application name used for registering
        /// <summary>
        /// Skin folder that MainForm_Load passes to MyTool.LoadBitmap along with the background
        /// file name.
        /// </summary>
        public static string PathSkin = "Default";
        public static string FileLanguage = "English.txt";

        /// <summary>
        /// Obtains the SMS Interceptor instance.
        /// </summary>
        MessageInterceptor SMSInterceptor;
        #endregion

        #region Constructors

        public MainForm()
        {
            InitializeComponent();

            // determine screen size
            ScreenWidth = this.Size.Width;
            ScreenHeight = Screen.PrimaryScreen.Bounds.Height;
            // Example: a screen 320 or 640 pixels high puts the Close button at Y 255, while any
            // other height, such as 400, puts it at 335.
            if ((ScreenHeight == 320) || (ScreenHeight == 640))
                m_ButtonPosY = 255;
            else
                m_ButtonPosY = 335;

            // setup and localize files
            MyTool.LoadSetupFile();
            // These run in the constructor so the static strings and skin path are set before
            // MainForm_Load reads them.
            MyTool.LoadResStrings();
        }
        #endregion

        #region Load and startup

        private void MainForm_Load(object sender, EventArgs e)
        {
            // load background image
            pbBackground.Image = MyTool.LoadBitmap(PathSkin, "bg.invitation.jpg");
            bt_Close.Text = m_CloseButton;
            bt_Close.Top = m_ButtonPosY;
            // create SMS interceptor
            Register_SMSApplication();
        }

        #endregion

        #region Register and unregister inboxes

        private void Register_SMSApplication()
        {
            string path = System.Reflection.Assembly.GetExecutingAssembly().Location;

            // If a launcher registration for appName already exists, the interceptor is rebuilt
            // from it by name. Only on first registration are the action, the "T:" body condition
            // and the launch path set.
            bool applicationLauncherEnabled = MessageInterceptor.IsApplicationLauncherEnabled(appName);
            if (applicationLauncherEnabled)
            {
                // Passing true makes MessageReceived fire on the form's thread, which the handler
                // needs because it adds and reorders controls.
                SMSInterceptor = new MessageInterceptor(appName, true);
            }
            else
            {
                // Set SMS action 
                SMSInterceptor = new MessageInterceptor(InterceptionAction.NotifyAndDelete, true);
                SMSInterceptor.MessageCondition = new MessageCondition(MessageProperty.Body, MessagePropertyComparisonType.StartsWith, "T:", false);
                // Registers this executable's path so the system can start the application when a
                // matching SMS arrives while it is not running.
                SMSInterceptor.EnableApplicationLauncher(appName, path);
            }
            // define method for interception
            SMSInterceptor.MessageReceived += new MessageInterceptorEventHandler(SMSInterceptor_MessageReceived);
        }

        private void Unregister_SMSApplication()
        {
            // When no launcher is registered for appName, this method does nothing and
            // SMSInterceptor is not disposed.
            bool applicationLauncherEnabled = MessageInterceptor.IsApplicationLauncherEnabled(appName);

            if (applicationLauncherEnabled)
            {
                SMSInterceptor.DisableApplicationLauncher();
                SMSInterceptor.MessageReceived -= SMSInterceptor_MessageReceived;
                SMSInterceptor.Dispose();
            }
        }


        //This method will be called whenever messages received in Inbox. 
        private void SMSInterceptor_MessageReceived(object sender, MessageInterceptorEventArgs e)
        {
            SmsMessage msg = (SmsMessage)e.Message;
            String s = msg.Body;
            // Passed by ref as the default; ParseMessage may replace it with the notification
            // kind, and a null task means the message is ignored.
            ActionType action = ActionType.Accept;

            // test string by defined rules and create task instance
            Task task = SmsParser.ParseMessage(s, e.Message.From.Address, ref action);
            if (task != null)
            {
                if (action == ActionType.Accept)
                {
                    // task - proposal for appointment - awaiting accept/decline answer
                    if (panelAccept == null)
                    {
                        panelAccept = new AcceptPanel();
                        // The panel is added to Controls once; later messages only refresh and
                        // raise the existing panel.
                        this.Controls.Add(panelAccept);
                    }
                    // send arguments to panel
                    panelAccept.RequestReceived(task, e); 
                    panelAccept.BringToFront();
                }
                else
                {
                    // notification - accepted, declined or tentative answer from proposal
                    if (panelNotify == null)
                    {
                        panelNotify = new NotifyPanel();
                        this.Controls.Add(panelNotify);
                    }
                    // send arguments to panel
                    panelNotify.RequestReceived(task, e, action);
                    panelNotify.BringToFront();
                }
            }
        }
        #endregion

        #region Programm end

        // close panel
        private void bt_Close_Click(object sender, EventArgs e)
        {
            // Exits without calling Unregister_SMSApplication, so the launcher registration stays
            // in place.
            Application.Exit();
        }

        #endregion

    }
}
