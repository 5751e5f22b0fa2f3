/*
 * Flag bits 0 to 18 that select which parts a print of a manufacturing order contains; they are
 * combined into the integer Fertigungsauftrag.Druckoptionen, whose default of -1 sets every bit,
 * so new orders print all parts.
 */
using System;

namespace PPS.Fertigungsaufträge.Druckoptionen
{
    /// <summary>
    /// Was die Drucke eines Fertigungsauftrags enthalten (Bits von Fertigungsauftrag.Druckoptionen).
    /// </summary>
    [Flags]
    public enum FADruckOptionen
    {
        Arbeitsgang = 1 << 0,
        AGgelöscht = 1 << 1,
        AGKurztext = 1 << 2,
        AGLangtext = 1 << 3,
        AGTA = 1 << 4,
        AGTS = 1 << 5,
        FLLohnschein = 1 << 6,
        BDEHistorie = 1 << 7,
        BDESoll = 1 << 8,
        BDEIst = 1 << 9,
        BDEAuss = 1 << 10,
        BDENach = 1 << 11,
        BDEMehr = 1 << 12,
        BDEDiff = 1 << 13,
        FALangtext = 1 << 14,
        Bemerkungen = 1 << 15,
        TechKurztext = 1 << 16,
        KundenLieferAdresse = 1 << 17,
        Eingelagert = 1 << 18
    }
}
