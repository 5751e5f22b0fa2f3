using System;

namespace PPS.Planung.Terminierung
{
    /// <summary>
    /// Start und Ende eines Arbeitsgangs in einer Terminierung.
    /// </summary>
    public class AgTerminierung
    {
        public AgTerminierung(FaTerminierung Terminierung, int FapAgID, int TechPosID)
        {
            this.FapAgID = FapAgID;
            this.TechPosID = TechPosID;
        }

        public int FapAgID { get; }
        public int TechPosID { get; }
        public DateTime? AgStart { get; set; }
        public DateTime? AgEnde { get; set; }
    }
}
