/*
 * Progress display with no step count, whose text can be changed; it is IDisposable.
 */
using System;

namespace Daten
{
    public interface IProgressIndefinite : IDisposable
    {
        void SetText(string Text, bool Protokollieren = false);
    }
}
