/*
 * Bar on the planning board, with a deletion flag and optional start and end times.
 */
using System;

namespace WindowsControlLibrary.BaseControls.PlantafelControl
{
    /// <summary>Balken der Plantafel.</summary>
    public interface IDatenElement : IFokusElement
    {
        bool Deleted { get; }
        DateTime? Start { get; }
        DateTime? Ende { get; }
    }
}
