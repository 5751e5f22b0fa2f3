/*
 * Resolves an order argument from the command line. A plain integer is taken as the record ID
 * without checking that the row exists; otherwise the text is matched against the order types'
 * short codes and the number after the code is looked up together with that type. An unknown code
 * or a missing row throws ZephirRecordNotFoundException.
 */
using System;
using System.Linq;
using DatabaseLibrary;
using PPS.Fertigungsaufträge;
using WindowsControlLibrary.Base;
using WindowsControlLibrary.Interfaces;

namespace PPS.Hauptprogramm
{
    public static partial class Program
    {
        /// <summary>Lädt den Fertigungsauftrag mit der vollen Nummer (z. B. KA1001) oder, bei einer Zahl, mit der ID.</summary>
        private static Fertigungsauftrag FaLaden(string NummerOderID)
        {
            if (int.TryParse(NummerOderID, out var id))
                return new Fertigungsauftrag(id);
            // Takes the first type whose code starts the text and leaves an integer, e.g. KA1001
            // with code KA leaves 1001.
            var art = EnumWrapper.GetAll<FertigungsauftragArt>().FirstOrDefault(a => NummerOderID.StartsWith(a.Kürzel) && int.TryParse(NummerOderID.Substring(a.Kürzel.Length), out _));
            var auftragID = art == null ? null
                : DbConnection.Current.getScalar($"SELECT AuftragID FROM fertigungsauftrag WHERE eArt = {art.ID} AND AuftragNummer = {NummerOderID.Substring(art.Kürzel.Length)}");
            if (auftragID == null)
                throw new ZephirRecordNotFoundException($"Fertigungsauftrag {NummerOderID} nicht gefunden.");
            return new Fertigungsauftrag(Convert.ToInt32(auftragID));
        }
    }
}
