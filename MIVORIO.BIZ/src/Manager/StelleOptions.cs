using System;

namespace MIVORIO.BIZ.Manager;

/// <summary>
/// Defines options for <see cref="StellePropertiesCopy"/>
/// </summary>
public class StelleOptions
{
    /// <summary>
    /// copy Stellen-Info
    /// </summary>
    public bool StellenInfo { get; set; }

    /// <summary>
    /// copy Statistik
    /// </summary>
    public bool Statistik { get; set; }

    /// <summary>
    /// copy Salär
    /// </summary>
    public bool Salär { get; set; }

    /// <summary>
    /// copy ResFelder
    /// </summary>
    public bool ResFelder { get; set; }

    /// <summary>
    /// copy Lohncodes
    /// </summary>
    public bool Lohncodes { get; set; }

    /// <summary>
    /// copy RW-Verteilung
    /// </summary>
    public bool RWVerteilung { get; set; }

    /// <summary>
    /// copy Lohnausweis
    /// </summary>
    public bool Lohnausweis { get; set; }


    /// <summary>
    /// Entry date; unlike the flags above it is a value, not a switch for a copy step.
    /// </summary>
    public DateTime Eintritt { get; set; }
    /// <summary>
    /// Null means no exit date is set.
    /// </summary>
    public DateTime? Austritt { get; set; }
}
