using System;
using Telrivia.Printers.Strings;

namespace Telrivia.Printers
{
	/// <summary>Exception thrown when the printer answers NAK.</summary>
	public class PrinterErrorException : Exception
	{
		/// <summary>Initializes a new instance of the PrinterErrorException class.</summary>
		public PrinterErrorException() : base(ExceptionMessages.PrinterError) { }

		/// <summary>Initializes a new instance of the PrinterErrorException class with a specified error message.</summary>
		public PrinterErrorException(string message) : base(message) { }

		/// <summary>Initializes a new instance of the PrinterErrorException class with a specified error message and the inner exception.</summary>
		public PrinterErrorException(string message, Exception innerException) : base(message, innerException) { }
	}
}
