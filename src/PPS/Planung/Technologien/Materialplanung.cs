/*
 * Computes how much of a stock quantity a material requirement may use when earlier requirements
 * are served first. Both public methods delegate to Fifo with an SQL condition that selects own
 * stock or the customer's supplied material. They return the covered quantity and also hand it out
 * through Gefunden. Fifo reads the requirement's own date and sums the open quantities of earlier
 * competing positions. It then converts that sum with PpsEinheitZuVkEinheit and subtracts it from
 * Bestand. The two public methods take Artikel and Auftrag in different argument orders.
 */
using System;
using DatabaseLibrary;
using DatabaseLibrary.Tools;
using PPS.Fertigungsaufträge;
using WaWi.Artikel.Artikelstamm;
using WaWi.Artikel.Lagerverwaltung;
using WindowsControlLibrary.Interfaces;

namespace PPS.Planung.Technologien
{
    /// <summary>
    /// Materialverfügbarkeit nach FIFO: der Bestand deckt zuerst die offenen Materialpositionen anderer Aufträge
    /// mit früherem Bedarf (Bedarfstermin der Disposition bzw. FA-Start), dann diesen Bedarf.
    /// </summary>
    public static class Materialplanung
    {
        /// <summary>Die Menge (VKE), die der eigene Bestand des Lagers vom Bedarf der Materialzuordnung deckt.</summary>
        public static decimal BerechneMaterialverfügbarkeitFIFO(int MatZuordnungID, Fertigungsauftrag Auftrag, Variante Artikel, decimal Benötigt, decimal Bestand, bool DispositionPerFaStart, Lager Lager, out decimal Gefunden) =>
            Gefunden = Fifo(MatZuordnungID, Auftrag, Artikel, Benötigt, Bestand, DispositionPerFaStart, Lager, "mp.IsKundenbeistellung = 0");

        /// <summary>Die Menge (VKE), die die Beistellungen des Kunden vom Bedarf decken; vor diesem Auftrag bedient werden die früheren Beistellbedarfe desselben Kunden.</summary>
        public static decimal BerechneMatVerfügbarkeitKBSFIFO(int MatZuordnungID, Variante Artikel, Fertigungsauftrag Auftrag, Lager Lager, decimal Bestand, int KundenID, decimal Benötigt, out decimal Gefunden) =>
            Gefunden = Fifo(MatZuordnungID, Auftrag, Artikel, Benötigt, Bestand, PPS.Einrichtung.PPSEinrichtung.GetEinrichtung().DispositionPerFaStart, Lager,
                $"mp.IsKundenbeistellung = 1 AND fa.AuftragID IN (SELECT bz.AuftragID FROM belegzuordnung bz JOIN verkaufsbeleg vb ON vb.VerkaufsbelegID = bz.BelegID WHERE vb.KundenID = {KundenID})");

        private static decimal Fifo(int MatZuordnungID, Fertigungsauftrag Auftrag, Variante Artikel, decimal Benötigt, decimal Bestand, bool DispositionPerFaStart, Lager Lager, string Bedingung)
        {
            // Ranks by order start or by position demand date. A missing date becomes 9999-12-31,
            // so undated positions come after every dated one.
            string termin = DispositionPerFaStart ? "IFNULL(fa.dateFaStart, '9999-12-31 00:00:00')" : "IFNULL(fap.dateBedarf, '9999-12-31 00:00:00')";
            string von = " FROM fertigungsauftragsposition fap JOIN fertigungsauftrag fa ON fa.AuftragID = fap.AuftragID"
                       + " JOIN materialposition mp ON mp.MaterialPositionID = fap.TechPosMatZuordnungID"
                       + $" WHERE fap.eTyp = {FapTyp.Material.ID} AND fap.IsHidden = 0";
            // If the query yields null, DateTime.MaxValue is used as this requirement's date.
            var eigenerTermin = Convert.ToDateTime(DbConnection.Current.getScalar($"SELECT {termin}{von} AND fa.AuftragID = {Auftrag.ID} AND fap.TechPosMatZuordnungID = {MatZuordnungID} LIMIT 1") ?? DateTime.MaxValue);
            // The open quantity per position is Soll minus IstGut, floored at 0: e.g. 10 planned
            // and 12 good gives 0, not -2. Only positions that match all of these count: the same
            // article, orders not closed, the given condition, and storage areas of this Lager.
            // The row comparison (date, AuftragID) < (own date, own ID) breaks date ties by the
            // lower order ID. It also leaves out this order's own positions that carry the same
            // date.
            var vorrang = Convert.ToDecimal(DbConnection.Current.getScalar(
                $"SELECT SUM(GREATEST(IFNULL(fap.fpSollGesamtmenge, 0) - IFNULL(fap.fpIstGutmenge, 0), 0)){von}"
                + $" AND fap.KomponentenID = {Artikel.ID} AND fa.eStatus <> {FertigungsauftragStatus.Abgeschlossen.ID} AND {Bedingung}"
                + $" AND mp.LagerBereichID IN (SELECT LagerBereichID FROM lagerbereich WHERE LagerID = {Lager.ID})"
                + $" AND ({termin}, fa.AuftragID) < ({DbTools.DateTimeToDBValueApostr(eigenerTermin)}, {Auftrag.ID})"));
            // E.g. Bestand 100, earlier demand 70 and Benötigt 50 give min(50, 30) = 30. Earlier
            // demand of 120 gives -20, which is clamped to 0.
            return Math.Max(0, Math.Min(Benötigt, Bestand - Artikel.BasisArtikel.PpsEinheitZuVkEinheit(vorrang)));
        }
    }
}
