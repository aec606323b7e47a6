/*
 * Reports an unsupported encoding as a FieldValueException; each constructor passes its arguments
 * straight to the base, the parameterless one using an empty message.
 */
namespace Telrivia.SmaPri
{
    using System;
    using System.Runtime.Serialization;

    public class UnsupportedEncodingException : FieldValueException
    {
        public UnsupportedEncodingException() : base(String.Empty)
        {}

        public UnsupportedEncodingException(string message) : base(message)
        {}

        public UnsupportedEncodingException(string message, Exception innerException) : base(message, innerException)
        {}

        protected UnsupportedEncodingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {}
    }
}
