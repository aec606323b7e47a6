/*
 * Exception type with four constructors that forward to Exception: no arguments gives an empty
 * message, and the protected one restores a serialized instance.
 */
using System;
using System.Runtime.Serialization;

namespace Telrivia.SmaPri
{
	public class FieldValueException : Exception
	{
		#region コンストラクタ

		public FieldValueException()
		: base(String.Empty)
		{
		}

		public FieldValueException(string message)
		: base(message)
		{
		}

		public FieldValueException(string message, Exception innerException)
		: base(message, innerException)
		{
		}

		protected FieldValueException(SerializationInfo info, StreamingContext context)
		: base(info, context)
		{
		}

		#endregion
	}
}
