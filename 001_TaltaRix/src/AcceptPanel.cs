using System;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.PocketOutlook.MessageInterception;
using TeldaRia;

namespace TaltaRix
{
    /// <summary>
    /// A proposal waits for an answer: accept, decline or tentative, each sent back to the sender by
    /// SMS. An accepted task is also stored in the phone's Outlook tasks.
    /// </summary>
    public class AcceptPanel : SmsPanel
    {
        private Task m_Task;
        private string m_Sender;

        public AcceptPanel()
        {
            AddButton(MainForm.m_AcceptButton, 5, MainForm.m_ButtonPosY - 40, new EventHandler(bt_Accept_Click));
            AddButton(MainForm.m_DeclineButton, 83, MainForm.m_ButtonPosY - 40, new EventHandler(bt_Decline_Click));
            AddButton(MainForm.m_TentativeButton, 161, MainForm.m_ButtonPosY - 40, new EventHandler(bt_Tentative_Click));
        }

        public void RequestReceived(Task task, MessageInterceptorEventArgs e)
        {
            m_Task = task;
            m_Sender = e.Message.From.Address;
            lb_Heading.Text = MainForm.m_MsgInvitingYou + " " + m_Sender;
            ShowTask(task);
        }

        private void bt_Accept_Click(object sender, EventArgs e)
        {
            Task stored = new OutlookSession().Tasks.Items.AddNew();
            stored.Subject = m_Task.Subject;
            stored.StartDate = m_Task.StartDate;
            stored.DueDate = m_Task.DueDate;
            stored.Update();
            Answer(TeldaRia.ActionType.Accept);
        }

        private void bt_Decline_Click(object sender, EventArgs e)
        {
            Answer(TeldaRia.ActionType.Decline);
        }

        private void bt_Tentative_Click(object sender, EventArgs e)
        {
            Answer(TeldaRia.ActionType.Tentative);
        }

        /// <summary>
        /// Sends the reply that SmsCreator builds to the sender, and says whether it went.
        /// </summary>
        private void Answer(TeldaRia.ActionType kind)
        {
            string reply = "";
            string result;
            SmsCreator.SmsCreateResponseMessage(m_Task, kind, ref reply);
            try
            {
                new SmsMessage(m_Sender, reply).Send();
                result = MainForm.m_MsgNotifySent;
            }
            catch (SmsException ex)
            {
                result = ex.Message;
            }
            MessageBox.Show(result, MainForm.appName);
            this.Visible = false;
        }
    }
}
