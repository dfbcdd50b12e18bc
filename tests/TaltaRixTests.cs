/*
 * Tests the companion receiver program: proposal and reply bodies are built with the main
 * program's SmsCreator, delivered with Phone.Send, and the receiver form is then started as either
 * the invitee or the proposer. The test waits for the accept or notify panel to become visible,
 * reads its labels through Phone.Field and presses its buttons by caption. Sent replies and stored
 * tasks are then checked. SmsParser is also tested directly: each action code maps to an
 * ActionType, and a malformed body gives null without touching the action argument.
 */
using System;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
using TaltaRix;
using Xunit;

namespace TeldaRia.Tests
{
    public class TaltaRixTests
    {
        const string Proposer = "+41790000001";
        const string Invitee = "+41790000002";
        static readonly DateTime Start = new DateTime(2027, 1, 15);
        static readonly DateTime Due = new DateTime(2027, 1, 16);

        /// <summary>
        /// Builds the body the main program sends for a task with the fixed Start and Due dates;
        /// the ref string starts empty and is filled by the creator.
        /// </summary>
        static string Proposal(string subject)
        {
            Task t = new Task();
            t.Subject = subject;
            t.StartDate = Start;
            t.DueDate = Due;
            string body = "";
            SmsCreator.SmsCreateProposalMessages(t, ref body);
            return body;
        }

        /// <summary>TaltaRix started on the phone with that number, as its Main does.</summary>
        static TaltaRix.MainForm StartTaltaRix(string number)
        {
            // The number is set before the form is built, so that the form runs as the phone the
            // messages were sent to.
            Environment.SetEnvironmentVariable("WINDOWSMOBILE_NUMBER", number);
            TaltaRix.MainForm form = new TaltaRix.MainForm();
            form.Show();
            return form;
        }

        static T WaitForPanel<T>(TaltaRix.MainForm form, string field) where T : Control
        {
            // Polls until the named panel field exists and is visible, then reads the field again
            // to return it.
            Phone.Until(delegate
            {
                T p = (T)Phone.Field(typeof(TaltaRix.MainForm), form, field);
                return p != null && p.Visible;
            });
            return (T)Phone.Field(typeof(TaltaRix.MainForm), form, field);
        }

        static string Text(Control panel, string label)
        {
            // The label field is looked up as declared on SmsPanel, and the same helper serves
            // both the accept and the notify panel.
            return ((Control)Phone.Field(typeof(SmsPanel), panel, label)).Text;
        }

        static void Press(Control panel, string text)
        {
            // Clicks every button whose caption matches; if none matches, nothing happens and no
            // error is raised.
            foreach (Control c in panel.Controls)
                if (c is Button && c.Text == text)
                    ((Button)c).PerformClick();
        }

        [Fact]
        public void WaitingProposalOpensAcceptPanel()
        {
            Phone.Run(delegate
            {
                // The subject holds the '#' separator, so the check below shows that it still
                // reaches the panel intact.
                Phone.Send(Proposer, Invitee, Proposal("Hike #3"));
                TaltaRix.MainForm form = StartTaltaRix(Invitee);
                AcceptPanel panel = WaitForPanel<AcceptPanel>(form, "panelAccept");
                Assert.Equal(TaltaRix.MainForm.m_MsgInvitingYou + " " + Proposer, Text(panel, "lb_Heading"));
                Assert.Contains("Hike #3", Text(panel, "lb_Subject"));
                Assert.Contains(Start.ToString("ddd d MMM yyyy"), Text(panel, "lb_Dates"));
                Assert.Contains(Due.ToString("ddd d MMM yyyy"), Text(panel, "lb_Dates"));
                // Opening the accept panel alone must send no reply.
                Assert.Empty(Phone.Messages());
            });
        }

        [Fact]
        public void AcceptRepliesToProposerAndStoresTask()
        {
            Phone.Run(delegate
            {
                Phone.Send(Proposer, Invitee, Proposal("Hike"));
                AcceptPanel panel = WaitForPanel<AcceptPanel>(StartTaltaRix(Invitee), "panelAccept");
                // Accepting shows the notify-sent message, which is answered with OK.
                string shown = Phone.Answer("OK", delegate { Press(panel, TaltaRix.MainForm.m_AcceptButton); });
                Assert.Equal(TaltaRix.MainForm.m_MsgNotifySent, shown);
                string[] reply = Assert.Single(Phone.Messages());
                Assert.Equal(Proposer, reply[0]);
                Assert.Equal(Invitee, reply[1]);
                // The reply goes from the invitee back to the proposer and carries the action code
                // A.
                Assert.StartsWith("T:K#A#", reply[2]);
                // Accepting also stores the proposed task with its subject and both dates
                // unchanged.
                Task stored = Assert.Single(Phone.StoredTasks());
                Assert.Equal("Hike", stored.Subject);
                Assert.Equal(Start, stored.StartDate);
                Assert.Equal(Due, stored.DueDate);
            });
        }

        [Theory]
        [InlineData("Decline", "T:K#D#")]
        [InlineData("Tentative", "T:K#T#")]
        public void DeclineAndTentativeReplyAndStoreNothing(string answer, string replyStart)
        {
            Phone.Run(delegate
            {
                Phone.Send(Proposer, Invitee, Proposal("Hike"));
                AcceptPanel panel = WaitForPanel<AcceptPanel>(StartTaltaRix(Invitee), "panelAccept");
                // Maps the theory's answer name to the caption of the matching button on the
                // receiver form.
                string button = answer == "Decline" ? TaltaRix.MainForm.m_DeclineButton : TaltaRix.MainForm.m_TentativeButton;
                Phone.Answer("OK", delegate { Press(panel, button); });
                string[] reply = Assert.Single(Phone.Messages());
                Assert.Equal(Proposer, reply[0]);
                Assert.StartsWith(replyStart, reply[2]);
                Assert.Empty(Phone.StoredTasks());
                // After answering, the accept panel is hidden and no task has been stored.
                Assert.False(panel.Visible);
            });
        }

        [Fact]
        public void ReplyOpensNotifyPanel()
        {
            Phone.Run(delegate
            {
                Task t = new Task();
                t.Subject = "Hike";
                t.StartDate = Start;
                t.DueDate = Due;
                string reply = "";
                // The main program's own ActionType is used here; it is a different enum from the
                // receiver's ActionType.
                SmsCreator.SmsCreateResponseMessage(t, TeldaRia.ActionType.Decline, ref reply);
                Phone.Send(Invitee, Proposer, reply);
                NotifyPanel panel = WaitForPanel<NotifyPanel>(StartTaltaRix(Proposer), "panelNotify");
                Assert.StartsWith(TaltaRix.MainForm.m_MsgProposalDeclined, Text(panel, "lb_Heading"));
                Assert.Contains(Invitee, Text(panel, "lb_Heading"));
                Assert.Contains("Hike", Text(panel, "lb_Subject"));
            });
        }

        /// <summary>
        /// PS is an incoming proposal, so the parser reports Accept, the action the receiver
        /// offers; A, D and T are replies that report what the invitee chose.
        /// </summary>
        [Theory]
        [InlineData("PS", TaltaRix.ActionType.Accept)]
        [InlineData("A", TaltaRix.ActionType.Accepted)]
        [InlineData("D", TaltaRix.ActionType.Declined)]
        [InlineData("T", TaltaRix.ActionType.Tentative)]
        public void ParserReadsEachAction(string code, TaltaRix.ActionType expected)
        {
            TaltaRix.ActionType action = TaltaRix.ActionType.Accept;
            // Example body: the prefix and action code, an id of 12, the subject Lunch, then the
            // start and due dates as UTC file times.
            string body = "T:K#" + code + "#12#Lunch#" + Start.ToFileTimeUtc() + "#" + Due.ToFileTimeUtc() + "#";
            Task task = SmsParser.ParseMessage(body, Proposer, ref action);
            Assert.Equal(expected, action);
            Assert.Equal("Lunch", task.Subject);
            Assert.Equal(Start, task.StartDate);
            Assert.Equal(Due, task.DueDate);
        }

        /// <summary>
        /// The rejected bodies cover no prefix, a wrong prefix, an unknown action code, a missing
        /// due field and a start date that is not a number.
        /// </summary>
        [Theory]
        [InlineData("Hello")]
        [InlineData("I:K#PS#12#Lunch#1#2#")]
        [InlineData("T:K#XX#12#Lunch#1#2#")]
        [InlineData("T:K#PS#12#Lunch#1#")]
        [InlineData("T:K#PS#12#Lunch#soon#2#")]
        public void ParserRejectsOtherText(string body)
        {
            // The action is seeded with a value the parser would not choose, so the check below
            // shows that a rejected body leaves it untouched.
            TaltaRix.ActionType action = TaltaRix.ActionType.Declined;
            Assert.Null(SmsParser.ParseMessage(body, Proposer, ref action));
            Assert.Equal(TaltaRix.ActionType.Declined, action);
        }
    }
}
