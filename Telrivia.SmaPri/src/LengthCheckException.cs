/*
 * Marks a failed length check as an InputCheckException; the constructors pass their arguments
 * straight to the base, the parameterless one with an empty message.
 */
namespace Telrivia.SmaPri
{
    using System;
    using System.Runtime.Serialization;

    public class LengthCheckException : InputCheckException
    {
        public LengthCheckException() : base(String.Empty)
        {}

        public LengthCheckException(string message) : base(message)
        {}

        public LengthCheckException(string message, Exception innerException) : base(message, innerException)
        {}

        protected LengthCheckException(SerializationInfo info, StreamingContext context) : base(info, context)
        {}
    }
}
