namespace Commons
{
    /// <summary>
    /// the type of <see cref="QSTKorrektur"/>
    /// </summary>
    public enum QSTKorrekturTyp
    {
        /// <summary>
        /// Chooses what a withholding tax correction changes. 0 means only the code.
        /// </summary>
        [LocalizedDescription("QSTKorrekturTyp_Code", typeof(Properties.Resources))]
        Code = 0,

        /// <summary>
        /// The resource key says Lohn, while the member covers both code and wage.
        /// </summary>
        [LocalizedDescription("QSTKorrekturTyp_Lohn", typeof(Properties.Resources))]
        CodeUndLohn = 1,

        [LocalizedDescription("QSTKorrekturTyp_Prozent", typeof(Properties.Resources))]
        Prozent = 2,

        [LocalizedDescription("QSTKorrekturTyp_Abzug", typeof(Properties.Resources))]
        Abzug = 3,
        /// <summary>
        /// A one-off payment; the code gives no number, so it follows 3.
        /// </summary>
        Einmalentschädigung = 4
    }
}
