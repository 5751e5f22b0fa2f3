using System;

namespace Daten
{
    public static class Util
    {
        public static DateTime Max(DateTime A, DateTime B) => A > B ? A : B;
        public static DateTime Min(DateTime A, DateTime B) => A < B ? A : B;

        /// <summary>Das spätere Datum; null zählt nicht.</summary>
        public static DateTime? Max(DateTime? A, DateTime? B) => A == null ? B : B == null ? A : Max(A.Value, B.Value);

        /// <summary>Das frühere Datum; null zählt nicht.</summary>
        public static DateTime? Min(DateTime? A, DateTime? B) => A == null ? B : B == null ? A : Min(A.Value, B.Value);
    }
}
