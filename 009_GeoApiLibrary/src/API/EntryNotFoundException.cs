/*
 * Signals a reply with no match; the OpenStreetMap parsers turn it into null.
 */
using System;

namespace GeoApiLibrary.API
{
    internal class EntryNotFoundException : Exception
    {
        public EntryNotFoundException()
        {
        }
    }
}
