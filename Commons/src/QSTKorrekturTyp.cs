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
        Einmalentschädigung = 4,
        // The names the withholding tax model (Qst2021) uses: the code and the code-and-wage
        // corrections are another name of Code and CodeUndLohn, the deduction one of Abzug.
        [LocalizedDescription("QSTKorrekturTyp_Code", typeof(Properties.Resources))]
        QstCode = Code,
        [LocalizedDescription("QSTKorrekturTyp_Lohn", typeof(Properties.Resources))]
        QstCodeLohn = CodeUndLohn,
        [LocalizedDescription("QSTKorrekturTyp_Code", typeof(Properties.Resources))]
        CODE = Code,
        [LocalizedDescription("QSTKorrekturTyp_Lohn", typeof(Properties.Resources))]
        LOHN = CodeUndLohn,
        [LocalizedDescription("QSTKorrekturTyp_Abzug", typeof(Properties.Resources))]
        ABZUG = Abzug,
        // The code gives no numbers for the others; they follow 4 in the order the code first
        // names them.
        QstAnsatzEmpfoblen = 5,
        QstAnsatzNegativ = 6,
        QstNichtAbziehen = 7,
        QstKeine = 8,
        EINTRITT = 9,
        LUEG = 10,
        ZAHLUNG = 11,
        MinimumAustritt = 12,
        Normal = 13,
        NEUER_KANTON = 14
    }
}
