/*
 * Moves a manufacturing order between statuses only along allowed transitions. Each public method
 * names the target status and the permitted source statuses. Wechseln rejects any other current
 * status with an InvalidOperationException before changing anything, then sets the status, marks
 * the order modified and, if asked, saves it without positions, date check, disposition update or
 * scheduling reset.
 */
using System;
using System.Linq;
using WindowsControlLibrary.Interfaces;

namespace PPS.Fertigungsaufträge
{
    public static class FAStatiChanger
    {
        public static void ErstelltAusgesteuert2Terminiert(Fertigungsauftrag Fa, bool Speichern) =>
            Wechseln(Fa, FertigungsauftragStatus.Terminiert, Speichern, FertigungsauftragStatus.Erstellt, FertigungsauftragStatus.Ausgesteuert);

        public static void Terminiert2Erstellt(Fertigungsauftrag Fa, bool Speichern) =>
            Wechseln(Fa, FertigungsauftragStatus.Erstellt, Speichern, FertigungsauftragStatus.Terminiert);

        private static void Wechseln(Fertigungsauftrag Fa, FertigungsauftragStatus Neu, bool Speichern, params FertigungsauftragStatus[] Bisher)
        {
            if (!Bisher.Contains(Fa.Status))
                throw new InvalidOperationException($"{Fa.VolleNummer} ist {Fa.Status.Bezeichnung} und kann nicht {Neu.Bezeichnung} werden.");
            Fa.Status = Neu;
            Fa.SetModified();
            if (Speichern)
                Fa.Save(false, false, false, false);
        }
    }
}
