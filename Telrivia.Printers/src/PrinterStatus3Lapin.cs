namespace Telrivia.Printers
{
	/// <summary>
	/// One of structures that holds the printer status: the Status3 reply of the Lapin protocol.
	/// </summary>
	public class PrinterStatus3Lapin : PrinterStatus3
	{
		/// <summary>
		/// Invokes the constructor of this instance.
		/// </summary>
		internal PrinterStatus3Lapin()
		{
		}
	}
}
