/*
 * Holds two string constants, "online" and "offline", for marking folder state.
 */
using System;

namespace com.rendaria.lorroria.security
{
    public class FolderState
    {
        public const String Online = "online";
        public const String Offline = "offline";
    }
}
