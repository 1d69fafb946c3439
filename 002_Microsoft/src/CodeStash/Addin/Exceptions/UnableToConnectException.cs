/*
 * An exception that takes no arguments and always carries the resource string
 * Messages.UnableToConnectMessage as its message.
 */
using System;
using CodeStash.Addin.Resources;

namespace CodeStash.Addin.Exceptions
{
    public class UnableToConnectException : Exception
    {
        public UnableToConnectException()
            : base(Messages.UnableToConnectMessage)
        {
        }
    }
}
