// Stand-in für den Lizenzdienst des Produkts: es ist keine Lizenz erworben, jede Anfrage ergibt 0.
using Zephir.Security.Basis;

namespace Zephir.Security
{
    public static class Lizenzen
    {
        /// <summary>Anzahl der erworbenen Lizenzen dieses Typs: immer 0.</summary>
        public static long GetLicenseCount(LizenzTyp Typ) => 0;
    }
}
