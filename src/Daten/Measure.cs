/*
 * Times a code section with a Stopwatch started when the span is created, and on Dispose writes
 * the name, optional details and elapsed milliseconds to Trace; MeasureSpan wraps a function call
 * in such a span and returns its result.
 */
using System;
using System.Diagnostics;

namespace Daten
{
    /// <summary>Misst die Dauer eines Abschnitts und schreibt sie in die Ablaufverfolgung (Trace).</summary>
    public static class Measure
    {
        public static IDisposable UsingSpan(string Name, Func<string> Details = null) => new Spanne(Name, Details);

        public static T MeasureSpan<T>(Func<T> Funktion, string Name)
        {
            using (UsingSpan(Name))
                return Funktion();
        }

        private class Spanne : IDisposable
        {
            private readonly Stopwatch uhr = Stopwatch.StartNew();
            private readonly string name;
            private readonly Func<string> details;

            public Spanne(string Name, Func<string> Details)
            {
                name = Name;
                details = Details;
            }

            /// <summary>
            /// Details are evaluated only here, so their text is built after the measured work.
            /// </summary>
            public void Dispose() => Trace.WriteLine($"{name} {details?.Invoke()}: {uhr.ElapsedMilliseconds} ms");
        }
    }
}
