namespace Commons
{
    /// <summary>
    /// the action type of the QSTMutationRecord entity 
    /// </summary>
    public enum QSTMutationTyp
    {
        // constants are stored in db (do NOT CHANGE)
        [LocalizedDescription("QSTMutationTyp_Eintritt", typeof(Properties.Resources))]
        eintritt = 0,

        [LocalizedDescription("QSTMutationTyp_Austritt", typeof(Properties.Resources))]
        austritt = 1,

        [LocalizedDescription("QSTMutationTyp_Mutation", typeof(Properties.Resources))]
        mutation = 2
    }
}
