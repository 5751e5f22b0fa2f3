using System;

namespace PPS.Ressourcen.Kapazitätsübersicht
{
    /// <summary>
    /// Objekt für den Aufruf im DetailPanel
    /// </summary>
    public class Kapazitätswerte
    {
        #region Konstruktor
        /// <summary>
        /// Sets nothing, so each value keeps its default until the caller assigns it: the four
        /// DateTime properties hold DateTime.MinValue, the int properties hold 0,
        /// Arbeitsgangbezeichnung is null and FertigungsauftragsTyp holds the enum's zero value. A
        /// reader cannot tell an unset count from a real 0. Nothing checks that DateVon comes
        /// before DateBis or that Schichtbeginn comes before Schichtende.
        /// </summary>
        public Kapazitätswerte()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Property DateVon
        /// </summary>
        /// <value>Wert für DateVon</value>
        public DateTime DateVon { get; set; }
        /// <summary>
        /// Property DateBis
        /// </summary>
        /// <value>Wert für DateBis</value>
        public DateTime DateBis { get; set; }
        /// <summary>
        /// Property Schichtbeginn
        /// </summary>
        /// <value>Wert für Schichtbeginn</value>
        public DateTime Schichtbeginn { get; set; }
        /// <summary>
        /// Property Schichtende
       /// </summary>
        /// <value>Wert für Schichtende</value>
        public DateTime Schichtende { get; set; }
        /// <summary>
        /// Property SollTagesKapa
        /// </summary>
        /// <value>Wert für SollTagesKapa</value>
        public int SollTagesKapa { get; set; }
        /// <summary>
        /// Property SollExtraKapa
        /// </summary>
        /// <value>Wert für SollExtraKapa</value>
        public int SollExtraKapa { get; set; }
        /// <summary>
        /// Property IstGesamtKapa
        /// </summary>
        /// <value>Wert für IstGesamtKapa</value>
        public int IstGesamtKapa { get; set; }
        /// <summary>
        /// Property TeilTagesAuslastungsMinuten
        /// </summary>
        /// <value>Wert für TeilTagesAuslastungsMinuten</value>
        public int TeilTagesAuslastungsMinuten { get; set; }
        /// <summary>
        /// Property FertigungsauftragsNr
        /// </summary>
        /// <value>Wert für FertigungsauftragsNr</value>
        public int FertigungsauftragsNr { get; set; }
        /// <summary>
        /// Property FertigungsauftragsTyp
        /// </summary>
        /// <value>Wert für FertigungsauftragsTyp</value>
        public WindowsControlLibrary.Interfaces.FertigungsauftragArt FertigungsauftragsTyp { get; set; }
        /// <summary>
        /// Property Arbeitsgangbezeichnung
        /// </summary>
        /// <value>Wert für Arbeitsgangbezeichnung</value>
        public string Arbeitsgangbezeichnung { get; set; }
        #endregion

    }//class
}//ns
