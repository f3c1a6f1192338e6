/*
 * Defines the exception type for this communication layer; its three constructors only pass an
 * optional message and inner exception on to ApplicationException.
 */
namespace Evdarex.C5100.Communication
{
    using System;

    /// <summary>
    /// Summary for C5100CommException.
    /// </summary>
    public class C5100CommException : System.ApplicationException
    {
        public C5100CommException()
        {
        }

        public C5100CommException(string message)
            : base(message)
        {
        }

        public C5100CommException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
