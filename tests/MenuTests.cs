/*
 * Drives the main program on a simulated phone through its options menu, its exit button, SMS
 * sending, launcher registration at startup and the licence check, with each test running inside
 * Phone.Run. EditTests.Menu opens the menu and picks an item; with -1 as its first argument no
 * task is selected. It returns the text of any message box, which is answered with its third
 * argument. Phone.Answer runs a delegate, answers the message box it raises and returns that box's
 * text, or null if none appears. Phone.Messages lists the sent SMS as arrays that hold the
 * recipient first and the body third.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.PocketOutlook.MessageInterception;
using Xunit;

namespace TeldaRia.Tests
{
    /// <summary>The options menu, leaving the program, the SMS launcher and the licence rules.</summary>
    public class MenuTests
    {
        [Fact]
        public void SendAsSmsProposesTheTaskToTheContact()
        {
            Phone.Run(delegate
            {
                string dir = Environment.GetEnvironmentVariable("WINDOWSMOBILE_DIR");
                Directory.CreateDirectory(dir);
                // The picture file is referenced by the third contact line, so that contact loads
                // with an image.
                new Bitmap(8, 8).Save(Path.Combine(dir, "carl.png"));
                // Each line is name, number and an optional picture, separated by tabs; the
                // contact with an empty number is expected to be left out, which is why the list
                // count below is two.
                File.WriteAllLines(Path.Combine(dir, "contacts.txt"), new[] { "Anna\t+41790000011", "Bob\t", "Carl\t+41790000012\tcarl.png" });
                Task task = Phone.AddTask("Plant trees", new DateTime(2026, 12, 20), "");
                Phone.StartTeldaRia();
                EditTests.Menu(0, 0, null);
                Assert.Equal((int)PanelName.Contacts, MainForm.m_PanelNumber);
                // Loading runs in the background, so the test waits for the panel's loaded flag
                // and then pumps messages so the list can fill.
                Phone.Until(delegate { return (bool)Phone.Field(typeof(ContactsPanel), MainForm.formContacts, "m_bContactLoaded"); });
                Phone.Pump(100);
                KContactControl contacts = Phone.Control<KContactControl>(typeof(ContactsPanel), null, "k_ContactList");
                Assert.Equal(2, ((IList)Phone.Field(typeof(KContactControl), contacts, "m_items")).Count);

                // Sending with no contact selected must only show the contact-title message and
                // send nothing.
                Assert.Equal(MainForm.m_ContactTitle, Phone.Answer("OK", delegate { Phone.TapButton(MainForm.formContacts, "ab_SendButton"); }));
                Assert.Empty(Phone.Messages());

                // Row 1 is the second listed contact, the one with the picture, because the
                // contact without a number was dropped; its number is the SMS recipient checked
                // below.
                Phone.TapRow(contacts, 1);
                Phone.TapButton(MainForm.formContacts, "ab_SendButton");
                string[] sms = Assert.Single(Phone.Messages());
                Assert.Equal("+41790000012", sms[0]);
                // The body is the prefix, the action code PS, a number, the subject and the task's
                // start and due dates as UTC file times, each followed by '#'.
                Assert.Matches("^T:K#PS#[0-9]+#Plant trees#" + task.StartDate.ToFileTimeUtc() + "#" + task.DueDate.ToFileTimeUtc() + "#$", sms[2]);
                Assert.Equal(MainForm.m_MsgSmsSent, MainForm.formDialogSend.TextToShow);
                Assert.Equal((int)PanelName.DialogSend, MainForm.m_PanelNumber);
            });
        }

        [Fact]
        public void SendAsSmsNeedsASelectedTask()
        {
            Phone.Run(delegate
            {
                Phone.StartTeldaRia();
                Assert.Equal(MainForm.m_MsgErrSubject, EditTests.Menu(-1, 0, "OK"));
                Assert.Equal((int)PanelName.TaskList, MainForm.m_PanelNumber);
            });
        }

        [Fact]
        public void AboutHideAndOptions()
        {
            Phone.Run(delegate
            {
                Phone.StartTeldaRia();
                string about = EditTests.Menu(-1, 2, "OK");
                Assert.StartsWith("TeldaRia\nVersion: " + typeof(MainForm).Assembly.GetName().Version, about);
                EditTests.Menu(-1, 3, null);
                Assert.Equal((int)PanelName.TaskList, MainForm.m_PanelNumber);
                // SetTaskConfig.exe is a separate tool, not part of this repository.
                EditTests.Menu(-1, 1, null);
                Assert.Equal((int)PanelName.TaskList, MainForm.m_PanelNumber);
            });
        }

        [Fact]
        public void CancelAsksBeforeExitAndHoldingItHides()
        {
            Phone.Run(delegate
            {
                Phone.StartTeldaRia();
                ArrayList reasons = new ArrayList();
                // The handler records every close reason and cancels the close, so the forms stay
                // open and the test can carry on after the program asks to exit.
                FormClosingEventHandler keepOpen = delegate (object s, FormClosingEventArgs e) { reasons.Add(e.CloseReason); e.Cancel = true; };
                // A copy of the open forms is taken so that the same forms get the handler removed
                // in the finally block.
                ArrayList forms = new ArrayList(Application.OpenForms);
                foreach (Form f in forms) f.FormClosing += keepOpen;
                try
                {
                    // Answering No to the exit question must not try to close anything.
                    Assert.Equal(MainForm.m_MsgExitProgram, Phone.Answer("No", delegate { Phone.TapButton(MainForm.formTaskList, "ab_CancelButton"); }));
                    Assert.Empty(reasons);
                    Phone.Answer("Yes", delegate { Phone.TapButton(MainForm.formTaskList, "ab_CancelButton"); });
                    // Answering Yes leads to exactly one close attempt, made through
                    // Application.Exit.
                    Assert.Equal(new object[] { CloseReason.ApplicationExitCall }, reasons.ToArray());

                    // Pressing on the cancel button's position and holding it for 1.7 s before
                    // release is the long press; the Null below shows that it raises no exit
                    // question.
                    Phone.Mouse(MainForm.formTaskList, "OnMouseDown", 211, MainForm.m_ButtonPosY + 18);
                    Phone.Pump(1700);
                    Assert.Null(Phone.Answer("Yes", delegate { Phone.Mouse(MainForm.formTaskList, "OnMouseUp", 211, MainForm.m_ButtonPosY + 18); }));
                }
                finally
                {
                    foreach (Form f in forms) f.FormClosing -= keepOpen;
                }
            });
        }

        /// <summary>
        /// Returns the value after "key=" in the launcher file with doubled backslashes halved, so
        /// a line holding a\\b gives a\b; returns null when no line starts with that key.
        /// </summary>
        static string Registration(string key)
        {
            string file = Path.Combine(Environment.GetEnvironmentVariable("WINDOWSMOBILE_DIR"), "launchers", "TaltaRix.launcher");
            foreach (string line in File.ReadAllLines(file))
                if (line.StartsWith(key + "="))
                    return line.Substring(key.Length + 1).Replace("\\\\", "\\");
            return null;
        }

        [Fact]
        public void LoadRegistersTaltaRixOnlyOnce()
        {
            Phone.Run(delegate
            {
                Phone.StartTeldaRia();
                // Startup must register the launcher so that bodies starting with "T:" start the
                // receiver program from the program folder.
                Assert.True(MessageInterceptor.IsApplicationLauncherEnabled("TaltaRix"));
                Assert.Equal("T:", Registration("ComparisonValue"));
                Assert.Equal(Phone.Bin + "\\TaltaRix.exe", Registration("Path"));

                // A registration under the same launcher name but with a different prefix is made
                // by hand; starting again must leave it as it is, so the comparison value stays
                // "X:".
                MessageInterceptor other = new MessageInterceptor(InterceptionAction.NotifyAndDelete, true);
                other.MessageCondition = new MessageCondition(MessageProperty.Body, MessagePropertyComparisonType.StartsWith, "X:", false);
                other.EnableApplicationLauncher("TaltaRix", "elsewhere");
                Phone.StartTeldaRia();
                Assert.Equal("X:", Registration("ComparisonValue"));
            });
        }

        [Fact]
        public void LicenceNeedsTheRightKey()
        {
            Phone.Run(delegate
            {
                // The licence file sits in the program folder; the check fails both when it is
                // missing and when it holds a key that does not match, and the finally block
                // deletes the file so later tests start without one.
                string licence = Path.Combine(Phone.Bin, "License.txt");
                Assert.False(File.Exists(licence));
                Assert.False(MyTool.CheckKey());
                try
                {
                    File.WriteAllText(licence, "1234567890\n");
                    Assert.False(MyTool.CheckKey());
                }
                finally
                {
                    File.Delete(licence);
                }
            });
        }
    }
}
