using System;

namespace Daten
{
    public interface IProgressIncrement : IDisposable
    {
        /// <summary>Beginnt den nächsten Schritt.</summary>
        void BeginIncrement(string Text);
    }
}
