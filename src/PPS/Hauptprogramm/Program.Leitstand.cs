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
            Application.Run(new PlantafelControl(User.Current, Option(args, "--variante") is string variante ? int.Parse(variante) : null, args.Contains("--bearbeiten")));
            return 0;
        }
    }
}
