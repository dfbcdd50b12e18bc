// Stand-in for Microsoft.WindowsMobile.PocketOutlook.MessageInterception (Windows Mobile SDK).
// Launcher registrations persist in WINDOWSMOBILE_DIR/launchers; a live interceptor polls the SMS
// folder for messages to this phone's number that meet its condition. Starting an exe when a message
// arrives is the phone's job and is not rebuilt: a program picks up its waiting messages when it starts.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.WindowsMobile.PocketOutlook.MessageInterception
{
    public enum InterceptionAction { Notify = 1, NotifyAndDelete = 2 }
    public enum MessageProperty { Body = 2 }
    public enum MessagePropertyComparisonType { StartsWith = 2 }

    public class MessageCondition
    {
        public MessageProperty Property;
        public MessagePropertyComparisonType ComparisonType;
        public string ComparisonValue;
        public bool CaseSensitive;

        public MessageCondition(MessageProperty property, MessagePropertyComparisonType comparisonType, string comparisonValue, bool caseSensitive)
        {
            Property = property;
            ComparisonType = comparisonType;
            ComparisonValue = comparisonValue;
            CaseSensitive = caseSensitive;
        }

        /// <summary>
        /// Property and ComparisonType are ignored here: this always tests whether Body starts with
        /// ComparisonValue, whereas the SDK's interceptor compares the property the condition
        /// names, in the way it names.
        /// </summary>
        internal bool Meets(SmsMessage message)
        {
            return message.Body.StartsWith(ComparisonValue, CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
        }
    }

    public class MessageInterceptorEventArgs : EventArgs
    {
        private Message m_message;
        public MessageInterceptorEventArgs(Message message) { m_message = message; }
        public Message Message { get { return m_message; } }
    }

    public delegate void MessageInterceptorEventHandler(object sender, MessageInterceptorEventArgs e);

    public class MessageInterceptor : IDisposable
    {
        private InterceptionAction m_action;
        private bool m_useFormThread;
        private string m_appId;
        private MessageInterceptorEventHandler m_received;
        private System.Windows.Forms.Timer m_formTimer;
        private System.Threading.Timer m_threadTimer;
        private string m_number = Device.Setting("WINDOWSMOBILE_NUMBER", "");
        private string m_smsFolder = SmsMessage.Folder();

        public MessageCondition MessageCondition;

        public MessageInterceptor(InterceptionAction action, bool useFormThread)
        {
            m_action = action;
            m_useFormThread = useFormThread;
        }

        /// <summary>Takes the condition of the launcher registered under appId.</summary>
        public MessageInterceptor(string appId, bool useFormThread)
            : this(InterceptionAction.NotifyAndDelete, useFormThread)
        {
            Dictionary<string, string> r = Device.ReadRecord(RegistrationFile(appId));
            m_appId = appId;
            MessageCondition = new MessageCondition((MessageProperty)Int32.Parse(r["Property"]),
                (MessagePropertyComparisonType)Int32.Parse(r["ComparisonType"]), r["ComparisonValue"], Boolean.Parse(r["CaseSensitive"]));
        }

        static string RegistrationFile(string appId)
        {
            return Path.Combine(Device.Folder("launchers"), appId + ".launcher");
        }

        public static bool IsApplicationLauncherEnabled(string appId)
        {
            return File.Exists(RegistrationFile(appId));
        }

        public void EnableApplicationLauncher(string appId, string exePath)
        {
            Dictionary<string, string> r = new Dictionary<string, string>();
            r["Property"] = ((int)MessageCondition.Property).ToString();
            r["ComparisonType"] = ((int)MessageCondition.ComparisonType).ToString();
            r["ComparisonValue"] = MessageCondition.ComparisonValue;
            r["CaseSensitive"] = MessageCondition.CaseSensitive.ToString();
            r["Path"] = exePath;
            Device.WriteRecord(RegistrationFile(appId), r);
            m_appId = appId;
        }

        public void DisableApplicationLauncher()
        {
            File.Delete(RegistrationFile(m_appId));
        }

        /// <summary>Polling starts with the first handler, so an interceptor nobody listens to takes no message.</summary>
        public event MessageInterceptorEventHandler MessageReceived
        {
            add
            {
                m_received += value;
                if (m_useFormThread && m_formTimer == null)
                {
                    m_formTimer = new System.Windows.Forms.Timer();
                    m_formTimer.Interval = 250;
                    m_formTimer.Tick += delegate { Poll(); };
                    m_formTimer.Enabled = true;
                }
                else if (!m_useFormThread && m_threadTimer == null)
                    m_threadTimer = new System.Threading.Timer(delegate { Poll(); }, null, 0, 250);
            }
            remove { m_received -= value; }
        }

        private void Poll()
        {
            if (m_received == null || MessageCondition == null)
                return;
            string[] files = Directory.GetFiles(m_smsFolder, "*.sms");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                SmsMessage message;
                try
                {
                    message = SmsMessage.Read(file);
                }
                catch (IOException)
                {
                    continue;
                }
                if ((m_number != "" && message.To != m_number) || !MessageCondition.Meets(message))
                    continue;
                if (m_action == InterceptionAction.NotifyAndDelete)
                    File.Delete(file);
                if (m_received != null)
                    m_received(this, new MessageInterceptorEventArgs(message));
            }
        }

        public void Dispose()
        {
            if (m_formTimer != null)
                m_formTimer.Dispose();
            if (m_threadTimer != null)
                m_threadTimer.Dispose();
            m_received = null;
        }
    }
}
