using System;
using Microsoft.WindowsMobile.PocketOutlook;

namespace TaltaRix
{
    /// <summary>
    /// Reads the messages that TeldaRia's SmsCreator builds:
    /// "T:K#action#id#subject#start#due#", with the dates as UTC file times.
    /// </summary>
    public static class SmsParser
    {
        /// <summary>
        /// Returns the proposed task, and sets action to Accept for a proposal ("PS") or to the
        /// reply kind for "A", "D" and "T". Any other text gives null.
        /// </summary>
        public static Task ParseMessage(string body, string fromAddress, ref ActionType action)
        {
            string prefix = TeldaRia.SmsCreator.identifierProtocol + TeldaRia.SmsCreator.appointmentProtocol + TeldaRia.SmsCreator.separator;
            if (body == null || !body.StartsWith(prefix))
                return null;

            // The subject may itself hold '#', so it is everything between the id and the two dates.
            string[] parts = body.Split('#');
            int id;
            long start, due;
            if (parts.Length < 7 || parts[parts.Length - 1] != "" || !Int32.TryParse(parts[2], out id)
                || !Int64.TryParse(parts[parts.Length - 3], out start) || !Int64.TryParse(parts[parts.Length - 2], out due))
                return null;

            ActionType kind;
            switch (parts[1])
            {
                case TeldaRia.SmsCreator.proposalSubjectString: kind = ActionType.Accept; break;
                case TeldaRia.SmsCreator.acceptActionString: kind = ActionType.Accepted; break;
                case TeldaRia.SmsCreator.declineActionString: kind = ActionType.Declined; break;
                case TeldaRia.SmsCreator.tentativeActionString: kind = ActionType.Tentative; break;
                default: return null;
            }

            Task task = new Task();
            task.Subject = String.Join(TeldaRia.SmsCreator.separator, parts, 3, parts.Length - 6);
            try
            {
                task.StartDate = DateTime.FromFileTimeUtc(start);
                task.DueDate = DateTime.FromFileTimeUtc(due);
            }
            catch (ArgumentOutOfRangeException)
            {
                return null;
            }
            action = kind;
            return task;
        }
    }
}
