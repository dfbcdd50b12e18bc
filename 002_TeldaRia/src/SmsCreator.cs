/*
 * Builds single SMS text messages that carry a task's subject and its start and due times, for
 * proposals and for accept, decline or tentative replies. Each message is a run of fields
 * separated by "#": the "T:K" prefix, a short action code, a random number from 0 to 999, the
 * subject cut to fit, then both dates as UTC file times. CheckSpaceAvailable works out how much of
 * the subject fits within the 160-character SMS limit, and GetActionString maps each action type
 * to its code.
 */
using System;
using Microsoft.WindowsMobile.PocketOutlook;

namespace TeldaRia
{
    public static class SmsCreator
    {
        public const string identifierProtocol = "T:";
        public const string appointmentProtocol = "K";
        public const string separator = "#";
        public const string proposalSubjectString = "PS";
        public const string proposalBodyString = "PB";
        public const string acceptActionString = "A";
        public const string declineActionString = "D";
        public const string tentativeActionString = "T";

        /// <summary>
        /// Upper bound on the length of a whole message in characters.
        /// </summary>
        private const int maxSmsSize = 160;

        /// <summary>
        /// Writes the finished message through the ref parameter. Only the subject message is built
        /// here.
        /// </summary>
        public static void SmsCreateProposalMessages(Task appointment, ref string smsMessage1)
        {
            string subject = appointment.Subject;
            DateTime startDate = appointment.StartDate;
            DateTime dueDate = appointment.DueDate;

            Random random = new Random();
            // The identifier falls between 0 and 999 and its digit count affects how much subject
            // fits.
            int identifier = random.Next(1000);

            string action = GetActionString(ActionType.ProposalSubject);
            int subjectLength = CheckSpaceAvailable(ActionType.ProposalSubject, appointment, identifier);

            // The subject cut-off relies on CheckSpaceAvailable using the same identifier and
            // dates, so the total never passes 160 characters.
            smsMessage1 = identifierProtocol + appointmentProtocol + separator
                + action + separator
                + identifier + separator
                + subject.Substring(0, subjectLength) + separator
                + startDate.ToFileTimeUtc().ToString() + separator
                + dueDate.ToFileTimeUtc().ToString() + separator;
        }

        /// <summary>
        /// Builds a reply in the same format as a proposal, with the action code chosen by the
        /// caller.
        /// </summary>
        public static void SmsCreateResponseMessage(Task appointment, ActionType actionType, ref string smsMessage)
        {
            string subject = appointment.Subject;
            DateTime startDate = appointment.StartDate;
            DateTime dueDate = appointment.DueDate;

            Random random = new Random();
            int identifier = random.Next(1000);

            string action = GetActionString(actionType);
            int subjectLength = CheckSpaceAvailable(actionType, appointment, identifier);

            smsMessage = identifierProtocol + appointmentProtocol + separator
                + action + separator
                + identifier + separator
                + subject.Substring(0, subjectLength) + separator
                + startDate.ToFileTimeUtc().ToString() + separator
                + dueDate.ToFileTimeUtc().ToString() + separator;
        }

        private static int CheckSpaceAvailable(ActionType actionType, Task appointment, int identifier)
        {
            string header;
            int available;
            string action = GetActionString(actionType);

            // The body case reserves five separators after the identifier and caps the space at
            // the body's length.
            if (ActionType.ProposalBody == actionType)
            {
                header = identifierProtocol + appointmentProtocol + separator
                    + action + separator
                    + identifier + "#####";

                available = maxSmsSize - header.Length;

                if (available > appointment.Body.Length)
                    available = appointment.Body.Length;
            }
            else
            {
                // "##" stands for the separators on either side of the subject. With action "PS",
                // identifier 42 and 18-digit file times, the header is 4 + 2 + 1 + 2 + 2 + 18 + 1
                // + 18 + 1 = 49 characters, which leaves 111 for the subject.
                header = identifierProtocol + appointmentProtocol + separator
                    + action + separator
                    + identifier + "##"
                    + appointment.StartDate.ToFileTimeUtc().ToString() + separator
                    + appointment.DueDate.ToFileTimeUtc().ToString() + separator;

                available = maxSmsSize - header.Length;

                // A shorter subject is kept whole, so Substring never reads past its end.
                if (available > appointment.Subject.Length)
                    available = appointment.Subject.Length;
            }

            return available;
        }

        private static string GetActionString(ActionType actionType)
        {
            // Any action type without a case below gives an empty code.
            string action = "";

            switch (actionType)
            {
                case ActionType.Accept:
                    action = acceptActionString;
                    break;
                case ActionType.Decline:
                    action = declineActionString;
                    break;
                case ActionType.ProposalSubject:
                    action = proposalSubjectString;
                    break;
                case ActionType.ProposalBody:
                    action = proposalBodyString;
                    break;
                case ActionType.Tentative:
                    action = tentativeActionString;
                    break;
            }

            return action;
        }
    }
}
