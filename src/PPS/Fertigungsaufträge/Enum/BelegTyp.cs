using System;

namespace PPS.Fertigungsaufträge.Enum
{
    /// <summary>
    /// Belegtyp (einkaufbeleg.BelegTyp, belegzuordnung.BelegTyp); das höchste Bit kennzeichnet reservierende Belege.
    /// </summary>
    [Flags]
    public enum BelegTyp
    {
        Auftrag = 1,
        Reserviert = int.MinValue,
        Bestellung = Reserviert | 2
    }
}
