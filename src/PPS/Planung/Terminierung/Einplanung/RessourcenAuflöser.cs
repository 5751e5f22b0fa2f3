using PPS.Planung.Terminierung.FlsTerminierung;
using PPS.Planung.Terminierung.FlsTerminierung.Datenklassen;
using PPS.Ressourcen;
using PPS.Ressourcen.Mitarbeiter;
using PPS.Ressourcen.Pool;
using System;
using System.Collections.Generic;
using System.Linq;
using WindowsControlLibrary.Interfaces;

namespace PPS.Planung.Terminierung.Einplanung {
    /// <summary>
    /// Assigns the reserved resources of one FlsFapAg: fixed assignments are kept as they are, and
    /// dynamic ones get a concrete resource from what is still free.
    /// </summary>
    public class RessourcenAuflöser {
        private readonly Planungsrichtung planungsrichtung;
        private readonly DateTime zeitpunkt;


        public RessourcenAuflöser(FlsFapAg FlsFapAg, Planungsrichtung Planungsrichtung, DateTime Zeitpunkt) {
            this.FlsFapAg = FlsFapAg;
            this.planungsrichtung = Planungsrichtung;
            this.zeitpunkt = Zeitpunkt;
        }

        public FlsFapAg FlsFapAg { get; }

        public void RessourcenZuordnen() {
            /// Dimension Ressource muss nachbereitet werden:
            /// - Fixe (und reservierte) Zuordnungen speichern
            /// - Dynamische Zuordnungen
            ///   - Einzelnes Element -> Element
            ///   - DimEl -> Planungsmethode
            /// 
            /// Bestehende Zuordnungen, die fixiert wurden, werden zunächst übernommen

            List<FlsRessource> verteilteRessourcen = FlsFapAg.FlsBelegungList.SelectMany(s => s.FlsZuordnungList)
                .Where(w => !w.Deleted && (w.Parent.PlanungTyp == PlanungTyp.Fix || w.PlanungTyp == PlanungTyp.Fix))
                .Select(s => s.RessourceReserviert).ToList();

            // Elementary resources and entries without WrappedElement sort first, then
            // Arbeitskraftgruppe, then pools. Direct assignments therefore enter
            // verteilteRessourcen before any group or pool picks its members.
            foreach (var ressourcenGruppe in FlsFapAg.FlsBelegungList.SelectMany(s => s.FlsZuordnungList)
                    .Where(w => !w.Deleted && w.Parent.PlanungTyp == PlanungTyp.Dynamisch && w.PlanungTyp == PlanungTyp.Dynamisch)
                    .GroupBy(g => g.RessourceBeauftragt)
                    .OrderBy(o => o.Key.WrappedElement?.FapTyp.IsElementarRessource == false)
                    .ThenBy(o => o.Key.WrappedElement?.FapTyp != FapTyp.Arbeitskraftgruppe)
                ) {
                // An elementary resource is reserved for itself in every Zuordnung of the group,
                // even if several Belegungen want it at once.
                if (ressourcenGruppe.Key.WrappedElement?.FapTyp.IsElementarRessource ?? false) {
                    foreach (var zuordnung in ressourcenGruppe) {
                        zuordnung.RessourceReserviert = ressourcenGruppe.Key;
                        verteilteRessourcen.Add(ressourcenGruppe.Key);
                    }
                } else if (ressourcenGruppe.Key.WrappedElement?.FapTyp.IsRessource ?? false) {
                    List<FlsRessource> memberPriorisiert;

                    if (ressourcenGruppe.Key.WrappedElement?.FapTyp.IsPoolRessource ?? false) {
                        var pool = (PoolBase)ressourcenGruppe.Key.WrappedElement;
                        // Except also removes duplicates, so a member listed twice in the pool can
                        // be picked only once.
                        memberPriorisiert = MembersPriorisieren(pool.PlanungMethode,
                            pool.MemberList.Select(s => FlsFapAg.Parent.Parent.Parent.Parent.GetFlsRessource(s)).Except(verteilteRessourcen));
                    } else if (ressourcenGruppe.Key.WrappedElement?.FapTyp == FapTyp.Arbeitskraftgruppe) {
                        memberPriorisiert = ((ArbeitskraftGruppe)ressourcenGruppe.Key.WrappedElement).ArbeitskraftListe
                            .Select(s => FlsFapAg.Parent.Parent.Parent.Parent.GetFlsRessource(s)).Except(verteilteRessourcen).ToList();
                    } else {
                        memberPriorisiert = new List<FlsRessource>();
                    }

                    // The index restarts for each Belegung. Different Belegungen of the same group
                    // may get the same member, while Zuordnungen within one Belegung get different
                    // members.
                    foreach (var gruppe in ressourcenGruppe.GroupBy(g => g.Parent)) {
                        int memberIndex = 0;
                        foreach (var zuordnung in gruppe) {
                            // If a Belegung has more Zuordnungen than there are free members, the
                            // index runs past the list and the remaining Zuordnungen stay without
                            // a reservation.
                            try {
                                zuordnung.RessourceReserviert = memberPriorisiert[memberIndex++];
                                verteilteRessourcen.Add(zuordnung.RessourceReserviert);
                            } catch {
                                zuordnung.RessourceReserviert = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Billigst orders members by cost, cheapest first. Every other method orders them by
        /// availability for Ts plus TpMax.
        /// </summary>
        private List<FlsRessource> MembersPriorisieren(Planungsmethode Planungsmethode, IEnumerable<FlsRessource> Members) {
            if (Planungsmethode == Planungsmethode.Billigst) {
                List<(FlsRessource Element, decimal Kosten)> forOrderBy = new List<(FlsRessource Element, decimal Kosten)>();

                foreach (var item in Members) {
                    // Fixkosten
                    decimal kosten = item.WrappedElement?.Kostenobjekt.KostenFix ?? decimal.Zero;
                    // Ts
                    if (FlsFapAg.TsMinuten > 0) {
                        // Example: KostenFix 10, KostenTS 0.5 with TsMinuten 30 and KostenTMP 0.2
                        // with TmpMinuten 60 give 10 + 15 + 12 = 37.
                        kosten += (item.WrappedElement?.Kostenobjekt.KostenTS ?? 0M) * FlsFapAg.TsMinuten;
                    }
                    // Twp
                    if (item.WrappedElement?.IsHumanRessource ?? false) {
                        if (FlsFapAg.TwpMinuten > 0) {
                            kosten += (item.WrappedElement?.Kostenobjekt.KostenTWP ?? 0M) * FlsFapAg.TwpMinuten;
                        }
                    }
                    // Tmp
                    else {
                        if (FlsFapAg.TmpMinuten > 0) {
                            kosten += (item.WrappedElement?.Kostenobjekt.KostenTMP ?? 0M) * FlsFapAg.TmpMinuten;
                        }
                    }
                    forOrderBy.Add((item, kosten));
                }
                // OrderBy is stable, so members with equal cost keep their pool order.
                return forOrderBy.OrderBy(o => o.Kosten).Select(s => s.Element).ToList();


            } else {
                List<(FlsRessource Element, DateTime Verfügbarkeit)> forOrderBy = new List<(FlsRessource Element, DateTime Verfügbarkeit)>();

                foreach (var item in Members.ToList()) {
                    var einplaner = new Einplaner(FlsFapAg.Parent.Parent.Parent.Parent.Parent);
                    if (planungsrichtung == Planungsrichtung.Vorwärts) {
                        DateTime verfügbarAb = zeitpunkt;
                        var fehler = einplaner.Vorwärts(new Einplaner.Ressourcen(new List<FlsRessource> { item }), ref verfügbarAb, FlsFapAg.TsMinuten + FlsFapAg.TpMaxMinuten, out var zP, out var _, false);
                        // A member that cannot be scheduled gets MaxValue, which places it last in
                        // the ascending order.
                        forOrderBy.Add((item, fehler == null ? zP : DateTime.MaxValue));
                    } else {
                        DateTime verfügbarBis = zeitpunkt;
                        var fehler = einplaner.Rückwärts(new Einplaner.Ressourcen(new List<FlsRessource> { item }), ref verfügbarBis, FlsFapAg.TsMinuten + FlsFapAg.TpMaxMinuten, out var zP, out var _, false);
                        // Here MinValue places a member that cannot be scheduled last, because the
                        // backward order is descending.
                        forOrderBy.Add((item, fehler == null ? zP : DateTime.MinValue));
                    }
                }

                if (planungsrichtung == Planungsrichtung.Vorwärts) {
                    return forOrderBy.OrderBy(o => o.Verfügbarkeit).Select(s => s.Element).ToList();
                } else {
                    // Backward planning prefers the member that can still finish latest.
                    return forOrderBy.OrderByDescending(o => o.Verfügbarkeit).Select(s => s.Element).ToList();
                }
            }
        }
    }
}
