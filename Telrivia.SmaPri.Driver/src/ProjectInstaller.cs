/*
 * Installs the program as a Windows service named "SmaPriDriver", displayed as "SmaPri Driver",
 * running under the LocalSystem account and starting automatically. The RunInstaller attribute
 * lets installation tools find this class, and the constructor builds both installers.
 */
using System.Configuration.Install;
using System.ServiceProcess;

namespace Telrivia.SmaPri.Driver
{
	/// <summary>
	/// SmaPri 拡張デーモンインストール。
	/// </summary>
	[System.ComponentModel.RunInstaller( true )]
	public class ProjectInstaller : System.Configuration.Install.Installer
	{
		/// <summary>
		/// インストーラーコンテナ
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// サービスプロセスインストーラー。
		/// </summary>
		private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstaller;

		/// <summary>
		/// サービスインストーラー。
		/// </summary>
		private System.ServiceProcess.ServiceInstaller serviceInstaller;

		/// <summary>
		/// Create instance.
		/// </summary>
		public ProjectInstaller()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 使用されているすべてのリソースをクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose( bool disposing )
		{
			// Releases the component container only on an explicit dispose, then lets the base
			// installer clean up.
			if( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Initialize components.
		/// </summary>
		private void InitializeComponent()
		{
			serviceProcessInstaller = new ServiceProcessInstaller();
			serviceInstaller = new ServiceInstaller();

			// serviceProcessInstaller
			serviceProcessInstaller.Account = ServiceAccount.LocalSystem;
			serviceProcessInstaller.Password = null;
			serviceProcessInstaller.Username = null;

			// serviceInstaller
			serviceInstaller.DisplayName = "SmaPri Driver";
			serviceInstaller.ServiceName = "SmaPriDriver";
			serviceInstaller.StartType = ServiceStartMode.Automatic;

			this.Installers.AddRange( 
				new System.Configuration.Install.Installer[] {
						serviceProcessInstaller,
						serviceInstaller
					} );
		}
	}
}
