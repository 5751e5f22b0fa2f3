using System;
using System.Linq;
using WindowsControlLibrary.Globalization;

namespace WindowsControlLibrary.SpecialControls.Einheiten
{
    /// <summary>
    /// Ein Wert mit Einheit. Rechnen und Vergleichen rechnet den rechten Wert in die Einheit des linken um;
    /// Einheiten verschiedener Kategorien lassen sich nicht umrechnen.
    /// </summary>
    public class WertEinheit
    {
        public decimal Wert { get; set; }
        public Einheit AktEinheit { get; set; }

        public WertEinheit() { }

        public WertEinheit(decimal Wert, Einheit Einheit)
        {
            this.Wert = Wert;
            AktEinheit = Einheit;
        }

        /// <summary>Der Wert in der Einheit Ziel; ohne Einheit auf einer Seite bleibt die Zahl.</summary>
        private decimal WertIn(Einheit Ziel) =>
            AktEinheit == null || Ziel == null || AktEinheit == Ziel ? Wert
            : AktEinheit.Kategorie == Ziel.Kategorie ? Wert * AktEinheit.Faktor / Ziel.Faktor
            : throw new InvalidOperationException(Sprachtools.Translate("{0} lässt sich nicht in {1} umrechnen.", AktEinheit, Ziel));

        public WertEinheit Convert(Einheit Ziel) => new WertEinheit(WertIn(Ziel), Ziel);

        /// <summary>Rechnet diesen Wert in die Einheit Ziel um.</summary>
        public void ConvertTo(Einheit Ziel)
        {
            Wert = WertIn(Ziel);
            AktEinheit = Ziel;
        }

        /// <summary>Wie <see cref="ConvertTo"/>, lässt den Wert aber bei einer anderen Kategorie unverändert.</summary>
        public void ConvertToNoException(Einheit Ziel)
        {
            if (AktEinheit?.Kategorie == Ziel?.Kategorie)
                ConvertTo(Ziel);
        }

        /// <summary>Der Wert in der nächstgrößeren Einheit seiner Kategorie (oder unverändert, wenn es keine gibt).</summary>
        public static WertEinheit UmrechnenGrößereEinheit(WertEinheit Wert)
        {
            var größer = EinheitenTabelle.Einheiten.Where(e => e.Kategorie == Wert.AktEinheit.Kategorie && e.Faktor > Wert.AktEinheit.Faktor)
                                                   .OrderBy(e => e.Faktor).FirstOrDefault();
            return größer == null ? Wert : Wert.Convert(größer);
        }

        /// <summary>Die Zeit in der größten Zeiteinheit, in der sie mindestens 1 ist.</summary>
        public static WertEinheit MinimierteZeitEinheit(decimal Sekunden) => InZeiteinheit(Sekunden, decimal.MaxValue);

        /// <summary>Die Zeit als Text in der größten Zeiteinheit bis zur Einheit mit der ID MaxZeitEinheit, in der sie mindestens 1 ist.</summary>
        public static string Time2String(decimal Sekunden, int MaxZeitEinheit) => InZeiteinheit(Sekunden, EinheitenTabelle.GetEinheitByID(MaxZeitEinheit).Faktor).ToString();

        public static string Time2String(WertEinheit Zeit, int MaxZeitEinheit) => Time2String(Zeit == null ? 0 : Zeit.Wert * Zeit.AktEinheit.Faktor, MaxZeitEinheit);

        private static WertEinheit InZeiteinheit(decimal Sekunden, decimal MaxFaktor)
        {
            var zeiten = EinheitenTabelle.Einheiten.Where(e => e.Kategorie == EinheitKategorie.Zeit).OrderBy(e => e.Faktor).ToList();
            var einheit = zeiten.LastOrDefault(e => e.Faktor <= MaxFaktor && e.Faktor <= Math.Abs(Sekunden)) ?? zeiten[0];
            return new WertEinheit(Sekunden / einheit.Faktor, einheit);
        }

        /// <summary>Der größere Wert; null zählt nicht.</summary>
        public static WertEinheit Max(WertEinheit A, WertEinheit B) => A is null || B > A ? B : A;

        public static WertEinheit operator -(WertEinheit A, WertEinheit B) => new WertEinheit(A.Wert - B.WertIn(A.AktEinheit), A.AktEinheit);

        /// <summary>Das Verhältnis zweier Werte (ohne Einheit); null, wenn ein Wert fehlt oder B null ist.</summary>
        public static WertEinheit operator /(WertEinheit A, WertEinheit B) =>
            A is null || B is null || B.Wert == 0 ? null
            : new WertEinheit((A.AktEinheit?.Kategorie == B.AktEinheit?.Kategorie ? A.WertIn(B.AktEinheit) : A.Wert) / B.Wert, null);

        public static WertEinheit operator /(WertEinheit A, decimal B) => A is null ? null : new WertEinheit(A.Wert / B, A.AktEinheit);
        public static WertEinheit operator *(WertEinheit A, decimal B) => A is null ? null : new WertEinheit(A.Wert * B, A.AktEinheit);
        public static WertEinheit operator *(decimal A, WertEinheit B) => B * A;

        private static int? Vergleich(WertEinheit A, WertEinheit B) => A is null || B is null ? null : A.Wert.CompareTo(B.WertIn(A.AktEinheit));

        public static bool operator >(WertEinheit A, WertEinheit B) => Vergleich(A, B) > 0;
        public static bool operator <(WertEinheit A, WertEinheit B) => Vergleich(A, B) < 0;
        public static bool operator >=(WertEinheit A, WertEinheit B) => Vergleich(A, B) >= 0;
        public static bool operator <=(WertEinheit A, WertEinheit B) => Vergleich(A, B) <= 0;

        /// <summary>Gleich sind zwei Werte derselben Kategorie, die umgerechnet gleich sind.</summary>
        public static bool operator ==(WertEinheit A, WertEinheit B) =>
            A is null ? B is null : B is not null && A.AktEinheit?.Kategorie == B.AktEinheit?.Kategorie && Vergleich(A, B) == 0;

        public static bool operator !=(WertEinheit A, WertEinheit B) => !(A == B);

        public override bool Equals(object obj) => obj is WertEinheit w && this == w;
        public override int GetHashCode() => AktEinheit?.Kategorie.GetHashCode() ?? 0;

        public string ToString(string Format) => (Wert.ToString(Format) + " " + AktEinheit).TrimEnd();
        public override string ToString() => ToString("0.##");
    }
}
