// Stand-in für die Anzeigenamen der lizenzierten Funktionen im Lizenzdienst des Produkts.
using Zephir.Security.Basis;

namespace Zephir.Security
{
    public static class FeatureNames
    {
        public static string GetFriendlyName(LizenzTyp Typ) => Typ switch
        {
            LizenzTyp.FLSTerminALL => "FLS-Terminierung",
            _ => "Flexible Fertigungssteuerung (FLEX)",
        };
    }
}
