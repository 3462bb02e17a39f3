namespace Commons
{
    public enum LohnartenDef
    {
        /// <summary>
        /// Value 1 is the gross-to-net wage type.
        /// </summary>
        BruttolohnNettoLohn = 1,
        /// <summary>
        /// The payroll's name for the main definition that gives its gross, net and payout wage types.
        /// </summary>
        Haupt = BruttolohnNettoLohn,
        /// <summary>
        /// Other names under which the payroll, reports and withholding-tax code read the gross, net
        /// or payout wage type of that same definition.
        /// </summary>
        SLC = BruttolohnNettoLohn,
        OB = BruttolohnNettoLohn,
        österreich = BruttolohnNettoLohn,
        Swissdec = BruttolohnNettoLohn,
        QSTBASIS = BruttolohnNettoLohn,
        Brutto = BruttolohnNettoLohn,
        Normallohn_timepaybasis = BruttolohnNettoLohn,
        BRUTTOLOHN = BruttolohnNettoLohn,
        /// <summary>
        /// The Swissdec types start at 100000 and the next ones count up from there, so the order
        /// of the members decides their numbers.
        /// </summary>
        Swissdec_AHVLohnbescheinigung = 100000,
        Swissdec_AHVLohnbescheinigungFreie,
        Swissdec_UVG,
        Swissdec_UVGZ,
        Swissdec_NLA,
        Swissdec_KTG,
        /// <summary>
        /// Set explicitly to 100008, skipping the numbers after KTG.
        /// </summary>
        Swissdec_FAK = 100008
    }
}
