using System;
using System.Linq;
using System.Windows.Forms;
using WindowsControlLibrary.BaseControls.PlantafelControl;
using WindowsControlLibrary.Benutzerverwaltung;

namespace PPS.Hauptprogramm
{
    public static partial class Program
    {
        /// <summary>leitstand [--variante ID] [--bearbeiten]: öffnet die Plantafel (ohne --variante den Produktivleitstand), mit --bearbeiten im Bearbeitungsmodus.</summary>
        private static int Leitstand(string[] args)
        {
            int variante = Array.IndexOf(args, "--variante");
            Application.Run(new PlantafelControl(User.Current, variante < 0 ? null : int.Parse(args[variante + 1]), args.Contains("--bearbeiten")));
            return 0;
        }
    }
}
