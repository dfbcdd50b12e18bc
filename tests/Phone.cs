using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

namespace TeldaRia.Tests
{
    /// <summary>
    /// Test helpers: one UI thread for every test (WinForms controls belong to the thread that made
    /// them), a fresh phone folder per test, and fingers for the panels.
    /// </summary>
    public static class Phone
    {
        static Form s_host;
        public static readonly string Bin = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);

        /// <summary>Runs the test body on the UI thread, in a new phone folder.</summary>
        public static void Run(Action body)
        {
            if (s_host == null)
            {
                ManualResetEvent ready = new ManualResetEvent(false);
                Thread ui = new Thread(delegate ()
                {
                    s_host = new Form();
                    s_host.Load += delegate { ready.Set(); };
                    Application.Run(s_host);
                });
                ui.IsBackground = true;
                ui.Start();
                ready.WaitOne();
            }
            string dir = Path.Combine(Path.GetTempPath(), "phone-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("WINDOWSMOBILE_DIR", dir);
            Environment.SetEnvironmentVariable("WINDOWSMOBILE_NUMBER", "");
            Environment.SetEnvironmentVariable("WINDOWSMOBILE_SMS_DIR", "");
            File.Delete(Path.Combine(Bin, "UserCategories.txt"));
            Exception error = null;
            s_host.Invoke((MethodInvoker)delegate
            {
                try { body(); }
                catch (Exception e) { error = e; }
                finally
                {
                    foreach (Form f in new List<Form>(OpenForms()))
                        if (f != s_host) f.Dispose();
                }
            });
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        static IEnumerable<Form> OpenForms()
        {
            foreach (Form f in Application.OpenForms) yield return f;
        }

        /// <summary>
        /// What MainForm's constructor does after CheckLicenseCode, then MainForm_Load, on a shown
        /// Form, as in a new process (the static state starts afresh).
        /// </summary>
        public static Form StartTeldaRia()
        {
            typeof(MainForm).TypeInitializer.Invoke(null, null);
            MainPanel.m_IsModify = false;
            MainPanel.TaskToModify = null;
            typeof(MainPanel).GetField("m_CategoriesPanelLoaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            ContactsPanel.SendTo = null;
            // CheckLicenseCode, which the tests start behind, sets the version shown by About.
            MainForm.AppVersion = typeof(MainForm).Assembly.GetName().Version.ToString();
            Form form = new Form();
            form.FormBorderStyle = FormBorderStyle.None;
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new System.Drawing.Point(0, 0);
            form.ClientSize = new System.Drawing.Size(240, 320);
            form.Show();

            MyTool.LoadSetupFile();
            MyTool.LoadResStrings();
            MyTool.LoadSkinColors();
            MyTool.LoadNewCategories();
            for (int i = 0; i < MainForm.CategoriesList.Count; i++)
                MainForm.CategoriesFilter.Add(MainForm.CategoriesList[i]);
            MainForm.formMain = new MainPanel();
            form.Controls.Add(MainForm.formMain);
            MainForm.formTaskList = new TaskListPanel();
            form.Controls.Add(MainForm.formTaskList);
            MainForm.SetDefaultParameters();
            MainForm.formSetDate = new SetDatePanel();
            form.Controls.Add(MainForm.formSetDate);

            object mainForm = FormatterServices.GetUninitializedObject(typeof(MainForm));
            typeof(MainForm).GetMethod("MainForm_Load", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mainForm, new object[] { form, EventArgs.Empty });
            WaitForTaskList();
            return form;
        }

        public static KTaskListControl TaskList
        {
            get { return (KTaskListControl)Field(typeof(TaskListPanel), null, "k_TaskList"); }
        }

        /// <summary>Pumps until the task list has stopped loading; returns the listed subjects.</summary>
        public static List<string> WaitForTaskList()
        {
            Until(delegate { return (bool)Field(typeof(TaskListPanel), MainForm.formTaskList, "m_bTaskLoaded"); });
            Pump(100);
            List<string> subjects = new List<string>();
            for (int i = 0; i < TaskList.Count; i++)
                subjects.Add(TaskList[i].TaskSubject);
            return subjects;
        }

        public static string TaskListState
        {
            get { return Field(typeof(TaskListPanel), MainForm.formTaskList, "m_DrawingStatus").ToString(); }
        }

        public static object Field(Type type, object target, string name)
        {
            return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance).GetValue(target);
        }

        public static void Pump(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            do
            {
                Application.DoEvents();
                Thread.Sleep(5);
            } while (DateTime.Now < end);
        }

        public static void Until(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("The screen did not get there in time.");
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        /// <summary>A finger pressed and lifted at (x, y) of the control, through its own mouse handling.</summary>
        public static void Tap(Control control, int x, int y)
        {
            Mouse(control, "OnMouseDown", x, y);
            Mouse(control, "OnMouseUp", x, y);
            Pump(30);
        }

        /// <summary>A finger dragged from y to toY over the control, in small steps.</summary>
        public static void Drag(Control control, int x, int y, int toY)
        {
            Mouse(control, "OnMouseDown", x, y);
            int step = toY > y ? 2 : -2;
            for (int at = y + step; Math.Abs(toY - at) >= 2; at += step)
                Mouse(control, "OnMouseMove", x, at);
            Mouse(control, "OnMouseMove", x, toY);
            Mouse(control, "OnMouseUp", x, toY);
            Pump(50);
        }

        /// <summary>Turns a picker wheel to the top, then down until real item 'item' is in the centre.</summary>
        public static void TurnTo(KListControl wheel, int item)
        {
            int h = wheel.ItemHeight;
            for (int i = 0; i < 9; i++)
                Drag(wheel, 10, 10, 10 + 4 * h);
            for (int left = item; left > 0; left -= 4)
                Drag(wheel, 10, 10 + 4 * h, 10 + 4 * h - Math.Min(4, left) * h);
        }

        /// <summary>Taps the centre of a skinned button, a MyTransparentButton field of the panel.</summary>
        public static void TapButton(Control panel, string button)
        {
            System.Drawing.Rectangle b = ((MyTransparentButton)Field(panel.GetType(), panel, button)).Bounds;
            Tap(panel, b.Left + b.Width / 2, b.Top + b.Height / 2);
        }

        /// <summary>Taps the middle of visible row 'row' of a list control.</summary>
        public static void TapRow(Control list, int row)
        {
            int h = (int)list.GetType().GetProperty("ItemHeight").GetValue(list, null);
            Tap(list, 40, row * h + h / 2);
        }

        /// <summary>A private or static control of a panel type, such as its list.</summary>
        public static T Control<T>(Type panel, object target, string name)
        {
            return (T)Field(panel, target, name);
        }

        public static void Mouse(Control control, string handler, int x, int y)
        {
            MethodInfo m = typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance);
            m.Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        /// <summary>
        /// Runs the action; the message box that it shows is answered with the button whose text
        /// starts with 'answer', and its text is returned (null if none showed).
        /// </summary>
        public static string Answer(string answer, Action action)
        {
            string text = null;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form f in OpenForms())
                {
                    if (f.GetType().Name != "MessageBoxForm" || !f.Visible)
                        continue;
                    timer.Stop();
                    text = (string)Field(f.GetType(), f, "msgbox_text");
                    foreach (Control c in f.Controls)
                        if (c is Button && c.Text.Replace("&", "").StartsWith(answer))
                            ((Button)c).PerformClick();
                    return;
                }
            };
            timer.Start();
            action();
            Pump(100);
            timer.Dispose();
            return text;
        }

        /// <summary>Sends a message as the phone with the given number does.</summary>
        public static void Send(string from, string to, string body)
        {
            Environment.SetEnvironmentVariable("WINDOWSMOBILE_NUMBER", from);
            new SmsMessage(to, body).Send();
        }

        /// <summary>The messages in the SMS folder, each as To, From and Body.</summary>
        public static List<string[]> Messages()
        {
            List<string[]> messages = new List<string[]>();
            string dir = Path.Combine(Environment.GetEnvironmentVariable("WINDOWSMOBILE_DIR"), "sms");
            if (!Directory.Exists(dir))
                return messages;
            string[] files = Directory.GetFiles(dir, "*.sms");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                string[] m = new string[3];
                foreach (string line in File.ReadAllLines(file))
                {
                    if (line.StartsWith("To=")) m[0] = line.Substring(3);
                    if (line.StartsWith("From=")) m[1] = line.Substring(5);
                    if (line.StartsWith("Body=")) m[2] = line.Substring(5);
                }
                messages.Add(m);
            }
            return messages;
        }

        public static Task AddTask(string subject, DateTime due, string category)
        {
            Task t = new OutlookSession().Tasks.Items.AddNew();
            t.Subject = subject;
            t.DueDate = due;
            t.Categories = category;
            t.Update();
            return t;
        }

        public static List<Task> StoredTasks()
        {
            TaskCollection items = new OutlookSession().Tasks.Items;
            List<Task> tasks = new List<Task>();
            for (int i = 0; i < items.Count; i++)
                tasks.Add(items[i]);
            return tasks;
        }
    }
}
