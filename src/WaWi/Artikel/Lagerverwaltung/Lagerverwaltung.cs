/*
 * Reads a variant's stock and open purchase order positions straight from the database.
 * GetLagerInfo and GetLagerBestandKundenbeistellungen only build a condition: KundenID 0 for own
 * stock or the customer's ID for supplied stock, optionally narrowed to one storage place or to
 * all places of that place's storage. Each then hands the condition to Bestand, which sums the
 * lagereinzelobjekt rows. GetBestellungenInfos returns positions with an open remainder, sorted by
 * confirmed date and otherwise by requested date. Passing DateTime.MinValue as Bis drops the date
 * limit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DatabaseLibrary;
using DatabaseLibrary.Tools;
using PPS.Bestellungen;
using WaWi.Belege.Interfaces;

namespace WaWi.Artikel.Lagerverwaltung
{
    /// <summary>
    /// Bestände und offene Bestellungen einer Variante.
    /// </summary>
    public static class Lagerverwaltung
    {
        /// <summary>Eigener Bestand (ohne Kundenbeistellungen), mit Lagerplatz nur im Lager dieses Platzes (hat er keines, alles) bzw. nur auf dem Platz selbst.</summary>
        public static LagerInfo GetLagerInfo(int ArtikelID, LagerPlatz Lagerplatz = null, bool NurLagerplatz = false) =>
            Bestand(ArtikelID, "KundenID = 0" + (Lagerplatz == null ? ""
                : NurLagerplatz ? $" AND LagerPlatzID = {Lagerplatz.ID}"
                : Lagerplatz.Lager is Lager lager ? $" AND LagerPlatzID IN (SELECT p.LagerPlatzID FROM lagerplatz p JOIN lagerbereich b ON b.LagerBereichID = p.LagerBereichID WHERE b.LagerID = {lager.ID})"
                : ""));

        /// <summary>Bestand, den der Kunde für seine Aufträge beigestellt hat.</summary>
        public static LagerInfo GetLagerBestandKundenbeistellungen(int ArtikelID, int KundenID) => Bestand(ArtikelID, $"KundenID = {KundenID}");

        /// <summary>
        /// Bedingung is placed after AND as it stands, so it must be a complete condition on
        /// lagereinzelobjekt columns. For example, GetLagerInfo with a place of ID 5 and
        /// NurLagerplatz passes "KundenID = 0 AND LagerPlatzID = 5".
        /// </summary>
        private static LagerInfo Bestand(int ArtikelID, string Bedingung)
        {
            // Without GROUP BY the aggregate always yields one row, and IFNULL turns the NULL sum
            // over no matching rows into 0. So Rows[0] exists even for a variant with no stock.
            DataRow z = DbConnection.Current.getDataTable($"SELECT IFNULL(SUM(fpMenge), 0) AS Bestand, IFNULL(SUM(fpReserviert), 0) AS Reserviert FROM lagereinzelobjekt WHERE VariantenID = {ArtikelID} AND {Bedingung}").Rows[0];
            // Convert.ToDecimal accepts whichever numeric type the driver returns for SUM. Tag is
            // left null here.
            return new LagerInfo { Bestand = Convert.ToDecimal(z["Bestand"]), Reserviert = Convert.ToDecimal(z["Reserviert"]) };
        }

        /// <summary>Offene Bestellpositionen (ohne Kundenbeistellungen) der Variante für das Lager, nach Liefertermin; mit Bis nur die bis dahin gelieferten.</summary>
        public static List<BestellungenInfo> GetBestellungenInfos(int ArtikelID, string Bezeichnung, int LagerID, DateTime Bis) =>
            DbConnection.Current.getDataTable("SELECT e.BelegNummer, bap.dateLieferfrist, bap.dateFaellig2, bap.fpmenge - bap.fpabgerufenemenge AS Rest"
                + " FROM bestellungartikelpositionen bap JOIN einkaufbeleg e ON e.BelegID = bap.BestellungID"
                + $" WHERE e.BelegTyp = {(int)EinkaufBelegTyp.Bestellung} AND bap.epositionstyp = {(int)PositionsTyp.Pos} AND bap.Artikelid = {ArtikelID} AND bap.LagerID = {LagerID} AND bap.fpmenge > bap.fpabgerufenemenge"
                + (Bis == DateTime.MinValue ? "" : $" AND IFNULL(bap.dateFaellig2, bap.dateLieferfrist) <= {DbTools.DateTimeToDBValueApostr(Bis)}")
                + " ORDER BY IFNULL(bap.dateFaellig2, bap.dateLieferfrist)")
            .Rows.Cast<DataRow>().Select(z => new BestellungenInfo
            {
                Belegnummer = Convert.ToInt32(z["BelegNummer"]),
                DateLieferdatum = Convert.ToDateTime(z["dateLieferfrist"]),
                DateBestätigt = z["dateFaellig2"] is DateTime d ? d : default,
                WarenrestVKE = Convert.ToDecimal(z["Rest"]),
            }).ToList();
    }
}
