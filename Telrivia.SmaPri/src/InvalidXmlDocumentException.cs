/*
 * Exception type with the usual constructor set: the parameterless one uses an empty message,
 * others forward message and inner exception to Exception, and the protected one supports
 * deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Telrivia.SmaPri
{
	public class InvalidXmlDocumentException : Exception
	{
		#region コンストラクタ

		public InvalidXmlDocumentException()
		: base(String.Empty)
		{
		}

		public InvalidXmlDocumentException(string message)
		: base(message)
		{
		}

		public InvalidXmlDocumentException(string message, Exception innerException)
		: base(message, innerException)
		{
		}

		protected InvalidXmlDocumentException(SerializationInfo info, StreamingContext context)
		: base(info, context)
		{
		}

		#endregion
	}
}
