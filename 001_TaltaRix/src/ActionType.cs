namespace TaltaRix
{
    /// <summary>
    /// What a received message asks for: Accept means a proposal arrived and waits for an answer;
    /// the others are the replies to one's own proposal.
    /// </summary>
    public enum ActionType
    {
        Accept,
        Accepted,
        Declined,
        Tentative
    }
}
