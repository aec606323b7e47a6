/*
 * Lets the user pick a printer model, choose a destination (a Windows printer driver or a
 * Bluetooth device) and set communication options, exposing each as a property the caller sets
 * before showing the dialog and reads back after OK. The Bluetooth combo box is rebuilt by
 * SetBluetoothDevice from a cached list of bonded devices, filtered by the device-name filter,
 * with the caller's initial address and any requested address added as extra entries. That initial
 * address, kept in mBluetoothDeviceAddressDefaultValue, also drives a warning tooltip shown when
 * the user switches away from an unbonded initial device. The tooltip is created in Shown,
 * measured in its Popup handler and hidden on Move and Resize. On OK, input is validated and
 * repaired, and unbonded entries other than the chosen one are removed before the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using Telrivia.Printers;
using Telrivia.SmaPri.Driver.Config.Properties;
using Telrivia.SmaPri.Driver.Config.Strings;
using Telrivia.SmaPri.Utility;

namespace Telrivia.SmaPri.Driver.Config
{
	/// <summary>
	/// プリンタ設定ダイアログクラスを提供します。
	/// 
	/// <para>Version 0.9.3</para>
	/// </summary>
	public partial class PrinterSettingsDialog : Form
	{
		// ブルートゥース・デバイスアドレス選択変更警告ツールチップ変数群
		private IList<BluetoothDevice> mBondedDevices;
		/// <summary>
		/// Address given to the BluetoothDeviceAddress setter; SetBluetoothDevice keeps it as a
		/// list entry even when it is filtered out or not bonded, and all comparisons with it
		/// ignore case.
		/// </summary>
		private string                 mBluetoothDeviceAddressDefaultValue;
		/// <summary>
		/// Timeout given by the caller; CheckAndRecoverInputValue writes it back into the text box
		/// when the box holds invalid text while disabled.
		/// </summary>
		private int                    mReceiveTimeoutDefaultValue;
		/// <summary>
		/// Whether the previous TextChanged had a selected item; Load sets it to true so the first
		/// edit also runs the tooltip check.
		/// </summary>
		private bool                   mBluetoothDeviceAddressSwitchingCheck;
		/// <summary>
		/// Null until the Shown handler runs, so any tooltip request made before the form is shown
		/// does nothing.
		/// </summary>
		private ToolTip                mBluetoothDeviceSwitchingToolTip;
		/// <summary>
		/// Size.Empty until the first Popup reports the tooltip size; its height places the warning
		/// just above the combo box.
		/// </summary>
		private Size                   mBluetoothDeviceSwitchingToolTipSize;
		/// <summary>
		/// Stays false until a warning is really requested; while false the Popup handler cancels
		/// display, so the Show call in Shown only measures the tooltip.
		/// </summary>
		private bool                   mBluetoothDeviceSwitchingToolTipRequest;

		// プリンタドライバー設定変数群
		private bool mTcCharacterEnabled;

		#region プロパティ

		/// <summary>
		/// プリンタ機種を取得設定します。
		/// 
		/// <para>プリンタ機種を PrinterType 列挙型で取得設定します。</para>
		/// </summary>
		public PrinterType PrinterType
		{
			// Maps the selected display text back to the enum, passing default(PrinterType) as the
			// second argument for the case where nothing usable is selected.
			get
			{
				string text = this.comboBoxPrinterType.SelectedItem as string;
				PrinterType printerType = PrinterTypeConverter.ConvertFromString( text , default( PrinterType ) );
				return printerType;
			}

			set
			{
				ComboBox.ObjectCollection items = this.comboBoxPrinterType.Items;

				// The list is filled with the display text of every enum value on the first set
				// only; later sets reuse it.
				if ( items.Count <= 0 )
				{
					foreach ( PrinterType item in Enum.GetValues( typeof( PrinterType ) ) )
					{
						string text = PrinterTypeConverter.ConvertToString( item );
						items.Add( text );
					}
				}

				{
					string text = PrinterTypeConverter.ConvertToString( value );

					// Text missing from the list is appended first, so the selection always lands
					// on an item.
					if ( items.Contains( text ) == false )
					{
						items.Add( text );
					}

					this.comboBoxPrinterType.SelectedItem = text;
				}
			}
		}

		/// <summary>
		/// プリンタ宛先種別を取得設定します。
		/// 
		/// <para>プリンタドライバーの宛先種別を DestinationType 列挙型で取得設定します。</para>
		/// </summary>
		public DestinationType DestinationType
		{
			get
			{
				DestinationType destinationType;

				// With neither radio button checked the getter falls back to Driver.
				if ( this.radioButtonPrinterDriver.Checked == true )
				{
					destinationType = DestinationType.Driver;
				}
				else if ( this.radioButtonBluetooth.Checked == true )
				{
					destinationType = DestinationType.Bluetooth;
				}
				else
				{
					destinationType = DestinationType.Driver;
				}

				return destinationType;
			}

			set
			{
				// Both buttons are set explicitly; a value that is neither Driver nor Bluetooth
				// leaves both unchecked, which the getter then reports as Driver.
				this.radioButtonPrinterDriver.Checked = ( value == DestinationType.Driver );
				this.radioButtonBluetooth.Checked     = ( value == DestinationType.Bluetooth );
				// Setting Checked from code does not raise the Click handlers, so control
				// enablement is refreshed here.
				this.UpdateDestinationTypeEnabled();
			}
		}

		/// <summary>
		/// Windows プリンタドライバー名を取得設定します。
		/// 
		/// <para>Windows OS に登録されている利用可能なプリンタドライバー名を取得設定します。
		/// プロパティ の取得値は DestinationType が Printer の場合に有効です。</para>
		/// </summary>
		public string PrinterDriverName
		{
			get
			{
				// With nothing selected, SelectedItem is null and the getter returns an empty
				// string instead.
				string name = this.comboBoxPrinterDriverName.SelectedItem as string;

				if ( name == null )
				{
					name = string.Empty;
				}

				return name;
			}

			set
			{
				ComboBox.ObjectCollection items = this.comboBoxPrinterDriverName.Items;

				// Installed driver names are loaded from PrinterDriverSercher on the first set
				// only.
				if ( items.Count <= 0 )
				{
					IList<string> names = PrinterDriverSercher.Get();

					foreach ( string name in names )
					{
						items.Add( name );
					}
				}

				// A null or empty value clears the selection and adds nothing to the list.
				if ( string.IsNullOrEmpty( value ) == true )
				{
					this.comboBoxPrinterDriverName.SelectedItem = null;
					return;
				}

				// A name that is not installed is appended, so a stored setting still appears and
				// can be selected.
				if ( items.Contains( value ) == false )
				{
					items.Add( value );
				}

				this.comboBoxPrinterDriverName.SelectedItem = value;
			}
		}

		/// <summary>
		/// 利用可能なプリンタドライバー名の一覧を取得します。
		/// 
		/// <para>Windows プリンタドライバー名の一覧を取得します。追加の操作により表示されているプリンタドライバー名も含
		/// みます。プロパティ の取得値は DestinationType が Printer の場合に有効です。</para>
		/// </summary>
		public object[] PrinterDriverItems
		{
			get
			{
				ComboBox.ObjectCollection items = this.comboBoxPrinterDriverName.Items;
				// Returns a copy of the list, including names appended by the setter, so callers
				// cannot change the combo box through it.
				object[] drivers = new object[items.Count];
				items.CopyTo( drivers , 0 );
				return drivers;
			}
		}

		/// <summary>
		/// Bluetooth デバイスアドレスを取得設定します。
		/// 
		/// <para>Bluetooth デバイスのアドレスを取得設定します。プロパティ の取得値は DestinationType が Bluetooth の
		/// 場合に有効です。</para>
		/// </summary>
		public string BluetoothDeviceAddress
		{
			get
			{
				string address;
				// Reads only the selected item; typed text that matches no item yields an empty
				// string, which is why the OK handler selects the matching device before closing.
				BluetoothDevice device = this.comboBoxBluetoothDeviceAddress.SelectedItem as BluetoothDevice;

				if ( device == null )
				{
					address = null;
				}
				else
				{
					address = device.Address;
				}

				if ( address == null )
				{
					address = string.Empty;
				}

				return address;
			}

			set
			{
				// Stored before the rebuild so SetBluetoothDevice keeps this address as an entry.
				mBluetoothDeviceAddressDefaultValue = value;
				this.SetBluetoothDevice( value , false );
			}
		}

		/// <summary>
		/// 選択されている Bluetooth デバイスを取得します。
		/// 
		/// <para>選択項目が無い場合は、入力文字列と表示文字列が一致する一覧の項目を返します。</para>
		/// </summary>
		private BluetoothDevice SelectedBluetoothDevice
		{
			get
			{
				// When nothing is selected, the typed text is compared with each item's display
				// text, exactly and case-sensitively, and the first match is returned; no match
				// returns null.
				BluetoothDevice device = this.comboBoxBluetoothDeviceAddress.SelectedItem as BluetoothDevice;

				if ( device == null )
				{
					string text = this.comboBoxBluetoothDeviceAddress.Text;

					foreach ( object item in this.comboBoxBluetoothDeviceAddress.Items )
					{
						string itemText = item.ToString();

						if ( itemText == text )
						{
							device = item as BluetoothDevice;
							break;
						}
					}
				}

				return device;
			}
		}

		/// <summary>
		/// 利用可能な Bluetooth デバイスアドレスの一覧を取得します。
		/// 
		/// <para>Bluetooth デバイスのアドレスの一覧を取得します。プロパティ の取得値は DestinationType が Bluetooth の
		/// 場合に有効です。</para>
		/// </summary>
		public object[] BluetoothDeviceItems
		{
			get
			{
				ComboBox.ObjectCollection items = this.comboBoxBluetoothDeviceAddress.Items;
				object[] addresses = new object[items.Count];
				items.CopyTo( addresses , 0 );
				return addresses;
			}
		}

		/// <summary>
		/// Bluetooth デバイスフィルター使用の有無を取得設定します。
		/// 
		/// <para>Bluetooth デバイスフィルターの使用の有無を取得設定します。プロパティ の取得値は DestinationType が
		/// Bluetooth の場合に有効です。</para>
		/// </summary>
		public bool BluetoothDeviceFilterEnabled
		{
			get
			{
				bool enabled = this.checkBoxBluetoothDeviceFilterEnabled.Checked;
				return enabled;
			}

			set
			{
				this.checkBoxBluetoothDeviceFilterEnabled.Checked = value;
				// Code-set Checked does not raise Click, so the filter text box enablement is
				// synced here.
				this.UpdateBluetoothDeviceFilterStringEnabled();
			}
		}

		/// <summary>
		/// Bluetooth デバイスフィルター文字列を取得設定します。
		/// 
		/// <para>Bluetooth デバイスフィルター文字列を取得設定します。プロパティ の取得値は DestinationType が
		/// Bluetooth の場合に有効です。</para>
		/// </summary>
		public string BluetoothDeviceFilterString
		{
			get
			{
				string filter = this.textBoxBluetoothDeviceFilterString.Text;
				return filter;
			}

			set
			{
				this.textBoxBluetoothDeviceFilterString.Text = value;
			}
		}

		/// <summary>
		/// マルチアイテム送信機能の使用の有無を取得設定します。
		/// 
		/// <para>マルチアイテム送信機能を使用するかどうかを取得設定します。プロパティ の取得値は DestinationType が
		/// Bluetooth の場合に有効です。</para>
		/// </summary>
		public bool MultiItemSending
		{
			get
			{
				bool enabled = this.checkBoxMultiItemSending.Checked;
				return enabled;
			}

			set
			{
				this.checkBoxMultiItemSending.Checked = value;
			}
		}

		/// <summary>
		/// 伝送制御キャラクタ付加の有無を取得設定します。
		/// 
		/// <para>伝送制御キャラクタ(STX, ETX)を付加するかどうかを取得設定します。</para>
		/// </summary>
		public bool TcCharacterEnabled
		{
			get
			{
				return mTcCharacterEnabled;
			}

			set
			{
				// The checkbox is only updated on a real change; UpdateTcCharacterEnabled shows
				// the stored choice unless CRC forces it on.
				bool changed = ( mTcCharacterEnabled != value );
				mTcCharacterEnabled = value;

				if ( changed == true )
				{
					this.UpdateTcCharacterEnabled();
				}
			}
		}

		/// <summary>
		/// CRC 有効の有無を取得設定します。
		/// 
		/// <para>CRC を有効にするかどうかを取得設定します。</para>
		/// </summary>
		public bool CrcEnabled
		{
			get
			{
				bool enabled = this.checkBoxCrcEnabled.Checked;
				return enabled;
			}

			set
			{
				// Comparing before assigning lets a change in CRC state re-evaluate the dependent
				// transmission-control checkbox.
				bool changed = ( this.checkBoxCrcEnabled.Checked != value );
				this.checkBoxCrcEnabled.Checked = value;

				if ( changed == true )
				{
					this.UpdateTcCharacterEnabled();
				}
			}
		}
		
		/// <summary>
		/// プリンタ応答タイムアウトを取得設定します。
		/// 
		/// <para>プリンタ応答タイムアウトをミリ秒単位で取得設定します。プロパティ の取得値は DestinationType が
		/// Bluetooth の場合に有効です。</para>
		/// </summary>
		public int ReceiveTimeout
		{
			get
			{
				// int.Parse throws on empty, non-numeric or overflowing text, so this should be
				// read after OK has validated or repaired the box.
				int timeout = int.Parse( this.textBoxReceiveTimeout.Text , CultureInfo.InvariantCulture );
				return timeout;
			}

			set
			{
				// Remembered as the fallback CheckAndRecoverInputValue restores.
				mReceiveTimeoutDefaultValue = value;
				string text = value.ToString( CultureInfo.InvariantCulture );
				this.textBoxReceiveTimeout.Text = text;
			}
		}

		#endregion

		/// <summary>
		/// PrinterSettingsDialog クラスのインスタンスを初期化します。
		/// </summary>
		public PrinterSettingsDialog()
		{
			InitializeComponent();
			// The designed size becomes the minimum, so the form cannot be shrunk below its
			// layout.
			this.MinimumSize = this.Size;
			// Empty marks the tooltip as not yet measured for the Popup handler.
			mBluetoothDeviceSwitchingToolTipSize = Size.Empty;
			// Applies the initial CRC state to the transmission-control checkbox (both false at
			// this point, so it stays unchecked and enabled).
			this.UpdateTcCharacterEnabled();
		}

		#region イベントハンドラ

		/// <summary>
		/// PrinterSettingsDialog クラスの Load イベントを処理します。
		/// 
		/// <para>ブルートゥース・デバイスアドレスの値を正規化します。</para>
		/// </summary>
		/// <param name="sender">イベント発信元</param>
		/// <param name="e">イベント引数</param>
		private void PrinterSettingsDialog_Load( object sender , EventArgs e )
		{
			try
			{
				// Rebuilds the Bluetooth list once every property is set, so a filter set after
				// the address still takes effect.
				this.SetBluetoothDevice( this.BluetoothDeviceAddress , false );
				// Set after the rebuild so the selection made during Load is not treated as a user
				// switch.
				mBluetoothDeviceAddressSwitchingCheck = true;
			}
			catch ( Exception error )
			{
				MessageBox.Show( error.Message , Application.ProductName , MessageBoxButtons.OK , MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// PrinterSettingsDialog クラスの Shown イベントを処理します。
		/// 
		/// <para>ブルートゥース・デバイスアドレスの選択変更警告ツールチップを生成し、その表示サイズを取得します。</para>
		/// </summary>
		/// <param name="sender">イベント発信元</param>
		/// <param name="e">イベント引数</param>
		private void PrinterSettingsDialog_Shown( object sender , EventArgs e )
		{
			try
			{
				// A new tooltip is created on each Shown; Move, Resize and
				// ShowBluetoothDeviceAddressSwitchingToolTip only act once it exists.
				mBluetoothDeviceSwitchingToolTip = new ToolTip();
				mBluetoothDeviceSwitchingToolTip.IsBalloon = false;
				mBluetoothDeviceSwitchingToolTip.ToolTipIcon = ToolTipIcon.Info;
				mBluetoothDeviceSwitchingToolTip.ToolTipTitle = Messages.UnbondedBluetoothDeviceSwitching;
				mBluetoothDeviceSwitchingToolTip.Popup += new PopupEventHandler( this.BluetoothDeviceAddressSwitchingToolTip_Popup );
				// This show at (0, 0) raises Popup, which records the size and then cancels
				// because no request is pending yet.
				mBluetoothDeviceSwitchingToolTip.Show( Messages.UnbondedBluetoothDeviceNotRetained , this , 0 , 0 , 5000 );
			}
			catch ( Exception error )
			{
				MessageBox.Show( error.Message , Application.ProductName , MessageBoxButtons.OK , MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// PrinterSettingsDialog クラスの Move イベントを処理します。
		/// 
		/// <para>ブルートゥース・デバイスアドレスの選択変更警告メッセージを消去します。</para>
		/// </summary>
		/// <param name="sender">イベント発信元</param>
		/// <param name="e">イベント引数</param>
		private void PrinterSettingsDialog_Move( object sender , EventArgs e )
		{
			try
			{
				if ( mBluetoothDeviceSwitchingToolTip != null )
				{
					// The tooltip sits at a position fixed when it was shown, so it is hidden
					// rather than left behind when the form moves.
					mBluetoothDeviceSwitchingToolTip.Hide( this );
				}
			}
			catch ( Exception error )
			{
				MessageBox.Show( error.Message , Application.ProductName , MessageBoxButtons.OK , MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// PrinterSettingsDialog クラスの Resize イベントを処理します。
		/// 
		/// <para>ブルートゥース・デバイスアドレスの選択変更警告メッセージを消去します。</para>
		/// </summary>
		/// <param name="sender">イベント発信元</param>
		/// <param name="e">イベント引数</param>
		private void PrinterSettingsDialog_Resize( object sender , EventArgs e )
		{
			try
			{
				if ( mBluetoothDeviceSwitchingToolTip != null )
				{
					// Same reason as Move: a resize can shift the combo box away from where the
					// tooltip was placed.
					mBluetoothDeviceSwitchingToolTip.Hide( this );
				}
			}
			catch ( Exception error )
			{
				MessageBox.Show( error.Message , Application.ProductName , MessageBoxButtons.OK , MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// ブルートゥース・デバイスアドレスの選択変更警告ツールチップクラスの popup イベントを処理します。
		/// 
		/// <para>強制表示要求ではない場合には、表示をキャンセルします。</para>
		/// </summary>
		/// <param name="sender">イベント発信元</param>
		/// <param name="e">イベント引数</param>
		private void BluetoothDeviceAddressSwitchingToolTip_Popup( object sender , PopupEventArgs e )
		{
			try
			{
				// Only the first Popup records the size; later ones keep the first measurement.
				if ( mBluetoothDeviceSwitchingToolTipSize.IsEmpty == true )
				{
					mBluetoothDeviceSwitchingToolTipSize = e.ToolTipSize;
				}

				if ( mBluetoothDeviceSwitchingToolTipRequest == false )
				{
					// Cancels the popup while no warning was requested, which suppresses the
					// measuring show made in Shown.
					e.Cancel = true;
				}
			}
			catch ( Exception error )
			{
				MessageBox.Show( error.Message , Application.ProductName , MessageBoxButtons.OK , MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// [プリンタドライバー] ボタンの Click イベントを処理します。
		/// 
		/// <para>プリンタドライバー宛先に関するユーザーインターフェースの使用状態を更新します。</para>
		/// </summary>
		/// <param name="sender">イベント発信元</param>
		/// <param name="e">イベント引数</param>
		private void radioButtonPrinterDriver_Click( object sender , EventArgs e )
		{
			try
			{
				this.UpdateDestinationTypeEnabled();
			}
			catch ( Exception error )
			{
				MessageBox.Show( error.Message , Application.ProductName , MessageBoxButtons.OK , MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// [Bluetooth] ボタンの Click イベントを処理します。
		/// 
		/// <para>Bluetooth 宛先に関するユーザーインターフェースの使用状態を更新します。</para>
		/// </summary>
		/// <param name="sender">イベント発信元</param>
		/// <param name="e">イベント引数</param>
		private void radioButtonBluetooth_Click( object sender , EventArgs e )
		{
			try
			{
				this.UpdateDestinationTypeEnabled();
			}
			catch ( Exception error )
			{
				MessageBox.Show( error.Message , Application.ProductName , MessageBoxButtons.OK , MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// [ブルートゥース・デバイスアドレス] の TextChanged イベントを処理します。
		/// 
		/// <para>デバイスアドレスの変更を監視し、選択変更警告ツールチップの表示を切り替えます。</para>
		/// </summary>
		/// <param name="sender">イベント発信元</param>
		/// <param name="e">イベント引数</param>
		private void comboBoxBluetoothDeviceAddress_TextChanged( object sender , EventArgs e )
		{
			try
			{
				// The check runs when an item is selected now or was selected on the previous
				// change; typing that continues without any match skips it.
				bool selected = ( this.comboBoxBluetoothDeviceAddress.SelectedItem != null );

				if ( ( selected == true ) || ( mBluetoothDeviceAddressSwitchingCheck == true ) )
				{
					this.ShowBluetoothDeviceAddressSwitchingToolTip();
				}

				// Remembers this state for the next TextChanged.
				mBluetoothDeviceAddressSwitchingCheck = selected;
			}
			catch ( Exception error )
			{
				MessageBox.Show( error.Message , Application.ProductName , MessageBoxButtons.OK , MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// [デバイスの検索] ボタンの Click イベントを処理します。
		/// 
		/// <para>Bluetooth デバイスの検索ダイアログを表示し、検索結果を反映します。</para>
		/// </summary>
		/// <param name="sender">イベント発信元</param>
		/// <param name="e">イベント引数</param>
		private void buttonDiscoverBluetoothDevice_Click( object sender , EventArgs e )
		{
			try
			{
				using ( BluetoothDeviceDiscoveryDialog dialog = new BluetoothDeviceDiscoveryDialog() )
				{
					// The filter text is passed only when filtering is enabled; otherwise the
					// discovery dialog gets null.
					if ( this.BluetoothDeviceFilterEnabled == true )
					{
						dialog.DeviceFilterString = this.BluetoothDeviceFilterString;
					}
					else
					{
						dialog.DeviceFilterString = null;
					}

					// Discovery is started before the modal dialog opens.
					dialog.StartToDiscover();
					BluetoothDevice device;
					DialogResult result = dialog.ShowDialog();

					if ( result == DialogResult.OK )
					{
						device = dialog.SelectedDevice;
					}
					else
					{
						device = null;
					}

					if ( device == null )
					{
						// On cancel or no choice the current address is kept, but true still
						// refreshes the bonded-device cache so newly paired devices appear.
						this.SetBluetoothDevice( this.BluetoothDeviceAddress , true );
					}
					else
					{
						// The found device's address is passed with a refresh, so it is matched
						// against fresh bonded data or added as a new entry.
						this.SetBluetoothDevice( device.Address , true );
					}
				}
			}
			catch ( Exception error )
			{
				MessageBox.Show( error.Message , Application.ProductName , MessageBoxButtons.OK , MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// [デバイス名フィルターを使用] の Click イベントを処理します。
		/// 
		/// <para>デバイスフィルターに関するユーザーインターフェースの有効状態を更新します。</para>
		/// </summary>
		/// <param name="sender">イベント発信元</param>
		/// <param name="e">イベント引数</param>
		private void checkBoxBluetoothDeviceFilterEnabled_Click( object sender , EventArgs e )
		{
			try
			{
				// The list is rebuilt with the new filter state before the filter text box
				// enablement changes.
				this.SetBluetoothDevice( this.BluetoothDeviceAddress , false );
				this.UpdateBluetoothDeviceFilterStringEnabled();
			}
			catch ( Exception error )
			{
				MessageBox.Show( error.Message , Application.ProductName , MessageBoxButtons.OK , MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// [デバイスフィルター] の Validating イベントを処理します。
		/// 
		/// <para>テキストボックスの入力値が未入力の場合に初期値を代入します。</para>
		/// </summary>
		/// <param name="sender">イベント発信元</param>
		/// <param name="e">イベント引数</param>
		private void textBoxBluetoothDeviceFilterString_Validating( object sender , CancelEventArgs e )
		{
			try
			{
				// An empty filter is replaced by a fixed default text, and Refresh repaints it at
				// once; Validated then rebuilds the list with it.
				if ( string.IsNullOrEmpty( this.textBoxBluetoothDeviceFilterString.Text ) == true )
				{
					this.textBoxBluetoothDeviceFilterString.Text = "TELRIVIA";
					this.textBoxBluetoothDeviceFilterString.Refresh();
				}
			}
			catch ( Exception error )
			{
				MessageBox.Show( error.Message , Application.ProductName , MessageBoxButtons.OK , MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// [デバイスフィルター] の Validated イベントを処理します。
		/// 
		/// <para>Bluetooth デバイスフィルターの入力値を、一覧に反映します。</para>
		/// </summary>
		/// <param name="sender">イベント発信元</param>
		/// <param name="e">イベント引数</param>
		private void textBoxBluetoothDeviceFilterString_Validated( object sender , EventArgs e )
		{
			try
			{
				// Rebuilds the list with the committed filter text while keeping the current
				// address selected.
				this.SetBluetoothDevice( this.BluetoothDeviceAddress , false );
			}
			catch ( Exception error )
			{
				MessageBox.Show( error.Message , Application.ProductName , MessageBoxButtons.OK , MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// [伝送制御キャラクタ(STX, ETX)付加] の Click イベントを処理します。
		/// 
		/// <para>[伝送制御キャラクタ(STX, ETX)付加] ユーザーインターフェースの状態を監視し、値を更新します。</para>
		/// </summary>
		/// <param name="sender">イベント発信元</param>
		/// <param name="e">イベント引数</param>
		private void checkBoxTcCharacterEnabled_Click( object sender , EventArgs e )
		{
			try
			{
				// Only reachable while the checkbox is enabled, that is with CRC off, so only the
				// user's own choice is stored.
				mTcCharacterEnabled = this.checkBoxTcCharacterEnabled.Checked;
			}
			catch ( Exception error )
			{
				MessageBox.Show( error.Message , Application.ProductName , MessageBoxButtons.OK , MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// [CRC有効] の Click イベントを処理します。
		/// 
		/// <para>[伝送制御キャラクタ(STX, ETX)付加] の表示状態を更新します。</para>
		/// </summary>
		/// <param name="sender">イベント発信元</param>
		/// <param name="e">イベント引数</param>
		private void checkBoxCrcEnabled_Click( object sender , EventArgs e )
		{
			try
			{
				// Turning CRC on forces the transmission-control checkbox on and disables it;
				// turning it off restores the stored choice.
				this.UpdateTcCharacterEnabled();
			}
			catch ( Exception error )
			{
				MessageBox.Show( error.Message , Application.ProductName , MessageBoxButtons.OK , MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// OK ボタンの Click イベントを処理します。
		/// 
		/// <para>ダイアログの入力値が有効かどうかを判定し、有効な場合は OK 復帰し無効な場合は OK 復帰をキャンセルしま
		/// す。</para>
		/// </summary>
		/// <param name="sender">イベント発信元</param>
		/// <param name="e">イベント引数</param>
		private void buttonOK_Click( object sender , EventArgs e )
		{
			try
			{
				// Validation also repairs disabled fields; false leaves the dialog open.
				bool succeeded = this.CheckAndRecoverInputValue();

				if ( succeeded == true )
				{
					BluetoothDevice device = this.SelectedBluetoothDevice;
					BluetoothDevice selectedDevice = this.comboBoxBluetoothDeviceAddress.SelectedItem as
					                                 BluetoothDevice;

					// Text matching an item is turned into a real selection so the
					// BluetoothDeviceAddress getter returns it.
					if ( ( selectedDevice == null ) && ( device != null ) )
					{
						this.comboBoxBluetoothDeviceAddress.SelectedItem = device;
					}

					if ( device == null )
					{
						string text = this.comboBoxBluetoothDeviceAddress.Text;

						if ( string.IsNullOrEmpty( text ) == false )
						{
							// A typed address with no matching item is added as a new entry and
							// selected; the returned device is then exempt from pruning.
							device = this.SetBluetoothDevice( text , false );
						}
					}

					// Entries are collected first and removed afterwards, because removing from
					// Items while enumerating it would fail.
					List<object> devices = new List<object>();

					foreach ( object item in this.comboBoxBluetoothDeviceAddress.Items )
					{
						BluetoothDevice bluetooth = item as BluetoothDevice;

						// Unbonded entries other than the chosen device are dropped, so afterwards
						// BluetoothDeviceItems lists bonded devices plus the selection; an
						// unbonded initial device is kept only if still selected.
						if ( ( bluetooth != null ) && ( bluetooth != device ) && ( bluetooth.IsBonded == false ) )
						{
							devices.Add( item );
						}
					}

					foreach ( object item in devices )
					{
						this.comboBoxBluetoothDeviceAddress.Items.Remove( item );
					}

					// The OK button has no designer DialogResult, so setting it here is what
					// closes the modal form.
					this.DialogResult = DialogResult.OK;
				}
				else
				{
					// None keeps the dialog open for the user to correct the highlighted field.
					this.DialogResult = DialogResult.None;
				}
			}
			catch ( Exception error )
			{
				MessageBox.Show( error.Message , Application.ProductName , MessageBoxButtons.OK , MessageBoxIcon.Error );
			}
		}

		#endregion

		/// <summary>
		/// 現在の状態を検索し、Bluetooth デバイスの選択リストを変更します。
		/// </summary>
		/// <param name="address">対象デバイスのアドレス</param>
		/// <param name="refreshBondedDevices">ペアリング済みデバイス取得直前処理指定フラグ</param>
		/// <returns>対象デバイスに一致する Bluetooth デバイスのインスタンス</returns>
		private BluetoothDevice SetBluetoothDevice( string address , bool refreshBondedDevices )
		{
			// The current selection is captured before Clear below discards it.
			BluetoothDevice selectedDevice = this.SelectedBluetoothDevice;

			// Bonded devices are queried once and then cached; only a refresh request, made after
			// discovery, re-queries them.
			if ( ( mBondedDevices == null ) || ( refreshBondedDevices == true ) )
			{
				mBondedDevices = BluetoothFinder.GetBondedDevices();
			}

			ComboBox.ObjectCollection items = this.comboBoxBluetoothDeviceAddress.Items;
			items.Clear();
			BluetoothDeviceFilter filter = new BluetoothDeviceFilter( this.BluetoothDeviceFilterEnabled ,
			                                                          this.BluetoothDeviceFilterString );

			foreach ( BluetoothDevice device in mBondedDevices )
			{
				bool displayed;

				// The requested address is always listed, even when the filter would hide it; the
				// comparison ignores case.
				if ( string.Compare( address , device.Address , true , CultureInfo.InvariantCulture ) == 0 )
				{
					displayed = true;
				}
				else
				{
					displayed = filter.IsDisplayedDevice( device );
				}

				if ( displayed == true )
				{
					items.Add( device );
				}
			}

			// The caller's initial address is added as an entry when filtering or bonding left it
			// out; anything thrown while doing so is swallowed and the rebuild continues.
			if ( string.IsNullOrEmpty( mBluetoothDeviceAddressDefaultValue ) == false )
			{
				try
				{
					BluetoothDevice device = null;

					foreach ( BluetoothDevice item in items )
					{
						if ( string.Compare( mBluetoothDeviceAddressDefaultValue , item.Address , true ,
						     CultureInfo.InvariantCulture ) == 0 )
						{
							device = item;
							break;
						}
					}

					if ( device == null )
					{
						// A device built from the address alone is added for the caller's initial
						// address.
						device = new BluetoothDevice( mBluetoothDeviceAddressDefaultValue );
						items.Add( device );
					}
				}
				catch
				{
					// 終了
				}
			}

			{
				BluetoothDevice device = null;
				
				// An empty address leaves device null, so the selection below is cleared.
				if ( string.IsNullOrEmpty( address ) == false )
				{
					foreach ( BluetoothDevice item in items )
					{
						if ( string.Compare( address , item.Address , true , CultureInfo.InvariantCulture ) == 0 )
						{
							device = item;
							break;
						}
					}

					if ( device == null )
					{
						// Anything thrown while creating this entry is not caught here and reaches
						// the calling handler's catch.
						device = new BluetoothDevice( address );
						items.Add( device );
					}
				}

				string selectedAddress;

				if ( selectedDevice == null )
				{
					selectedAddress = string.Empty;
				}
				else
				{
					selectedAddress = selectedDevice.Address;
				}

				// When the requested address equals the previous selection, e.g. re-selecting the
				// same device after a filter change, TextChanged is detached so the warning check
				// does not run; a different address selects with the handler attached.
				if ( string.Compare( address , selectedAddress , true , CultureInfo.InvariantCulture ) == 0 )
				{
					this.comboBoxBluetoothDeviceAddress.TextChanged -=
					                                  new EventHandler( this.comboBoxBluetoothDeviceAddress_TextChanged );
					this.comboBoxBluetoothDeviceAddress.SelectedItem = device;
					this.comboBoxBluetoothDeviceAddress.TextChanged +=
					                                  new EventHandler( this.comboBoxBluetoothDeviceAddress_TextChanged );
				}
				else
				{
					this.comboBoxBluetoothDeviceAddress.SelectedItem = device;
				}

				// May return null when the address is empty.
				return device;
			}
		}

		/// <summary>
		/// ブルートゥース・デバイスアドレス変更警告のツールチップ表示を要求します。
		/// </summary>
		private void ShowBluetoothDeviceAddressSwitchingToolTip()
		{
			// Does nothing until Shown has created the tooltip.
			if ( mBluetoothDeviceSwitchingToolTip == null )
			{
				return;
			}

			bool selectedUnbondedDevice = false;
			bool selectedSameDevice = false;

			try
			{
				// With no initial address there is nothing to warn about, so both flags stay false
				// and the tooltip is hidden.
				if ( string.IsNullOrEmpty( mBluetoothDeviceAddressDefaultValue ) == false )
				{
					foreach ( BluetoothDevice item in this.comboBoxBluetoothDeviceAddress.Items )
					{
						if ( string.Compare( mBluetoothDeviceAddressDefaultValue , item.Address , true ,
						                     CultureInfo.InvariantCulture ) == 0 )
						{
							// A bonded initial device stays available after OK, so no warning is
							// needed.
							if ( item.IsBonded == true )
							{
								break;
							}

							selectedUnbondedDevice = true;
							break;
						}
					}

					// Typed text with no matching item is wrapped in a temporary device only for
					// the address comparison.
					BluetoothDevice device = this.SelectedBluetoothDevice;

					if ( device == null )
					{
						string text = this.comboBoxBluetoothDeviceAddress.Text;

						if ( string.IsNullOrEmpty( text ) == false )
						{
							device = new BluetoothDevice( text );
						}
					}

					// Any exception in this block leaves the flags at the values already reached,
					// so the code after the catch decides with those.
					selectedSameDevice = ( string.Compare( device.Address , mBluetoothDeviceAddressDefaultValue ,
					                                       true , CultureInfo.InvariantCulture ) == 0 );
				}
			}
			catch
			{
				// 終了
			}

			// Warns only when the initial device is unbonded and the current choice differs,
			// because OK then removes that device from the list.
			if ( ( selectedUnbondedDevice == true ) && ( selectedSameDevice == false ) )
			{
				// Places the tooltip one tooltip-height above the combo box; e.g. combo at screen
				// (500, 300), height 40 and form at (400, 200) gives (100, 60) relative to the
				// form.
				var position = new Point( 0 , -mBluetoothDeviceSwitchingToolTipSize.Height );
				var location = this.comboBoxBluetoothDeviceAddress.PointToScreen( position );
				var origin = this.Location;
				var x = location.X - origin.X;
				var y = location.Y - origin.Y;

				// Lets the Popup handler show this tooltip instead of cancelling it.
				mBluetoothDeviceSwitchingToolTipRequest = true;
				mBluetoothDeviceSwitchingToolTip.Show( Messages.UnbondedBluetoothDeviceNotRetained , this , x , y ,
				                                       5000 );
			}
			else
			{
				// Any earlier warning is removed when the condition no longer holds.
				mBluetoothDeviceSwitchingToolTip.Hide( this );
			}
		}

		/// <summary>
		/// 宛先種別の選択状態に応じて、他のユーザーインターフェースの有効状態を更新します。
		/// </summary>
		private void UpdateDestinationTypeEnabled()
		{
			// Each destination's controls follow its radio button; the communication group is
			// enabled only for Bluetooth.
			this.comboBoxPrinterDriverName.Enabled           = this.radioButtonPrinterDriver.Checked;
			this.comboBoxBluetoothDeviceAddress.Enabled      = this.radioButtonBluetooth.Checked;
			this.buttonDiscoverBluetoothDevice.Enabled       = this.radioButtonBluetooth.Checked;
			this.checkBoxBluetoothDeviceFilterEnabled.Enabled = this.radioButtonBluetooth.Checked;
			this.UpdateBluetoothDeviceFilterStringEnabled();
			this.groupBoxCommunicationSettings.Enabled = this.radioButtonBluetooth.Checked;
		}

		/// <summary>
		/// デバイスフィルターの使用の有無に応じて、デバイスフィルター文字列の有効状態を更新します。
		/// </summary>
		private void UpdateBluetoothDeviceFilterStringEnabled()
		{
			// The filter text box needs both the Bluetooth destination and the filter checkbox to
			// be enabled.
			this.textBoxBluetoothDeviceFilterString.Enabled = ( this.radioButtonBluetooth.Checked &&
			                                                    this.checkBoxBluetoothDeviceFilterEnabled.Checked );
		}

		/// <summary>
		/// CRC 使用の有無に応じて、伝送制御キャラクタ付加の表示状態を更新します。
		/// </summary>
		private void UpdateTcCharacterEnabled()
		{
			// CRC on disables the transmission-control checkbox and forces it checked; CRC off
			// re-enables it and shows mTcCharacterEnabled.
			this.checkBoxTcCharacterEnabled.Enabled = ( this.checkBoxCrcEnabled.Checked == false );

			if ( this.checkBoxCrcEnabled.Checked == true )
			{
				this.checkBoxTcCharacterEnabled.Checked = true;
			}
			else
			{
				this.checkBoxTcCharacterEnabled.Checked = mTcCharacterEnabled;
			}
		}

		/// <summary>
		/// ダイアログの入力値が有効かどうかを判定し、復帰可能かを返します。
		/// 
		/// <para>入力値が無効で修正可能な場合は、テキストボックス内の文字列を選択状態にしユーザーに修正を促します。</para>
		/// </summary>
		/// <returns>復帰可能な場合は true を、入力値の修正が必要な場合は false を返します。</returns>
		private bool CheckAndRecoverInputValue()
		{
			bool addressSucceeded;
			bool timeoutSucceeded;
			bool succeeded = true;

			try
			{
				// Only typed text that matches no item is parsed; listed items are taken as they
				// are.
				BluetoothDevice device = this.SelectedBluetoothDevice;

				if ( device == null )
				{
					string text = this.comboBoxBluetoothDeviceAddress.Text;

					if ( string.IsNullOrEmpty( text ) == false )
					{
						// The result is discarded; the call is used only to throw on a malformed
						// address.
						BluetoothDevice.StringAddressToNative( text );
					}
				}

				addressSucceeded = true;
			}
			catch
			{
				addressSucceeded = false;

				// The error is reported only if the combo box is enabled; for a driver destination
				// the bad address is recorded and repaired below instead.
				if ( this.comboBoxBluetoothDeviceAddress.Enabled == true )
				{
					MessageBox.Show( ErrorMessages.InvalidBluetoothDeviceAddress , Application.ProductName ,
					                 MessageBoxButtons.OK , MessageBoxIcon.Warning );
					this.comboBoxBluetoothDeviceAddress.SelectAll();
					this.comboBoxBluetoothDeviceAddress.Focus();
					succeeded = false;
				}
			}

			try
			{
				int timeout = int.Parse( this.textBoxReceiveTimeout.Text , CultureInfo.InvariantCulture );

				// Values below 1 are rejected here; non-numeric text and overflow already throw
				// inside int.Parse, e.g. "0" fails here and "abc" fails in the parse.
				if ( ( timeout < 1 ) || ( int.MaxValue < timeout ) )
				{
					throw new ArgumentException();
				}

				timeoutSucceeded = true;
			}
			catch
			{
				timeoutSucceeded = false;

				if ( this.textBoxReceiveTimeout.Enabled == true )
				{
					string format = ErrorMessages.SettingValueOutOfRange;
					string label = this.labelReceiveTimeoutTitle.Text;
					// Fills the out-of-range message with the label text and the range 1 to
					// int.MaxValue.
					string text = string.Format( CultureInfo.InvariantCulture , format , label , 1 , int.MaxValue );
					MessageBox.Show( text , Application.ProductName , MessageBoxButtons.OK , MessageBoxIcon.Warning );
					this.textBoxReceiveTimeout.SelectAll();
					this.textBoxReceiveTimeout.Focus();
					succeeded = false;
				}
			}

			// Repairs run only when no enabled field blocked closing, so they fix only invalid
			// values in disabled controls.
			if ( succeeded == true )
			{
				if ( ( addressSucceeded == false ) &&
				     ( string.IsNullOrEmpty( mBluetoothDeviceAddressDefaultValue ) == false ) )
				{
					// An invalid disabled address falls back to the caller's initial address, or
					// the text is cleared when there is none.
					this.SetBluetoothDevice( mBluetoothDeviceAddressDefaultValue , false );
				}
				else if ( addressSucceeded == false )
				{
					this.comboBoxBluetoothDeviceAddress.Text = string.Empty;
				}

				if ( timeoutSucceeded == false )
				{
					// An invalid disabled timeout is reset to the caller's value, so the
					// ReceiveTimeout getter can parse it.
					this.textBoxReceiveTimeout.Text = mReceiveTimeoutDefaultValue.ToString(
						CultureInfo.InvariantCulture );
				}
			}

			return succeeded;
		}
	}
}
