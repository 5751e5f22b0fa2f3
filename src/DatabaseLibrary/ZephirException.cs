/*
 * Common base exception that carries only a message; the specific failures derive from it.
 */
using System;

namespace DatabaseLibrary
{
    public class ZephirException : Exception
    {
        public ZephirException(string Meldung) : base(Meldung) { }
    }
}
