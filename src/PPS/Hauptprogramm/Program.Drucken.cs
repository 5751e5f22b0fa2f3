/*
 * Command-line handlers for printing and for a monthly capacity report. Drucken reads the flags
 * first. It then either prints a material withdrawal slip by its ID, or loads the order named by
 * the second argument through FaLaden and picks the print routine from the first argument. Every
 * routine's preview form goes to DruckZeigen, which shows it, sends it straight to the print
 * kernel with --direkt, or reports that nothing was produced. Kapazitaet builds one resource's
 * workload for a plant board and a month and shows its form. Both handlers return 0 on success and
 * 1 when nothing was printed.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using FormularModul;
using PPS.Fertigungsaufträge;
using PPS.Fertigungsaufträge.Lagerverwaltung;
using PPS.Planung.Terminierung.FlsTerminierung.Datenklassen;
using PPS.Ressourcen;
using PPS.Ressourcen.Kapazitätsübersicht;
using WaWi.Pakete;

namespace PPS.Hauptprogramm
{
    public static partial class Program
    {
        /// <summary>
        /// drucken ART FA [--direkt] [--fap ID] [--arbeitskraft ID] [--maschine ID] (etiketten: --anzahl N --menge M; packanweisung: --packplan ID),
        /// drucken materialentnahmeschein ID [--direkt]
        /// </summary>
        private static int Drucken(string[] args)
        {
            bool direkt = args.Contains("--direkt");
            // A missing option gives 0; a value that is not an integer throws FormatException.
            int Zahl(string Name) => int.Parse(Option(args, Name) ?? "0");
            // All three options are parsed before the print kind is checked, so a bad value fails
            // even for kinds that ignore it.
            int fap = Zahl("--fap"), arbeitskraft = Zahl("--arbeitskraft"), maschine = Zahl("--maschine");
            // This branch returns before FaLaden, so here the second argument is a slip ID, not an
            // order number.
            if (args[0] == "materialentnahmeschein")
                return DruckZeigen(FertigungsauftragDruck.MAEntnahmescheinDrucken(new Materialentnahmeschein(int.Parse(args[1])), direkt), direkt);
            var fa = FaLaden(args[1]);
            // An unknown kind throws only after the order is loaded; --menge is parsed with the
            // invariant culture, so 2.5 is written with a point.
            PreviewForm form = args[0] switch
            {
                "bde-liste" => FertigungsauftragDruck.BDEListenDrucken(fa, direkt, fap, arbeitskraft, maschine),
                "lohnschein" => FertigungsauftragDruck.DruckLohn(fa, direkt, fap, arbeitskraft, maschine),
                "etiketten" => FertigungsauftragDruck.EtikettenDruck(fa, Zahl("--anzahl"),
                    decimal.Parse(Option(args, "--menge") ?? "0", CultureInfo.InvariantCulture), direkt),
                "fehlersammelkarte" => FertigungsauftragDruck.FehlerSammelDruck(fa, direkt, fap, arbeitskraft, maschine),
                "qualitaetskontrolle" => FertigungsauftragDruck.QualitaetskontrollDruck(fa, direkt, fap, arbeitskraft, maschine),
                "produktionsschein" => FertigungsauftragDruck.ProdDLScheinDrucken(fa, direkt, fap, arbeitskraft, maschine),
                "produktionsschein-werkbereich" => FertigungsauftragDruck.ProduktionsDLSNachWerkbereichDrucken(fa, direkt, fap, arbeitskraft, maschine),
                "lohnschein-werkbereich" => FertigungsauftragDruck.LohnscheinNachWerkbereichDrucken(fa, direkt, fap, arbeitskraft, maschine),
                "materialliste" => FertigungsauftragDruck.MAListeDrucken(fa, direkt, fap, arbeitskraft, maschine),
                "materialliste-ua" => FertigungsauftragDruck.MAListeMItUADruck(fa, direkt, fap, arbeitskraft, maschine),
                "packanweisung" => FertigungsauftragDruck.PackanweisungDrucken(fa, new PackplanZuordnung(Zahl("--packplan")), direkt),
                _ => throw new ArgumentException("Unbekannte Druckart: " + args[0])
            };
            return DruckZeigen(form, direkt);
        }

        /// <summary>kapazitaet RESSOURCE JJJJ-MM [--plantafel ID]: Monatsauslastung der Ressource (RessourcenHeaderID), ohne --plantafel auf dem Produktivleitstand.</summary>
        private static int Kapazitaet(string[] args)
        {
            // Without --plantafel, the ID of the productive planning board is used.
            var auslastung = new Ressourcenauslastung(Ressource.GetByRessourcenHeaderID(int.Parse(args[0])),
                Option(args, "--plantafel") is string plantafel ? int.Parse(plantafel) : FlsPlantafel.GetPlantafelID(PlantafelTyp.PlanungProduktiv));
            // The month must be a four-digit year and a two-digit month joined by a hyphen; the
            // result is the first day of that month.
            var monat = DateTime.ParseExact(args[1], "yyyy-MM", CultureInfo.InvariantCulture);
            var form = auslastung.DruckMonatsauslastung(monat);
            // A null form means the resource has no shifts in that month.
            if (form == null)
            {
                Console.WriteLine($"{auslastung.Ressource} hat im {monat:MM.yyyy} keine Schichten; es wurde nichts gedruckt.");
                return 1;
            }
            Application.Run(form);
            return 0;
        }

        /// <summary>
        /// Öffnet die Vorschau; mit --direkt geht eine Vorschau, die der Druck trotzdem liefert, an den Druckkern.
        /// </summary>
        private static int DruckZeigen(PreviewForm Form, bool Direkt)
        {
            // A missing form with --direkt is not reported and still returns 0.
            if (Form == null && !Direkt)
            {
                Console.WriteLine("Es wurde kein Druck erstellt.");
                return 1;
            }
            // With --direkt the form's DataSet is printed without a preview; otherwise
            // Application.Run blocks until the preview closes.
            if (Form != null && Direkt)
                FormularModul.CRXI_R2.KernelBase.CreateKernel().QuickPrint(Daten.ProgressDialogNone.Instanz, 0, null, new ArrayList(), true, true, null,
                    Form.DataSet, null, string.Empty, -1);
            else if (Form != null)
                Application.Run(Form);
            return 0;
        }
    }
}
