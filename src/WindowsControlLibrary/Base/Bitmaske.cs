using System;

namespace WindowsControlLibrary.Base
{
    /// <summary>Menge von Aufzählungswerten; ein Wert hat das Bit 1 &lt;&lt; ID (siehe <see cref="EnumWrapper.Bit"/>).</summary>
    [Flags]
    public enum Bitmaske : long
    {
    }
}
