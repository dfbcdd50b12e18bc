// Stand-in for Microsoft.WindowsMobile.PocketOutlook (Windows Mobile SDK): the phone's Outlook tasks
// and contacts and its SMS sending, kept in files under WINDOWSMOBILE_DIR. Only the members that
// TeldaRia and TaltaRix call are here.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.WindowsMobile;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public enum Importance { Low = 0, Normal = 1, High = 2 }
    public enum Sensitivity { Normal = 0, Personal = 1, Private = 2, Confidential = 3 }
    public enum RecurrenceType { NoRecurrence = -1, Daily = 0, Weekly = 1, Monthly = 2, Yearly = 5 }
    [Flags]
    public enum DaysOfWeek { Sunday = 1, Monday = 2, Tuesday = 4, Wednesday = 8, Thursday = 16, Friday = 32, Saturday = 64 }
    public enum Month { January = 1, February, March, April, May, June, July, August, September, October, November, December }

    public class OutlookSession : IDisposable
    {
        public TaskFolder Tasks { get { return new TaskFolder(); } }
        public ContactFolder Contacts { get { return new ContactFolder(); } }
        public void Dispose() { }
    }

    public class TaskFolder
    {
        public TaskCollection Items { get { return new TaskCollection(); } }
    }

    public class ContactFolder
    {
        public ContactCollection Items { get { return ContactCollection.Load(); } }
    }

    /// <summary>
    /// Identifies a stored task: the number of its file in the tasks folder.
    /// </summary>
    public class ItemId
    {
        internal readonly int Id;
        internal ItemId(int id) { Id = id; }
        public override bool Equals(object obj) { return obj is ItemId && ((ItemId)obj).Id == Id; }
        public override int GetHashCode() { return Id; }
        public override string ToString() { return Id.ToString(); }
    }

    public class Recurrence
    {
        public RecurrenceType RecurrenceType = RecurrenceType.NoRecurrence;
        public DaysOfWeek DaysOfWeekMask;
        public bool NoEndDate;
        public int DayOfMonth;
        public Month MonthOfYear = Month.January;
    }

    public class Task
    {
        static readonly DateTime None = new DateTime(4501, 1, 1);

        private ItemId m_id;
        private bool m_stored;
        private Recurrence m_recurrence = new Recurrence();

        public string Subject = "";
        public string Body = "";
        public DateTime StartDate = None;
        public DateTime DueDate = None;
        public Importance Importance = Importance.Normal;
        public bool Complete;
        public Sensitivity Sensitivity = Sensitivity.Normal;
        public string Categories = "";
        public bool ReminderSet;
        public DateTime ReminderTime = None;

        /// <summary>A task that is never stored.</summary>
        public Task() { }

        /// <summary>Reloads a stored task.</summary>
        public Task(ItemId id)
        {
            Dictionary<string, string> r = Device.ReadRecord(FileOf(id.Id));
            m_id = id;
            m_stored = true;
            Subject = r["Subject"];
            Body = r["Body"];
            StartDate = new DateTime(Int64.Parse(r["StartDate"]));
            DueDate = new DateTime(Int64.Parse(r["DueDate"]));
            Importance = (Importance)Int32.Parse(r["Importance"]);
            Complete = Boolean.Parse(r["Complete"]);
            Sensitivity = (Sensitivity)Int32.Parse(r["Sensitivity"]);
            Categories = r["Categories"];
            ReminderSet = Boolean.Parse(r["ReminderSet"]);
            ReminderTime = new DateTime(Int64.Parse(r["ReminderTime"]));
            m_recurrence.RecurrenceType = (RecurrenceType)Int32.Parse(r["RecurrenceType"]);
            m_recurrence.DaysOfWeekMask = (DaysOfWeek)Int32.Parse(r["DaysOfWeekMask"]);
            m_recurrence.NoEndDate = Boolean.Parse(r["NoEndDate"]);
            m_recurrence.DayOfMonth = Int32.Parse(r["DayOfMonth"]);
            m_recurrence.MonthOfYear = (Month)Int32.Parse(r["MonthOfYear"]);
        }

        internal static Task NewStored()
        {
            Task t = new Task();
            t.m_stored = true;
            return t;
        }

        public ItemId ItemId { get { return m_id; } }
        public Recurrence RecurrencePattern { get { return m_recurrence; } }

        /// <summary>Writes the task to the store; the first write gives it its ItemId.</summary>
        public void Update()
        {
            if (!m_stored)
                return;
            if (m_id == null)
            {
                int next = 1;
                foreach (int id in StoredIds())
                    next = Math.Max(next, id + 1);
                m_id = new ItemId(next);
            }
            Dictionary<string, string> r = new Dictionary<string, string>();
            r["Subject"] = Subject;
            r["Body"] = Body;
            r["StartDate"] = StartDate.Ticks.ToString();
            r["DueDate"] = DueDate.Ticks.ToString();
            r["Importance"] = ((int)Importance).ToString();
            r["Complete"] = Complete.ToString();
            r["Sensitivity"] = ((int)Sensitivity).ToString();
            r["Categories"] = Categories;
            r["ReminderSet"] = ReminderSet.ToString();
            r["ReminderTime"] = ReminderTime.Ticks.ToString();
            r["RecurrenceType"] = ((int)m_recurrence.RecurrenceType).ToString();
            r["DaysOfWeekMask"] = ((int)m_recurrence.DaysOfWeekMask).ToString();
            r["NoEndDate"] = m_recurrence.NoEndDate.ToString();
            r["DayOfMonth"] = m_recurrence.DayOfMonth.ToString();
            r["MonthOfYear"] = ((int)m_recurrence.MonthOfYear).ToString();
            Device.WriteRecord(FileOf(m_id.Id), r);
        }

        public void Delete()
        {
            if (m_id != null)
                File.Delete(FileOf(m_id.Id));
            m_id = null;
        }

        internal static string FileOf(int id)
        {
            return Path.Combine(Device.Folder("tasks"), id + ".task");
        }

        internal static List<int> StoredIds()
        {
            List<int> ids = new List<int>();
            foreach (string file in Directory.GetFiles(Device.Folder("tasks"), "*.task"))
                ids.Add(Int32.Parse(Path.GetFileNameWithoutExtension(file)));
            ids.Sort();
            return ids;
        }
    }

    public class TaskCollection
    {
        private List<Task> m_tasks = new List<Task>();

        internal TaskCollection()
        {
            foreach (int id in Task.StoredIds())
                m_tasks.Add(new Task(new ItemId(id)));
        }

        public int Count { get { return m_tasks.Count; } }
        public Task this[int index] { get { return m_tasks[index]; } }

        /// <summary>A new task, written to the store on its first Update.</summary>
        public Task AddNew()
        {
            return Task.NewStored();
        }

        /// <summary>Sorts by the named Task property (a stable sort, so equal values keep store order).</summary>
        public void Sort(string property, bool descending)
        {
            System.Reflection.FieldInfo field = typeof(Task).GetField(property);
            if (field == null)
                throw new ArgumentException("Cannot sort on " + property, "property");
            List<KeyValuePair<int, Task>> order = new List<KeyValuePair<int, Task>>();
            for (int i = 0; i < m_tasks.Count; i++)
                order.Add(new KeyValuePair<int, Task>(i, m_tasks[i]));
            order.Sort(delegate(KeyValuePair<int, Task> a, KeyValuePair<int, Task> b)
            {
                int c = ((IComparable)field.GetValue(a.Value)).CompareTo(field.GetValue(b.Value));
                if (descending)
                    c = -c;
                return c != 0 ? c : a.Key.CompareTo(b.Key);
            });
            m_tasks.Clear();
            foreach (KeyValuePair<int, Task> pair in order)
                m_tasks.Add(pair.Value);
        }
    }

    public class Contact
    {
        public string FileAs = "";
        public string MobileTelephoneNumber = "";
        public Bitmap Picture;
    }

    /// <summary>
    /// The contacts of contacts.txt in WINDOWSMOBILE_DIR, one a line: FileAs, mobile number and an
    /// optional picture file (relative to that folder), separated by tabs.
    /// </summary>
    public class ContactCollection
    {
        private List<Contact> m_contacts = new List<Contact>();

        internal static ContactCollection Load()
        {
            ContactCollection all = new ContactCollection();
            string file = Path.Combine(Device.Folder(null), "contacts.txt");
            if (!File.Exists(file))
                return all;
            foreach (string line in File.ReadAllLines(file))
            {
                if (line.Trim().Length == 0)
                    continue;
                string[] parts = line.Split('\t');
                Contact c = new Contact();
                c.FileAs = parts[0];
                c.MobileTelephoneNumber = parts.Length > 1 ? parts[1] : "";
                if (parts.Length > 2 && parts[2] != "")
                    c.Picture = new Bitmap(Path.Combine(Device.Folder(null), parts[2]));
                all.m_contacts.Add(c);
            }
            return all;
        }

        public int Count { get { return m_contacts.Count; } }
        public Contact this[int index] { get { return m_contacts[index]; } }

        /// <summary>Keeps the contacts that meet a filter of the form [Property] &lt;&gt; "value" or [Property] = "value".</summary>
        public ContactCollection Restrict(string filter)
        {
            // Only one [Property] = or <> "value" test on a Contact field is understood, and
            // anything else throws ArgumentException; the SDK's Restrict accepts a fuller query
            // with more comparison operators and AND or OR.
            Match m = Regex.Match(filter, "^\\s*\\[(\\w+)\\]\\s*(<>|=)\\s*\"(.*)\"\\s*$");
            if (!m.Success)
                throw new ArgumentException("Unsupported filter: " + filter, "filter");
            System.Reflection.FieldInfo field = typeof(Contact).GetField(m.Groups[1].Value);
            ContactCollection result = new ContactCollection();
            foreach (Contact c in m_contacts)
            {
                bool equal = Convert.ToString(field.GetValue(c)) == m.Groups[3].Value;
                if (equal == (m.Groups[2].Value == "="))
                    result.m_contacts.Add(c);
            }
            return result;
        }
    }

    public class Recipient
    {
        public string Address;
        public Recipient(string address) { Address = address; }
    }

    public class Message
    {
        public Recipient From;
    }

    public class SmsException : Exception
    {
        public SmsException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// The SMS folder (WINDOWSMOBILE_SMS_DIR, default WINDOWSMOBILE_DIR/sms) is the network that the
    /// phones on this machine share: Send writes one file there, from this phone's WINDOWSMOBILE_NUMBER.
    /// </summary>
    public class SmsMessage : Message
    {
        public string To;
        public string Body;

        public SmsMessage(string to, string body)
        {
            To = to;
            Body = body;
            From = new Recipient(Device.Setting("WINDOWSMOBILE_NUMBER", ""));
        }

        internal static string Folder()
        {
            string dir = Environment.GetEnvironmentVariable("WINDOWSMOBILE_SMS_DIR");
            if (String.IsNullOrEmpty(dir))
                return Device.Folder("sms");
            Directory.CreateDirectory(dir);
            return dir;
        }

        public void Send()
        {
            try
            {
                if (String.IsNullOrEmpty(To))
                    throw new ArgumentException("The message has no recipient.");
                Dictionary<string, string> r = new Dictionary<string, string>();
                r["To"] = To;
                r["From"] = From.Address;
                r["Body"] = Body;
                Device.WriteRecord(Path.Combine(Folder(), DateTime.UtcNow.Ticks.ToString("D19") + "-" + Guid.NewGuid().ToString("N") + ".sms"), r);
            }
            catch (Exception e)
            {
                throw new SmsException("The message could not be sent: " + e.Message, e);
            }
        }

        internal static SmsMessage Read(string file)
        {
            Dictionary<string, string> r = Device.ReadRecord(file);
            SmsMessage m = new SmsMessage(r["To"], r["Body"]);
            m.From = new Recipient(r["From"]);
            return m;
        }
    }
}
