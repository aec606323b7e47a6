/*
 * Serializable exception whose message the send-command handler returns in an NG reply. The
 * parameterless constructor sets an empty message, and the protected one supports serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Telrivia.SmaPri.Driver.Printers
{
  [Serializable]
  internal class PrinterConnectionException : Exception
  {
    public PrinterConnectionException()
      : base(string.Empty)
    {
    }

    public PrinterConnectionException(string message)
      : base(message)
    {
    }

    public PrinterConnectionException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    protected PrinterConnectionException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}
