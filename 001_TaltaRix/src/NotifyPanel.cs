using System;
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.PocketOutlook.MessageInterception;

namespace TaltaRix
{
    /// <summary>
    /// Shows the reply to one's own proposal: accepted, declined or tentative, with the subject and
    /// the sender.
    /// </summary>
    public class NotifyPanel : SmsPanel
    {
        public void RequestReceived(Task task, MessageInterceptorEventArgs e, ActionType action)
        {
            string text = MainForm.m_MsgProposalAccepted;
            if (action == ActionType.Declined)
                text = MainForm.m_MsgProposalDeclined;
            else if (action == ActionType.Tentative)
                text = MainForm.m_MsgProposalTentative;
            lb_Heading.Text = text + " (" + e.Message.From.Address + ")";
            ShowTask(task);
        }
    }
}
