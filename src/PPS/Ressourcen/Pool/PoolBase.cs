/*
 * Loads a resource pool from table poolbase. Unlike the other resources, its type (machine pool or
 * worker pool) is read from its own row instead of being fixed by the class. MemberList runs the
 * membership query again on each access.
 */
using System.Collections.Generic;
using System.Data;
using WindowsControlLibrary.Base;
using WindowsControlLibrary.Interfaces;

namespace PPS.Ressourcen.Pool
{
    /// <summary>
    /// Pool gleichwertiger Maschinen oder Arbeitskräfte; die Planung wählt daraus ein Mitglied.
    /// </summary>
    public class PoolBase : Ressource
    {
        protected override string Tabelle => "poolbase";

        private FapTyp fapTyp;

        /// <summary>Maschinenpool oder Arbeitskraftpool.</summary>
        public override FapTyp FapTyp => fapTyp;
        public Planungsmethode PlanungMethode { get; set; }
        public IEnumerable<Ressource> MemberList => Mitglieder();

        protected override void Lesen(DataRow Zeile)
        {
            base.Lesen(Zeile);
            // GetByID returns null for an unknown eFapTyp, and FapTyp then returns null.
            fapTyp = EnumWrapper.GetByID<FapTyp>(Wert<int>(Zeile, "eFapTyp"));
            // The plain enum cast does not check the value; an ID other than 1 stays an unnamed
            // number.
            PlanungMethode = (Planungsmethode)Wert<int>(Zeile, "ePlanungMethode");
        }
    }
}
