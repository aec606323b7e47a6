using System.Runtime.CompilerServices;

// The settings tool's device discovery dialog uses the Bluetooth stack and BluetoothDevice's full constructor.
[assembly: InternalsVisibleTo("Telrivia.SmaPri.Driver.Config")]
