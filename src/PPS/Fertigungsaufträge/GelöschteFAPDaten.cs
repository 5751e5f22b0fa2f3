namespace PPS.Fertigungsaufträge
{
    /// <summary>
    /// Was von einem gelöschten Arbeitsgang einer Fertigungsauftragsposition für den Druck erhalten bleibt.
    /// </summary>
    public class GelöschteFAPDaten
    {
        public string Nummer { get; set; }
        public string Bezeichnung1 { get; set; }
        public string KurzText { get; set; }
        public decimal ELTA_InSekunden { get; set; }
        public decimal ELTSBearb_InSekunden { get; set; }
        public decimal ELTSMasch_InSekunden { get; set; }
        public decimal ELTW_InSekunden { get; set; }
        public decimal ELTT_InSekunden { get; set; }
    }
}
