using System;
using System.Collections.Generic;
using System.Linq;

namespace WindowsControlLibrary.Base
{
    /// <summary>
    /// Grundlage der Aufzählungsklassen: jede Instanz ist ein statischer Wert mit ID und Bezeichnung.
    /// </summary>
    public abstract class EnumWrapper
    {
        private static readonly List<EnumWrapper> alle = new List<EnumWrapper>();

        public int ID { get; }
        public string Bezeichnung { get; }

        /// <summary>Das Bit dieses Werts in einer <see cref="Bitmaske"/> (Filter).</summary>
        public Bitmaske Bit => (Bitmaske)(1L << ID);

        protected EnumWrapper(int ID, string Bezeichnung)
        {
            this.ID = ID;
            this.Bezeichnung = Bezeichnung;
            lock (alle) alle.Add(this);
        }

        /// <summary>Der Wert des Typs T mit dieser ID, null wenn es keinen gibt.</summary>
        public static T GetByID<T>(int id) where T : EnumWrapper
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);
            lock (alle) return alle.OfType<T>().FirstOrDefault(w => w.ID == id);
        }

        /// <summary>Alle Werte des Typs T.</summary>
        public static List<T> GetAll<T>() where T : EnumWrapper
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);
            lock (alle) return alle.OfType<T>().ToList();
        }

        public override string ToString() => Bezeichnung;
    }
}
