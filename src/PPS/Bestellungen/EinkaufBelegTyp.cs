namespace PPS.Bestellungen
{
    /// <summary>
    /// Typ eines Einkaufbelegs (Spalte einkaufbeleg.BelegTyp, wie PPS.Fertigungsaufträge.Enum.BelegTyp): das höchste Bit kennzeichnet
    /// reservierende Belege. Kundenbeistellungen sind Bestellungen, deren Positionen den Positionstyp 70 tragen.
    /// </summary>
    public enum EinkaufBelegTyp
    {
        Bestellanforderung = 4,
        Bestellung = int.MinValue | 2,
        Kundenbeistellung = Bestellung,
    }
}
