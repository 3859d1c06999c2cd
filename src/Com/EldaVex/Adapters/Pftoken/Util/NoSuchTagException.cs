/*
 * An exception that only carries a message, handed to Exception.
 */
using System;

namespace Com.EldaVex.Adapters.Pftoken.Util
{
    public class NoSuchTagException : Exception
    {
        public NoSuchTagException(string message) : base(message)
        {
        }
    }
}
