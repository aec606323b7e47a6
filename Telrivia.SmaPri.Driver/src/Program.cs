using System.ServiceProcess;

namespace Telrivia.SmaPri.Driver
{
	/// <summary>
	/// SmaPri Driver サービスのエントリポイント。
	/// </summary>
	internal static class Program
	{
		/// <summary>
		/// サービスをサービス コントロール マネージャーに渡します。
		/// </summary>
		private static void Main()
		{
			ServiceBase.Run( new ServiceBase[] { new SmaPriDriverService() } );
		}
	}
}
