/*
 * Configuration window for a local printing service. It reads the service through a
 * ServiceController and a WMI Win32_Service object, shows its status, startup mode, server URL,
 * log level and printer choice, and writes edits back. Printer settings are kept as two copies of
 * a value-type struct, the last applied state and the edited state. Apply compares them to decide
 * whether to post the edits to the running service over HTTP on localhost or to store them in
 * UserDefaults. Server settings and the user-permission flags are written only when the process
 * runs as administrator, and a one-second timer keeps the service buttons in step with the service
 * state.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Management;
using System.Net;
using System.Reflection;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Telrivia.Printers;
using Telrivia.SmaPri.Utility;
using Encoding = System.Text.Encoding;
using SystemIcons = System.Drawing.SystemIcons;

namespace Telrivia.SmaPri.Driver.Config
{
    /// <summary>
    /// Every handler in this form catches exceptions and reports them in a message box, so a
    /// failing WMI, service or HTTP call leaves the window open. The editable state lives in the
    /// fields below, and the Show methods copy it into the controls.
    /// </summary>
    public class MainWindow : Form
    {
        /// <summary>
        /// Settings store. The constructor reads the printer fields from it, and Apply writes the
        /// printer fields and, for administrators, the server fields back to it.
        /// </summary>
        private UserDefaults mUserDefaults;
        /// <summary>
        /// WMI object for the service. It is null when the query fails or does not find exactly one
        /// match; null disables the startup-mode combo box and makes ServiceStartMode read as
        /// Unknown.
        /// </summary>
        private ManagementObject mServiceManagementObject;
        /// <summary>
        /// True when the current Windows principal is in the built-in Administrators role. It gates
        /// every server-setting write, the service control buttons, the event log button and the
        /// fallback that stores printer settings locally.
        /// </summary>
        private Boolean mIsAdministrator;
        /// <summary>
        /// Controller for the named service, or null when no installed service has that name. The
        /// service buttons can only be clicked after UpdateServiceStatus enables them, which it
        /// does only for a non-null controller.
        /// </summary>
        private ServiceController mServiceController;
        /// <summary>
        /// Printer settings as last applied. Apply overwrites it with the edited copy; the printer
        /// dialog's Apply check and the test print warning compare against it.
        /// </summary>
        private PrinterSettings mOldPrinterSettings;
        /// <summary>
        /// Edited printer settings. It starts as a copy of the applied state, and struct assignment
        /// copies every field, so later edits never reach mOldPrinterSettings. The printer combo
        /// box and the printer settings dialog change it.
        /// </summary>
        private PrinterSettings mNewPrinterSettings;
        /// <summary>
        /// Bluetooth entry that ShowPrinter last selected in the combo box, or null. The selection
        /// handler reads it to decide whether switching away shows the unbonded-device tooltip.
        /// </summary>
        private BluetoothDevice mPreviousBluetoothDevice;
        /// <summary>
        /// Tooltip created in the Shown handler. It is null before that, and the Move, Resize and
        /// selection handlers check for null.
        /// </summary>
        private ToolTip mBluetoothDeviceSwitchingToolTip;
        /// <summary>
        /// Tooltip size captured from the first Popup event. Its height is used to place later
        /// tooltips just above the printer combo box.
        /// </summary>
        private System.Drawing.Size mBluetoothDeviceSwitchingToolTipSize;
        /// <summary>
        /// False until the printer combo box requests a real tooltip. While it is false, the Popup
        /// handler cancels every display, so the first Show only measures the tooltip.
        /// </summary>
        private Boolean mBluetoothDeviceSwitchingToolTipRequest;

        /// <summary>
        /// Gathers everything the window needs before Load: the defaults, the WMI object, the
        /// administrator flag, the service controller and the applied printer settings. The
        /// principal policy must be set before Thread.CurrentPrincipal is read; under the default
        /// policy the current principal is not a WindowsPrincipal and the cast would fail.
        /// </summary>
        public MainWindow()
        {
            // Builds the controls first, because the minimum size and the warning icon below read
            // control sizes.
            this.InitializeComponent();

            // 最小サイズ
            this.MinimumSize = this.Size;

            // ユーザー既定値
            this.mUserDefaults = UserDefaults.StandardUserDefaults;

            // サービスのプロパティ
            this.mServiceManagementObject = GetServiceManagementObject();

            // 管理者での実行かどうか
            AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
            var principal = (WindowsPrincipal) Thread.CurrentPrincipal;
            this.mIsAdministrator = principal.IsInRole(WindowsBuiltInRole.Administrator);

            // UserDefaults の更新
            if (this.mIsAdministrator == true)
            {
                // Only administrators run Upgrade on the stored defaults; for a standard user they
                // stay as they are.
                this.mUserDefaults.Upgrade();
            }

            // 警告アイコン
            var warning = new System.Drawing.Icon(SystemIcons.Exclamation, this.pictureBoxWarning.Size);
            // The system exclamation icon is requested at the picture box's size before
            // conversion, so the 16 by 16 stretched box shows it without rescaling.
            this.pictureBoxWarning.Image = warning.ToBitmap();

            // サービスコントローラ
            ServiceController[] controllers = ServiceController.GetServices();
            // Linear search over all installed services. If none matches, mServiceController stays
            // null, and the status display, test print and Apply treat the service as not
            // registered.
            foreach (ServiceController controller in controllers)
            {
                if (controller.ServiceName == "SmaPriDriver")
                {
                    this.mServiceController = controller;
                    break;
                }
            }

            // プリンタの現在設定
            this.mOldPrinterSettings = new PrinterSettings();
            // Copies each stored printer field into the struct. A field added to PrinterSettings
            // must also be added here, in both copy blocks of buttonPrinterSettings_Click, in
            // Apply's request and in Apply's write-back, or edits to it are lost.
            this.mOldPrinterSettings.PrinterType = this.mUserDefaults.PrinterType;
            this.mOldPrinterSettings.DestinationType = this.mUserDefaults.DestinationType;
            this.mOldPrinterSettings.PrinterDriverName = this.mUserDefaults.PrinterDriverName;
            this.mOldPrinterSettings.BluetoothDeviceAddress = this.mUserDefaults.BluetoothDeviceAddress;
            this.mOldPrinterSettings.BluetoothDeviceFilterEnabled = this.mUserDefaults.BluetoothDeviceFilterEnabled;
            this.mOldPrinterSettings.BluetoothDeviceFilterString = this.mUserDefaults.BluetoothDeviceFilterString;
            this.mOldPrinterSettings.MultiItemSending = this.mUserDefaults.MultiItemSending;
            this.mOldPrinterSettings.TcCharacterEnabled = this.mUserDefaults.TcCharacterEnabled;
            this.mOldPrinterSettings.CrcEnabled = this.mUserDefaults.CrcEnabled;
            this.mOldPrinterSettings.ReceiveTimeout = this.mUserDefaults.ReceiveTimeout;

            // プリンタの新規設定
            this.mNewPrinterSettings = this.mOldPrinterSettings;

            // Bluetooth デバイスを切り替えられないことをお知らせする先取りツールチップのサイズ
            this.mBluetoothDeviceSwitchingToolTipSize = System.Drawing.Size.Empty;
        }

        /// <summary>
        /// Reads and writes the service start type through WMI. The getter matches the StartMode
        /// string case-insensitively against the enum names: "Auto" gives Auto, while null, empty
        /// or unmatched text gives Unknown, as does a null WMI object.
        /// </summary>
        private Win32ServiceStartMode ServiceStartMode
        {
            get
            {
                string startModeString;
                if (this.mServiceManagementObject != null)
                {
                    // Get re-reads the instance from WMI; without it the property would keep the
                    // value from the original query and miss later changes, including one made by
                    // the setter.
                    this.mServiceManagementObject.Get();
                    startModeString = this.mServiceManagementObject["StartMode"] as string;
                }
                else
                {
                    startModeString = null;
                }

                Win32ServiceStartMode startMode = Win32ServiceStartMode.Unknown;
                if (String.IsNullOrEmpty(startModeString) == false)
                {
                    foreach (Win32ServiceStartMode mode in Enum.GetValues(typeof(Win32ServiceStartMode)))
                    {
                        string modeString = Enum.GetName(typeof(Win32ServiceStartMode), mode);
                        // Uses an invariant, case-insensitive comparison, so the casing WMI
                        // returns does not matter.
                        if (String.Compare(modeString, startModeString, true, CultureInfo.InvariantCulture) == 0)
                        {
                            startMode = mode;
                            break;
                        }
                    }
                }

                return startMode;
            }
            // Does nothing when the requested mode equals the current one or is Unknown. Otherwise
            // it calls the WMI ChangeStartMode method and turns a nonzero return code into
            // Win32ServiceChangeStartModeException.
            set
            {
                Win32ServiceStartMode currentStartMode = this.ServiceStartMode;
                if ((currentStartMode != value) && (value != Win32ServiceStartMode.Unknown))
                {
                    string modeString = Enum.GetName(typeof(Win32ServiceStartMode), value);
                    // Win32_Service reports the automatic start type as "Auto", but
                    // ChangeStartMode expects "Automatic". Only that name is rewritten; Manual and
                    // Disabled pass through unchanged.
                    if (modeString == "Auto")
                    {
                        modeString = "Automatic";
                    }
                    object[] param = {modeString};
                    // The method returns a uint status where 0 means success; the boxed result is
                    // unboxed as UInt32.
                    uint errorCode = (UInt32)this.mServiceManagementObject.InvokeMethod("ChangeStartMode", param);
                    if (errorCode != 0)
                    {
                        throw new Win32ServiceChangeStartModeException(errorCode);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the controls once the form exists. ShowServerSettings must run before
        /// ShowServerPort and ShowPrinter: ShowServerPort reads the protocol and port controls it
        /// fills, and ShowPrinter reads the permission check boxes it sets from the stored
        /// defaults.
        /// </summary>
        private void MainWindow_Load(Object sender, EventArgs e)
        {
            try
            {
                // サーバー
                this.UpdateServiceStatus();
                this.ShowServerSettings();
                this.ShowServerPort();

                // プリンタ
                this.ShowPrinter(null, null);

                // バージョン情報
                this.ShowVersion();

                // イベントビューア
                buttonLog.Enabled = mIsAdministrator;
            }
            catch (Exception ex)
            {
                // Any failure while filling the window is reported here. Controls filled before
                // the failure keep their new values, and the rest keep their designer text.
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Creates the tooltip and shows it once at the form's corner for 5000 ms. The request flag
        /// is still false, so the Popup handler records the tooltip's size and cancels the display,
        /// and the user sees nothing.
        /// </summary>
        private void MainWindow_Shown(Object sender, EventArgs e)
        {
            try
            {
                // Bluetooth デバイスを切り替えられないことをお知らせする先取りツールチップ
                this.mBluetoothDeviceSwitchingToolTip = new ToolTip();
                this.mBluetoothDeviceSwitchingToolTip.IsBalloon = false;
                this.mBluetoothDeviceSwitchingToolTip.ToolTipIcon = ToolTipIcon.Info;
                this.mBluetoothDeviceSwitchingToolTip.ToolTipTitle = Telrivia.SmaPri.Driver.Config.Strings.Messages.UnbondedBluetoothDeviceSwitching;
                // The Popup handler must be attached before the first Show so that this measuring
                // call reaches it.
                this.mBluetoothDeviceSwitchingToolTip.Popup += BluetoothDeviceAddressSwitchingToolTip_Popup;
                this.mBluetoothDeviceSwitchingToolTip.Show(Telrivia.SmaPri.Driver.Config.Strings.Messages.UnbondedBluetoothDeviceNotRetained, this, 0, 0, 5000);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Hides the tooltip while the form moves, since its position was computed from the form's
        /// location at the time it was shown.
        /// </summary>
        private void MainWindow_Move(Object sender, EventArgs e)
        {
            try
            {
                // ツールチップをいったん隠す
                if (mBluetoothDeviceSwitchingToolTip != null)
                {
                    mBluetoothDeviceSwitchingToolTip.Hide(this);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The tooltip's offset was computed for the old layout, so it is hidden on resize just as
        /// on move.
        /// </summary>
        private void MainWindow_Resize(Object sender, EventArgs e)
        {
            try
            {
                // ツールチップをいったん隠す
                if (mBluetoothDeviceSwitchingToolTip != null)
                {
                    mBluetoothDeviceSwitchingToolTip.Hide(this);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Runs before each display of the tooltip. It keeps the first reported size for
        /// positioning and cancels every display until a real request is made. Once the selection
        /// handler sets the request flag, nothing here clears it again.
        /// </summary>
        private void BluetoothDeviceAddressSwitchingToolTip_Popup(Object sender, PopupEventArgs e)
        {
            try
            {
                // The size field starts as Size.Empty from the constructor, so only the first
                // popup's size is stored.
                if (mBluetoothDeviceSwitchingToolTipSize.IsEmpty == true)
                {
                    // 最初のサイズを取得
                    this.mBluetoothDeviceSwitchingToolTipSize = e.ToolTipSize;
                }

                if (this.mBluetoothDeviceSwitchingToolTipRequest == false)
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Validates the server settings tab when the user leaves it and cancels the tab change on
        /// bad input. Apply relies on this: it validates only while that tab is still selected,
        /// because values behind a hidden tab have already passed here.
        /// </summary>
        private void tabControl_Deselecting(Object sender, TabControlCancelEventArgs e)
        {
            try
            {
                // Checks e.Cancel first, so a change already cancelled elsewhere is left alone.
                if ((e.Cancel == false) && (e.TabPage == this.tabPageServerSettings))
                {
                    // ポート番号のチェック
                    bool recoverResult = this.CheckAndRecoverServerPort();
                    if (recoverResult == true)
                    {
                        // Rebuilds the URL label on the status tab from the port text, which may
                        // have been edited or restored by the check.
                        this.ShowServerPort();
                    }
                    else
                    {
                        // Keeps the user on the tab and selects the bad text for correction.
                        e.Cancel = true;

                        comboBoxServerPort.SelectAll();
                        comboBoxServerPort.Focus();
                    }
                }
                
                // The path is checked only after the port has passed, so at most one warning
                // appears per tab change.
                if ((e.Cancel == false) && (e.TabPage == this.tabPageServerSettings))
                {
                    // 設定ファイルパスのチェック
                    bool checkResult = this.CheckAndRecoverImportSettingsFilePath();
                    if (checkResult == false)
                    {
                        e.Cancel = true;

                        textBoxImportSettingsFileLocation.SelectAll();
                        textBoxImportSettingsFileLocation.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Fires every 1000 ms, the interval set in InitializeComponent. The status text and
        /// buttons therefore follow changes made outside this window, and re-enable buttons
        /// disabled by the clicks below.
        /// </summary>
        private void timerServiceStatus_Tick(Object sender, EventArgs e)
        {
            try
            {
                this.UpdateServiceStatus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonServiceStart_Click(Object sender, EventArgs e)
        {
            try
            {
                // Disabled at once so a second click cannot send another request; the next timer
                // tick sets the button from the real status.
                this.buttonServiceStart.Enabled = false;

                this.mServiceController.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonServiceStop_Click(Object sender, EventArgs e)
        {
            try
            {
                // Same pattern as Start: disabled until the next status update recomputes it.
                this.buttonServiceStop.Enabled = false;

                this.mServiceController.Stop();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonServicePause_Click(Object sender, EventArgs e)
        {
            try
            {
                // Same pattern as Start: disabled until the next status update recomputes it.
                this.buttonServicePause.Enabled = false;

                this.mServiceController.Pause();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonServiceContinue_Click(Object sender, EventArgs e)
        {
            try
            {
                // Same pattern as Start: disabled until the next status update recomputes it.
                this.buttonServiceContinue.Enabled = false;

                this.mServiceController.Continue();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Stores the chosen printer in the edited settings according to the destination type. A
        /// null or empty selection leaves the stored value unchanged. Apply is enabled even when
        /// the same item is chosen again.
        /// </summary>
        private void comboBoxPrinter_SelectionChangeCommitted(Object sender, EventArgs e)
        {
            try
            {
                switch (this.mNewPrinterSettings.DestinationType)
                {
                    case DestinationType.Driver:
                    {
                        // Driver mode lists plain strings; the as-cast yields null for anything
                        // else, which is then ignored.
                        var printerDriverName = this.comboBoxPrinter.SelectedItem as String;
                        if (String.IsNullOrEmpty(printerDriverName) == false)
                        {
                            this.mNewPrinterSettings.PrinterDriverName = printerDriverName;
                        }
                    }
                        break;
                    case DestinationType.Bluetooth:
                    {
                        // Bluetooth デバイスのアドレス
                        var bluetoothDevice = this.comboBoxPrinter.SelectedItem as BluetoothDevice;
                        if (bluetoothDevice != null)
                        {
                            this.mNewPrinterSettings.BluetoothDeviceAddress = bluetoothDevice.Address;
                        }

                        // Bluetooth デバイスを切り替えられないことをお知らせするツールチップ
                        if (this.mBluetoothDeviceSwitchingToolTip != null)
                        {
                            // True only when a previous device exists and reports that it is not
                            // bonded, so a null previous device never shows the tooltip.
                            var oldDeviceIsUnbonded = (this.mPreviousBluetoothDevice != null) ? this.mPreviousBluetoothDevice.IsBonded == false : false;
                            // True when both are non-null and the selection equals the previous
                            // device under BluetoothDevice's == operator.
                            var deviceIsChanged = (this.mPreviousBluetoothDevice != null)
                                                  && (bluetoothDevice != null)
                                                  && (this.mPreviousBluetoothDevice == bluetoothDevice);
                            // Shows the tooltip when the previous device was unbonded and the new
                            // selection is not equal to it, or is null. Otherwise any visible
                            // tooltip is hidden.
                            if (oldDeviceIsUnbonded && (deviceIsChanged == false))
                            {
                                // The negative measured height puts the tooltip's top edge that
                                // far above the combo box's top-left corner.
                                var toolTipPoint = new System.Drawing.Point(0, -this.mBluetoothDeviceSwitchingToolTipSize.Height);
                                var comboBoxPoint = this.comboBoxPrinter.PointToScreen(toolTipPoint);
                                var selfPoint = this.Location;
                                // The screen point minus the form's screen location gives an
                                // offset from the form. Example: height 40, combo box corner at
                                // screen (500, 300) and form at (400, 200) give point (500, 260)
                                // and offset (100, 60).
                                var x = comboBoxPoint.X - selfPoint.X;
                                var y = comboBoxPoint.Y - selfPoint.Y;
                                // Set before Show so the Popup handler lets this display through.
                                this.mBluetoothDeviceSwitchingToolTipRequest = true;
                                this.mBluetoothDeviceSwitchingToolTip.Show(Telrivia.SmaPri.Driver.Config.Strings.Messages.UnbondedBluetoothDeviceNotRetained, this, x, y, 5000);
                            }
                            else
                            {
                                this.mBluetoothDeviceSwitchingToolTip.Hide(this);
                            }
                        }
                    }
                        break;
                }

                this.buttonApply.Enabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Edits printer settings in a modal dialog. Fields are copied in from the edited copy and,
        /// on OK, copied back; Apply is enabled only when the result differs from the applied
        /// settings.
        /// </summary>
        private void buttonPrinterSettings_Click(Object sender, EventArgs e)
        {
            try
            {
                using (var dialog = new PrinterSettingsDialog())
                {
                    dialog.PrinterType = this.mNewPrinterSettings.PrinterType;
                    dialog.DestinationType = this.mNewPrinterSettings.DestinationType;
                    dialog.PrinterDriverName = this.mNewPrinterSettings.PrinterDriverName;
                    dialog.BluetoothDeviceAddress = this.mNewPrinterSettings.BluetoothDeviceAddress;
                    dialog.BluetoothDeviceFilterEnabled = this.mNewPrinterSettings.BluetoothDeviceFilterEnabled;
                    dialog.BluetoothDeviceFilterString = this.mNewPrinterSettings.BluetoothDeviceFilterString;
                    dialog.MultiItemSending = this.mNewPrinterSettings.MultiItemSending;
                    dialog.TcCharacterEnabled = this.mNewPrinterSettings.TcCharacterEnabled;
                    dialog.CrcEnabled = this.mNewPrinterSettings.CrcEnabled;
                    dialog.ReceiveTimeout = this.mNewPrinterSettings.ReceiveTimeout;
                    DialogResult result = dialog.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        this.mNewPrinterSettings.PrinterType = dialog.PrinterType;
                        this.mNewPrinterSettings.DestinationType = dialog.DestinationType;
                        this.mNewPrinterSettings.PrinterDriverName = dialog.PrinterDriverName;
                        this.mNewPrinterSettings.BluetoothDeviceAddress = dialog.BluetoothDeviceAddress;
                        this.mNewPrinterSettings.BluetoothDeviceFilterEnabled = dialog.BluetoothDeviceFilterEnabled;
                        this.mNewPrinterSettings.BluetoothDeviceFilterString = dialog.BluetoothDeviceFilterString;
                        this.mNewPrinterSettings.MultiItemSending = dialog.MultiItemSending;
                        this.mNewPrinterSettings.TcCharacterEnabled = dialog.TcCharacterEnabled;
                        this.mNewPrinterSettings.CrcEnabled = dialog.CrcEnabled;
                        this.mNewPrinterSettings.ReceiveTimeout = dialog.ReceiveTimeout;

                        // Compares every struct field, so pressing OK without a real change leaves
                        // the Apply button as it was.
                        if (this.mNewPrinterSettings != this.mOldPrinterSettings)
                        {
                            this.buttonApply.Enabled = true;
                        }
                    }

                    // Runs on any dialog result and rebuilds the combo box from the dialog's
                    // driver and device item lists. When a list is null, ShowPrinter enumerates
                    // drivers or bonded devices itself.
                    this.ShowPrinter(dialog.PrinterDriverItems, dialog.BluetoothDeviceItems);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sends a fixed test job to the running service over HTTP and reports the outcome. The job
        /// text includes the service's product version, the operating system and the current local
        /// date and time.
        /// </summary>
        private void buttonTestPrint_Click(Object sender, EventArgs e)
        {
            // The previous cursor is restored in finally, on every return and exception path.
            var cursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;

            try
            {
                // サービスの確認
                if (this.mServiceController == null)
                {
                    MessageBox.Show(
                        Telrivia.SmaPri.Driver.Config.Strings.ErrorMessages.TestPrintFailedBecauseServiceNotRegistered,
                        Application.ProductName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error
                    );
                    return;
                }
                if (this.mServiceController.Status != ServiceControllerStatus.Running)
                {
                    MessageBox.Show(
                        Telrivia.SmaPri.Driver.Config.Strings.ErrorMessages.TestPrintFailedBecauseServiceNotRunning,
                        Application.ProductName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error
                    );
                    return;
                }

                // プリンタ設定の確認
                PrinterSettings oldPrinterSettings = this.mOldPrinterSettings;
                PrinterSettings newPrinterSettings = this.mNewPrinterSettings;
                oldPrinterSettings.BluetoothDeviceFilterEnabled = newPrinterSettings.BluetoothDeviceFilterEnabled;
                oldPrinterSettings.BluetoothDeviceFilterString = newPrinterSettings.BluetoothDeviceFilterString;
                // The test request below carries no printer settings, so unapplied printer edits
                // are not used. The user confirms or cancels.
                if (oldPrinterSettings != newPrinterSettings)
                {
                    DialogResult result = MessageBox.Show(
                        Telrivia.SmaPri.Driver.Config.Strings.Messages.TestPrintPrinterChanged,
                        Application.ProductName,
                        MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Warning
                    );
                    if (result == DialogResult.Cancel)
                    {
                        return;
                    }
                }

                // テスト印刷データ
                var command = new StringBuilder();
                // Builds the job as printer command text that uses '^' as its escape character,
                // which the __escape_character field below tells the service. The fixed command
                // codes are sent as written.
                command.Append("^A");
                command.AppendFormat("^E0^%0^P00^L0101^H5^V10^OB<SMAPRI TESTPRINT>");
                string applicationName = "Driver";
                string version;
                try
                {
                    FileVersionInfo serviceVersion = this.GetServiceVersionInfo();
                    // A missing service path yields null, and a failed version read is caught, so
                    // the version part is then empty.
                    version = ((serviceVersion != null) ? serviceVersion.ProductVersion : null) ?? String.Empty;
                }
                catch
                {
                    version = String.Empty;
                }
                // Each part starts with a carriage return and is upper-cased with invariant rules.
                // With an empty version this line is "DRIVER " followed by nothing.
                command.AppendFormat(
                    CultureInfo.InvariantCulture,
                    "\r{0} {1}",
                    applicationName.ToUpperInvariant(),
                    version.ToUpperInvariant()
                );
                OperatingSystem osInfo = Environment.OSVersion;
                string platformName = osInfo.Platform.ToString();
                string osVersion = osInfo.Version.ToString();
                command.AppendFormat(
                    CultureInfo.InvariantCulture,
                    "\r{0} {1}",
                    platformName.ToUpperInvariant(),
                    osVersion.ToUpperInvariant()
                );
                // The service pack part is added only when the OS reports one.
                string servicePackName = osInfo.ServicePack;
                if (String.IsNullOrEmpty(servicePackName) == false)
                {
                    command.AppendFormat(
                        CultureInfo.InvariantCulture,
                        "\r{0}",
                        servicePackName.ToUpperInvariant()
                    );
                }
                // One DateTime value feeds both lines, so the date and time cannot straddle
                // midnight. They are formatted as yyyy-MM-dd and as HH:mm:ss followed by the UTC
                // offset, such as +09:00.
                DateTime dateTime = DateTime.Now;
                command.AppendFormat(
                    CultureInfo.InvariantCulture,
                    "\r{0:yyyy-MM-dd}",
                    dateTime
                );
                command.AppendFormat(
                    CultureInfo.InvariantCulture,
                    "\r{0:HH:mm:sszzz}",
                    dateTime
                );
                command.Append("^Q1");
                command.Append("^Z");

                // テスト印刷コマンド送信
                string testCommand = command.ToString();
                // Form fields for the service's SendCommand endpoint: the command text, its escape
                // character, the encoding mode and a job name from the localized strings.
                NameValueCollection args = new NameValueCollection();
                args.Add("__command", testCommand);
                args.Add("__escape_character", "^");
                args.Add("__encoding", "text");
                args.Add("__setting_job_name", Telrivia.SmaPri.Driver.Config.Strings.DisplayStrings.TestPrint);
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    // Posts over plain HTTP to localhost on UserDefaults.ConfigPort, which is
                    // separate from the server port and protocol edited on the settings tab.
                    string url = String.Format(CultureInfo.InvariantCulture, "http://localhost:{0}/Printer/SendCommand", this.mUserDefaults.ConfigPort);
                    // UploadValues throws WebException when the service cannot be reached or
                    // answers with an HTTP error; that goes to the generic handler below.
                    byte[] responseData = client.UploadValues(url, args);
                    using (MemoryStream strm = new MemoryStream(responseData))
                    {
                        XmlDocument responseDocument = new XmlDocument();
                        // With no resolver, the response cannot pull in external DTDs or entities
                        // while loading.
                        responseDocument.XmlResolver = null;
                        responseDocument.Load(strm);
                        XmlNode resultNode = responseDocument.SelectSingleNode("/response/result");
                        // Anything but the text OK in /response/result is a failure. The optional
                        // /response/message becomes the PrintException text, or an empty string if
                        // the node is absent.
                        if (resultNode.InnerText != "OK")
                        {
                            XmlNode messageNode = responseDocument.SelectSingleNode("/response/message");
                            String message = (messageNode != null) ? messageNode.InnerText : String.Empty;
                            throw new PrintException(message);
                        }
                    }
                }
                MessageBox.Show(
                    Telrivia.SmaPri.Driver.Config.Strings.Messages.TestPrintComplete,
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information
                );
            }
            catch (PrintException ex)
            {
                // TestPrintFailed is a format string whose {0} receives the service's message.
                // Failures reported by the service get a warning icon; other errors get an error
                // icon.
                var message = String.Format(
                    CultureInfo.InvariantCulture,
                    Telrivia.SmaPri.Driver.Config.Strings.ErrorMessages.TestPrintFailed,
                    ex.Message
                );
                MessageBox.Show(
                    message,
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning
                );
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this.Cursor = cursor;
            }
        }

        /// <summary>
        /// Opens Event Viewer on the custom log named here when that log exists, and otherwise
        /// warns with the log name. Load enables this button only for administrators.
        /// </summary>
        private void buttonLog_Click(Object sender, EventArgs e)
        {
            try
            {
                bool exists = EventLog.Exists("TELRIVIA SmaPri");
                if (exists == true)
                {
                    // The /c: switch selects the log by name; the name is quoted because it
                    // contains a space.
                    var arguments = String.Format(CultureInfo.InvariantCulture, "/c:\"{0}\"", "TELRIVIA SmaPri");
                    Process.Start("eventvwr", arguments);
                }
                else
                {
                    var message = String.Format(CultureInfo.InvariantCulture, Telrivia.SmaPri.Driver.Config.Strings.ErrorMessages.EventLogNotExists, "TELRIVIA SmaPri");
                    MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// This handler and the similar ones below only enable Apply. Apply reads the values from
        /// the controls when it runs.
        /// </summary>
        private void comboBoxServiceStartMode_SelectionChangeCommitted(Object sender, EventArgs e)
        {
            try
            {
                this.buttonApply.Enabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void comboBoxServerProtocol_SelectionChangeCommitted(Object sender, EventArgs e)
        {
            try
            {
                this.buttonApply.Enabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// TextUpdate fires on typing and SelectionChangeCommitted on list picks, so both ways of
        /// changing the port enable Apply.
        /// </summary>
        private void comboBoxServerPort_TextUpdate(Object sender, EventArgs e)
        {
            try
            {
                this.buttonApply.Enabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void comboBoxServerPort_SelectionChangeCommitted(Object sender, EventArgs e)
        {
            try
            {
                this.buttonApply.Enabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void comboBoxLogLevel_SelectionChangeCommitted(Object sender, EventArgs e)
        {
            try
            {
                this.buttonApply.Enabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// ShowServerSettings detaches this handler while it loads the stored path, so only user
        /// edits enable Apply.
        /// </summary>
        private void textBoxImportSettingsFileLocation_TextChanged(Object sender, EventArgs e)
        {
            try
            {
                this.buttonApply.Enabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens a file dialog seeded from the current path and writes the chosen path back to the
        /// text box, which enables Apply through TextChanged.
        /// </summary>
        private void buttonImportSettingsFileLocation_Click(Object sender, EventArgs e)
        {
            try
            {
                using (var dialog = new OpenFileDialog())
                {
                    dialog.Title = this.labelImportSettingsFileLocationTitle.Text;
                    // Existence checks are off, so the user can name a settings file that does not
                    // exist yet.
                    dialog.CheckFileExists = false;
                    dialog.CheckPathExists = false;
                    dialog.Multiselect = false;

                    var extensionText = ".ini";
                    var extensionText2 = ".txt";
                    var extensionText3 = ".*";
                    var filterBuilder = new StringBuilder();
                    // Each filter entry has the form "label (*ext)|*ext" and entries are joined by
                    // "|". This order fixes the 1-based FilterIndex values chosen below.
                    filterBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0} (*{1})|*{1}", Telrivia.SmaPri.Driver.Config.Strings.DisplayStrings.InitializationFilesFilterName, extensionText);
                    filterBuilder.Append("|");
                    filterBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0} (*{1})|*{1}", Telrivia.SmaPri.Driver.Config.Strings.DisplayStrings.TextFilesFilterName, extensionText2);
                    filterBuilder.Append("|");
                    filterBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0} (*{1})|*{1}", Telrivia.SmaPri.Driver.Config.Strings.DisplayStrings.AllFilesFilterName, extensionText3);
                    dialog.Filter = filterBuilder.ToString();

                    var fileName = this.textBoxImportSettingsFileLocation.Text;
                    // A relative or empty path cannot seed the dialog, so the default import
                    // location is used instead.
                    if (Path.IsPathRooted(fileName) == false)
                    {
                        fileName = UserDefaults.DefaultImportSettingsFileLocation;
                    }

                    var fileDirectory = Path.GetDirectoryName(fileName);
                    // Walks up to the nearest existing folder. For C:\a\b\c.ini where only C:\a
                    // exists, it tests C:\a\b and then stops at C:\a. GetDirectoryName of a root
                    // returns null, which ends the loop.
                    while ((Directory.Exists(fileDirectory) == false) && (String.IsNullOrEmpty(fileDirectory) == false))
                    {
                        fileDirectory = Path.GetDirectoryName(fileDirectory);
                    }
                    if (String.IsNullOrEmpty(fileDirectory))
                    {
                        // No existing ancestor was found, so the machine-wide application data
                        // folder is used.
                        dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    }
                    else
                    {
                        dialog.InitialDirectory = fileDirectory;
                    }

                    dialog.FileName = Path.GetFileName(fileName);
                    var fileExtension = Path.GetExtension(fileName);
                    // Picks the filter matching the extension case-insensitively, so a .INI file
                    // opens on the first filter; any other extension selects all files.
                    if (String.Compare(fileExtension, extensionText, true, CultureInfo.InvariantCulture) == 0)
                    {
                        dialog.FilterIndex = 1;
                    }
                    else if (String.Compare(fileExtension, extensionText2, true, CultureInfo.InvariantCulture) == 0)
                    {
                        dialog.FilterIndex = 2;
                    }
                    else
                    {
                        dialog.FilterIndex = 3;
                    }

                    DialogResult result = dialog.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        this.textBoxImportSettingsFileLocation.Text = dialog.FileName;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// These check boxes use Click, which fires on user action but not when ShowServerSettings
        /// sets Checked in code, so loading the window does not enable Apply.
        /// </summary>
        private void checkBoxInternationalPrinterEnabled_Click(Object sender, EventArgs e)
        {
            try
            {
                this.buttonApply.Enabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void checkBoxPrinterSettingsEnabled_Click(Object sender, EventArgs e)
        {
            try
            {
                this.buttonApply.Enabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void checkBoxPrinterSwitchingEnabled_Click(Object sender, EventArgs e)
        {
            try
            {
                this.buttonApply.Enabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Closes only when Apply returns true. A failed check keeps the window open with focus on
        /// the bad field, and an exception is reported while the window stays open.
        /// </summary>
        private void buttonOK_Click(Object sender, EventArgs e)
        {
            try
            {
                bool result = this.Apply();

                if (result == true)
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Closes without applying, which discards unapplied edits; Esc triggers it too because
        /// this is the form's CancelButton.
        /// </summary>
        private void buttonCancel_Click(Object sender, EventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// On success, disables Apply until the next edit. On a failed check or an exception the
        /// button stays enabled so the user can retry.
        /// </summary>
        private void buttonApply_Click(Object sender, EventArgs e)
        {
            try
            {
                bool result = this.Apply();

                if (result == true)
                {
                    this.buttonApply.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Maps the service state onto the status label and the four control buttons. Each button
        /// needs administrator rights, the capability the service reports, and a state the command
        /// can act on: Start from Stopped, Stop from Running or Paused, Pause from Running,
        /// Continue from Paused.
        /// </summary>
        private void UpdateServiceStatus()
        {
            String text;
            Boolean startEnabled;
            Boolean stopEnabled;
            Boolean pauseVisible;
            Boolean pauseEnabled;
            Boolean continueVisible;
            Boolean continueEnabled;

            // No installed service: the label is empty, every button is disabled, and Pause and
            // Continue are hidden.
            if (this.mServiceController == null)
            {
                text = String.Empty;

                startEnabled = false;
                stopEnabled = false;
                pauseVisible = false;
                pauseEnabled = false;
                continueVisible = false;
                continueEnabled = false;
            }
            else
            {
                // Refresh discards the controller's cached status, which otherwise would keep the
                // first value read.
                this.mServiceController.Refresh();
                ServiceControllerStatus status = this.mServiceController.Status;
                switch (status)
                {
                    case ServiceControllerStatus.Stopped:
                        text = Telrivia.SmaPri.Driver.Config.Strings.ServiceStatusStrings.Stopped;
                        break;
                    case ServiceControllerStatus.StartPending:
                        text = Telrivia.SmaPri.Driver.Config.Strings.ServiceStatusStrings.StartPending;
                        break;
                    case ServiceControllerStatus.StopPending:
                        text = Telrivia.SmaPri.Driver.Config.Strings.ServiceStatusStrings.StopPending;
                        break;
                    case ServiceControllerStatus.Running:
                        text = Telrivia.SmaPri.Driver.Config.Strings.ServiceStatusStrings.Running;
                        break;
                    case ServiceControllerStatus.ContinuePending:
                        text = Telrivia.SmaPri.Driver.Config.Strings.ServiceStatusStrings.ContinuePending;
                        break;
                    case ServiceControllerStatus.PausePending:
                        text = Telrivia.SmaPri.Driver.Config.Strings.ServiceStatusStrings.PausePending;
                        break;
                    case ServiceControllerStatus.Paused:
                        text = Telrivia.SmaPri.Driver.Config.Strings.ServiceStatusStrings.Paused;
                        break;
                    // Any status not listed above gives an empty label.
                    default:
                        text = String.Empty;
                        break;
                }

                // Example: a running service with CanStop true, seen by an administrator, enables
                // Stop, and also Pause if it can pause. A standard user gets every button
                // disabled.
                startEnabled = true;
                startEnabled = startEnabled && this.mIsAdministrator;
                startEnabled = startEnabled && (status == ServiceControllerStatus.Stopped);

                stopEnabled = true;
                stopEnabled = stopEnabled && this.mIsAdministrator;
                stopEnabled = stopEnabled && this.mServiceController.CanStop;
                stopEnabled = stopEnabled && ((status == ServiceControllerStatus.Running) || (status == ServiceControllerStatus.Paused));

                // Pause and Continue are hidden outright when the service cannot pause, not just
                // disabled.
                pauseVisible = this.mServiceController.CanPauseAndContinue;
                pauseEnabled = true;
                pauseEnabled = pauseEnabled && this.mIsAdministrator;
                pauseEnabled = pauseEnabled && this.mServiceController.CanPauseAndContinue;
                pauseEnabled = pauseEnabled && (status == ServiceControllerStatus.Running);

                continueVisible = this.mServiceController.CanPauseAndContinue;
                continueEnabled = true;
                continueEnabled = continueEnabled && this.mIsAdministrator;
                continueEnabled = continueEnabled && this.mServiceController.CanPauseAndContinue;
                continueEnabled = continueEnabled && (status == ServiceControllerStatus.Paused);
            }

            this.labelServiceStatus.Text = text;

            this.buttonServiceStart.Enabled = startEnabled;
            this.buttonServiceStop.Enabled = stopEnabled;
            this.buttonServicePause.Visible = pauseVisible;
            this.buttonServicePause.Enabled = pauseEnabled;
            this.buttonServiceContinue.Visible = continueVisible;
            this.buttonServiceContinue.Enabled = continueEnabled;
        }

        private void ShowServerPort()
        {
            // サーバー
            String protocolString = this.comboBoxServerProtocol.SelectedItem as String;
            string protocol = protocolString.ToLowerInvariant();
            string port = this.comboBoxServerPort.Text;
            this.labelServerPort.Text = String.Format("{0}://localhost:{1}/", protocol, port);
        }

        /// <summary>
        /// Rebuilds the printer combo box and the read-only label from the edited settings. Null
        /// lists make it enumerate installed drivers or bonded Bluetooth devices; the dialog's
        /// lists are reused as given. The configured printer is always listed and selected, even
        /// when it is not installed or the filter would hide it.
        /// </summary>
        private void ShowPrinter(Object[] printerDriverItems, Object[] bluetoothItems)
        {
            // 目的地
            String destinationTypeText;
            switch (mNewPrinterSettings.DestinationType)
            {
                case DestinationType.Driver:
                    destinationTypeText = Telrivia.SmaPri.Driver.Config.Strings.DestinationTypeStrings.Driver;
                    break;
                case DestinationType.Bluetooth:
                    destinationTypeText = Telrivia.SmaPri.Driver.Config.Strings.DestinationTypeStrings.Bluetooth;
                    break;
                default:
                    destinationTypeText = String.Empty;
                    break;
            }
            this.labelDestinationType.Text = destinationTypeText;

            // プリンタ
            var printerCollection = this.comboBoxPrinter.Items;
            // Cleared first; each destination branch below refills it.
            printerCollection.Clear();
            switch (this.mNewPrinterSettings.DestinationType)
            {
                case DestinationType.Driver:
                {
                    // A null list means enumerate now; otherwise the supplied items are added
                    // unchanged.
                    if (printerDriverItems == null)
                    {
                        IList<String> printerDriverNames = PrinterDriverSercher.Get();
                        foreach (String instance in printerDriverNames)
                        {
                            printerCollection.Add(instance);
                        }
                    }
                    else
                    {
                        printerCollection.AddRange(printerDriverItems);
                    }

                    String printerDriverName = this.mNewPrinterSettings.PrinterDriverName;
                    if (String.IsNullOrEmpty(printerDriverName) == false)
                    {
                        // Adds the configured driver when it is missing from the list, so it can
                        // still be selected and shown.
                        if (printerCollection.Contains(printerDriverName) == false)
                        {
                            printerCollection.Add(printerDriverName);
                        }
                        this.comboBoxPrinter.SelectedItem = printerDriverName;
                    }
                    // The label mirrors the configured name, empty or null included, for users who
                    // see the label instead of the combo box.
                    this.labelPrinter.Text = printerDriverName;

                    // Driver mode has no Bluetooth selection, so the tooltip logic gets no
                    // previous device.
                    this.mPreviousBluetoothDevice = null;
                }
                    break;
                case DestinationType.Bluetooth:
                {
                    // ペアリング済みのデバイス
                    if (bluetoothItems == null)
                    {
                        // Only bonded devices are enumerated here; a configured device that is not
                        // bonded is added further down.
                        IList<BluetoothDevice> bluetoothDevices = BluetoothFinder.GetBondedDevices();
                        bluetoothItems = new Object[bluetoothDevices.Count];
                        for (var i = 0; i < bluetoothItems.Length; i++)
                        {
                            // Copied into an object array so enumerated devices and a supplied
                            // list go through the same loop.
                            bluetoothItems[i] = bluetoothDevices[i];
                        }
                    }

                    // The filter is built from the edited flag and string; BluetoothDeviceFilter
                    // decides how it matches.
                    var filter = new BluetoothDeviceFilter(
                        this.mNewPrinterSettings.BluetoothDeviceFilterEnabled,
                        this.mNewPrinterSettings.BluetoothDeviceFilterString
                    );
                    foreach (var item in bluetoothItems)
                    {
                        var bluetoothDevice = item as BluetoothDevice;
                        var display = false;
                        // Items that are not BluetoothDevice are always kept. The device at the
                        // configured address, matched case-insensitively, is kept even when the
                        // filter would hide it.
                        if (bluetoothDevice == null)
                        {
                            display = true;
                        }
                        else if (String.Compare(this.mNewPrinterSettings.BluetoothDeviceAddress, bluetoothDevice.Address, true, CultureInfo.InvariantCulture) == 0)
                        {
                            display = true;
                        }
                        else
                        {
                            display = filter.IsDisplayedDevice(bluetoothDevice);
                        }

                        if (display == true)
                        {
                            printerCollection.Add(item);
                        }
                    }

                    var bluetoothDeviceAddress = mNewPrinterSettings.BluetoothDeviceAddress;
                    BluetoothDevice selectedBluetoothDevice = null;
                    // Looks for the list entry with the configured address. If none is found, a
                    // BluetoothDevice built from the address alone is appended so it can still be
                    // selected.
                    if (String.IsNullOrEmpty(bluetoothDeviceAddress) == false)
                    {
                        foreach (BluetoothDevice bluetoothDevice in printerCollection)
                        {
                            if (String.Compare(bluetoothDeviceAddress, bluetoothDevice.Address, true, CultureInfo.InvariantCulture) == 0)
                            {
                                selectedBluetoothDevice = bluetoothDevice;
                                break;
                            }
                        }
                        if (selectedBluetoothDevice == null)
                        {
                            selectedBluetoothDevice = new BluetoothDevice(bluetoothDeviceAddress);
                            printerCollection.Add(selectedBluetoothDevice);
                        }
                        // Records the selected entry as the previous device, which the selection
                        // handler reads later.
                        this.mPreviousBluetoothDevice = selectedBluetoothDevice;
                    }
                    else
                    {
                        this.mPreviousBluetoothDevice = null;
                    }

                    // This is null when no address is configured, which leaves nothing selected.
                    this.comboBoxPrinter.SelectedItem = this.mPreviousBluetoothDevice;

                    if (selectedBluetoothDevice == null)
                    {
                        this.labelPrinter.Text = String.Empty;
                    }
                    else
                    {
                        // The label uses the device's ToString, the same text the combo box shows
                        // for that item.
                        this.labelPrinter.Text = selectedBluetoothDevice.ToString();
                    }
                }
                    break;
                // Other destination types leave the list empty and clear the previous device.
                default:
                    this.mPreviousBluetoothDevice = null;
                    break;
            }

            // 編集の可否
            bool shouldPrinterEditable = this.mIsAdministrator || this.checkBoxPrinterSwitchingEnabled.Checked;
            // Administrators, or users allowed to switch printers, get the combo box; others see
            // only the label. The check box's current state is read, so unapplied permission edits
            // also take effect here.
            this.comboBoxPrinter.Visible = shouldPrinterEditable;
            this.labelPrinter.Visible = !this.comboBoxPrinter.Visible;
            // The printer settings button follows the separate settings-change permission check
            // box.
            this.buttonPrinterSettings.Enabled = this.mIsAdministrator || this.checkBoxPrinterSettingsEnabled.Checked;
        }

        /// <summary>
        /// Fills the server settings tab from WMI and UserDefaults and enables its controls only
        /// for administrators. Each list is rebuilt from fixed entries, and the stored value is
        /// appended when it is not among them, so an unexpected stored value is still shown and
        /// selected.
        /// </summary>
        private void ShowServerSettings()
        {
            // サービスのスタートアップ
            var serviceStartModeCollection = this.comboBoxServiceStartMode.Items;
            serviceStartModeCollection.Clear();
            // Display names come from the converter, so Apply can map the selected text back with
            // ConvertFromString.
            string serviceStartModeNameAuto = Win32ServiceStartModeConverter.ConvertToString(Win32ServiceStartMode.Auto);
            string serviceStartModeNameManual = Win32ServiceStartModeConverter.ConvertToString(Win32ServiceStartMode.Manual);
            string serviceStartModeNameDisabled = Win32ServiceStartModeConverter.ConvertToString(Win32ServiceStartMode.Disabled);
            serviceStartModeCollection.Add(serviceStartModeNameAuto);
            serviceStartModeCollection.Add(serviceStartModeNameManual);
            serviceStartModeCollection.Add(serviceStartModeNameDisabled);
            var serviceStartMode = this.ServiceStartMode;
            var serviceStartModeName = Win32ServiceStartModeConverter.ConvertToString(serviceStartMode);
            // Example: when the WMI object is missing the mode reads Unknown, whose name is
            // appended and selected.
            if (serviceStartModeCollection.Contains(serviceStartModeName) == false)
            {
                serviceStartModeCollection.Add(serviceStartModeName);
            }
            this.comboBoxServiceStartMode.SelectedItem = serviceStartModeName;

            // サーバー
            var serverProtocolCollection = this.comboBoxServerProtocol.Items;
            serverProtocolCollection.Clear();
            // Protocol entries are the ServerProtocolType names upper-cased, replacing the items
            // set by InitializeComponent.
            var serverProtocolNames = Enum.GetNames(typeof(ServerProtocolType));
            foreach (var name in serverProtocolNames)
            {
                var name2 = name.ToUpperInvariant();
                serverProtocolCollection.Add(name2);
            }
            var serverProtocolString = this.mUserDefaults.ServerProtocolString;
            // Upper-cased to match the list entries, because SelectedItem compares the strings
            // exactly.
            serverProtocolString = serverProtocolString.ToUpperInvariant();
            if (serverProtocolCollection.Contains(serverProtocolString) == false)
            {
                serverProtocolCollection.Add(serverProtocolString);
            }
            this.comboBoxServerProtocol.SelectedItem = serverProtocolString;
            var serverPortString = this.mUserDefaults.ServerPortString;
            // The port box is editable, so its text is set directly rather than selected from the
            // list.
            this.comboBoxServerPort.Text = serverPortString;

            // ログ出力レベル
            var logLevelCollection = this.comboBoxLogLevel.Items;
            logLevelCollection.Clear();
            // Four levels are offered, and a stored level outside them is appended by the check
            // below.
            string logLevelNameError = SourceLevelsConverter.ConvertToString(SourceLevels.Error);
            string logLevelNameWarning = SourceLevelsConverter.ConvertToString(SourceLevels.Warning);
            string logLevelNameInformation = SourceLevelsConverter.ConvertToString(SourceLevels.Information);
            string logLevelNameOff = SourceLevelsConverter.ConvertToString(SourceLevels.Off);
            logLevelCollection.Add(logLevelNameError);
            logLevelCollection.Add(logLevelNameWarning);
            logLevelCollection.Add(logLevelNameInformation);
            logLevelCollection.Add(logLevelNameOff);
            var logLevel = this.mUserDefaults.LogLevel;
            var logLevelName = SourceLevelsConverter.ConvertToString(logLevel);
            if (logLevelCollection.Contains(logLevelName) == false)
            {
                logLevelCollection.Add(logLevelName);
            }
            this.comboBoxLogLevel.SelectedItem = logLevelName;

            // 設定ファイル
            this.textBoxImportSettingsFileLocation.TextChanged -= textBoxImportSettingsFileLocation_TextChanged;
            // TextChanged is detached around this assignment, so loading the stored path does not
            // enable Apply.
            this.textBoxImportSettingsFileLocation.Text = this.mUserDefaults.ImportSettingsFileLocation;
            this.textBoxImportSettingsFileLocation.TextChanged += textBoxImportSettingsFileLocation_TextChanged;

            // プリンタ設定の変更権限
            this.checkBoxPrinterSettingsEnabled.Checked = !this.mUserDefaults.RestrictionPrinterSettingsEnabled;

            // プリンタ切り替えの許可
            this.checkBoxPrinterSwitchingEnabled.Checked = !this.mUserDefaults.RestrictionPrinterSwitchingEnabled;

            // The start mode is editable only when the WMI object exists, because reading and
            // writing it both go through WMI.
            this.comboBoxServiceStartMode.Enabled = this.mIsAdministrator && (this.mServiceManagementObject != null);
            this.comboBoxServerProtocol.Enabled = this.mIsAdministrator;
            this.comboBoxServerPort.Enabled = this.mIsAdministrator;
            this.comboBoxLogLevel.Enabled = this.mIsAdministrator;
            this.textBoxImportSettingsFileLocation.Enabled = this.mIsAdministrator;
            this.buttonImportSettingsFileLocation.Enabled = this.mIsAdministrator;
            this.checkBoxPrinterSettingsEnabled.Enabled = this.mIsAdministrator;
            this.checkBoxPrinterSwitchingEnabled.Enabled = this.mIsAdministrator;
            // The warning icon and text are shown only to non-administrators, who see every
            // setting disabled.
            this.pictureBoxWarning.Visible = !this.mIsAdministrator;
            this.labelWarning.Visible = !this.mIsAdministrator;
        }

        /// <summary>
        /// Fills the version tab. The two version labels' texts are format strings with {0}, so
        /// this must run once; a second call would find the placeholder already replaced and leave
        /// the text unchanged.
        /// </summary>
        private void ShowVersion()
        {
            try
            {
                var serviceVersionInfo = this.GetServiceVersionInfo();
                // A missing service path gives an empty label, and an unreadable file is caught
                // and also gives an empty label.
                this.labelServiceVersion.Text = (serviceVersionInfo != null)
                                                    ? String.Format(CultureInfo.InvariantCulture, this.labelServiceVersion.Text, serviceVersionInfo.ProductVersion)
                                                    : String.Empty;
            }
            catch
            {
                this.labelServiceVersion.Text = String.Empty;
            }

            var configurationToolText = this.labelConfigurationToolVersion.Text;
            var configurationToolVersion = Application.ProductVersion.ToString(CultureInfo.InvariantCulture);
            // The tool's version comes from Application.ProductVersion and fills the same {0}
            // pattern as the service label.
            this.labelConfigurationToolVersion.Text = String.Format(CultureInfo.InvariantCulture, configurationToolText, configurationToolVersion);

            var copyright = String.Empty;
            var assembly = Assembly.GetExecutingAssembly();
            // Uses the first non-empty AssemblyCopyrightAttribute. With none, the label becomes
            // empty and its designer text is replaced.
            var attributes = assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            if (attributes != null)
            {
                foreach (object instance in attributes)
                {
                    var attribute = instance as AssemblyCopyrightAttribute;
                    if (attribute != null)
                    {
                        var attributeCopyright = attribute.Copyright;
                        if (String.IsNullOrEmpty(attributeCopyright) == false)
                        {
                            copyright = attributeCopyright;
                            break;
                        }
                    }
                }
            }
            this.labelCopyright.Text = copyright;
        }

        /// <summary>
        /// Queries WMI for the service by its fixed name and returns the object only when exactly
        /// one instance matches. Zero or several matches, or any WMI error, return null.
        /// </summary>
        private static ManagementObject GetServiceManagementObject()
        {
            ManagementObject obj = null;

            try
            {
                String queryString = String.Empty;
                queryString += "SELECT * FROM Win32_Service";
                queryString += " WHERE Name = 'SmaPriDriver'";
                using (var searcher = new ManagementObjectSearcher(queryString))
                {
                    ManagementObjectCollection collection = searcher.Get();
                    if (collection.Count == 1)
                    {
                        // The collection cannot be indexed, so the single element is taken by
                        // enumerating it.
                        foreach (ManagementObject element in collection)
                        {
                            obj = element;
                        }
                    }
                }
            }
            catch
            {
            }

            return obj;
        }

        /// <summary>
        /// Runs the checks, then applies the printer settings and, for administrators, the server
        /// settings. It returns false only when a check fails; later failures throw. Printer
        /// settings go to the running service's SetConfiguration endpoint, or are stored in
        /// UserDefaults when the service is stopped or unreachable, which only administrators may
        /// do.
        /// </summary>
        private Boolean Apply()
        {
            // The result starts true. Each check below runs only while the server tab is selected,
            // because leaving that tab already ran them in tabControl_Deselecting.
            var result = true;

            // サーバー設定
            if (result && (this.tabControl.SelectedTab == this.tabPageServerSettings))
            {
                // ポート番号のチェック
                result = this.CheckAndRecoverServerPort();
                // Puts the caret in the port box so the user can correct it straight away.
                if (result == false)
                {
                    this.comboBoxServerPort.SelectAll();
                    this.comboBoxServerPort.Focus();
                }
            }

            // サーバー設定
            if (result && (this.tabControl.SelectedTab == this.tabPageServerSettings))
            {
                // 設定ファイルパスのチェック
                result = this.CheckAndRecoverImportSettingsFilePath();
                // Puts the caret in the path box so the user can correct it straight away.
                if (result == false)
                {
                    this.textBoxImportSettingsFileLocation.SelectAll();
                    this.textBoxImportSettingsFileLocation.Focus();
                }
            }

            // 以下、検査に通らなかった場合は中断
            if (result == false)
            {
                // Nothing is written when a check fails.
                return result;
            }

            // プリンタ設定
            bool shouldImportSettings;
            // Nothing needs sending when the edited settings equal the applied ones.
            if (this.mOldPrinterSettings != this.mNewPrinterSettings)
            {
                // The last timer tick refreshed Status, so it is at most about a second old.
                var isRunning = (this.mServiceController != null) && (this.mServiceController.Status == ServiceControllerStatus.Running);
                if (isRunning)
                {
                    var exception = false;

                    try
                    {
                        NameValueCollection args = new NameValueCollection();

                        // Enum names are lower-cased for the request; for example,
                        // DestinationType.Bluetooth is sent as "bluetooth".
                        var printerTypeName = Enum.GetName(typeof(PrinterType), this.mNewPrinterSettings.PrinterType);
                        args.Add("__printer_type", printerTypeName.ToLowerInvariant());

                        var printerInterfaceTypeName = Enum.GetName(typeof(DestinationType), this.mNewPrinterSettings.DestinationType);
                        args.Add("__printer_interface_type", printerInterfaceTypeName.ToLowerInvariant());

                        args.Add("__printer_driver_name", this.mNewPrinterSettings.PrinterDriverName);

                        args.Add("__bluetooth_device_address", this.mNewPrinterSettings.BluetoothDeviceAddress);

                        // Boolean.ToString gives True or False, so the booleans are sent as "true"
                        // or "false" after lower-casing.
                        var bluetoothDeviceFilterEnabledString = this.mNewPrinterSettings.BluetoothDeviceFilterEnabled.ToString(CultureInfo.InvariantCulture);
                        args.Add("__bluetooth_device_filter_enabled", bluetoothDeviceFilterEnabledString.ToLowerInvariant());

                        args.Add("__bluetooth_device_filter_string", this.mNewPrinterSettings.BluetoothDeviceFilterString);

                        var multiItemSendingString = this.mNewPrinterSettings.MultiItemSending.ToString(CultureInfo.InvariantCulture);
                        args.Add("__multi_item_sending", multiItemSendingString.ToLowerInvariant());

                        var tcCharacterEnabledString = this.mNewPrinterSettings.TcCharacterEnabled.ToString(CultureInfo.InvariantCulture);
                        args.Add("__tc_character_enabled", tcCharacterEnabledString.ToLowerInvariant());

                        var crcEnabledString = this.mNewPrinterSettings.CrcEnabled.ToString(CultureInfo.InvariantCulture);
                        args.Add("__crc_enabled", crcEnabledString.ToLowerInvariant());

                        var receiveTimeoutString = this.mNewPrinterSettings.ReceiveTimeout.ToString(CultureInfo.InvariantCulture);
                        // The timeout is sent as an invariant-culture integer string and needs no
                        // lower-casing.
                        args.Add("__receive_timeout", receiveTimeoutString);

                        using (WebClient client = new WebClient())
                        {
                            client.Encoding = Encoding.UTF8;
                            // Same localhost ConfigPort endpoint host as the test print, over
                            // plain HTTP.
                            String url = String.Format(CultureInfo.InvariantCulture, "http://localhost:{0}/SetConfiguration", this.mUserDefaults.ConfigPort);
                            // UploadValues posts the fields as a form and throws WebException on
                            // connection failures and HTTP error statuses, which the handler below
                            // catches.
                            byte[] responseData = client.UploadValues(url, args);
                            using (MemoryStream strm = new MemoryStream(responseData))
                            {
                                XmlDocument responseDocument = new XmlDocument();
                                responseDocument.XmlResolver = null;
                                responseDocument.Load(strm);
                                XmlNode resultNode = responseDocument.SelectSingleNode("/response/result");
                                // A non-OK result throws InvalidOperationException, which the
                                // WebException handler does not catch. Apply then fails, and the
                                // settings are neither stored nor recorded as applied.
                                if (resultNode.InnerText != "OK")
                                {
                                    XmlNode messageNode = responseDocument.SelectSingleNode("/response/message");
                                    String message = (messageNode != null) ? messageNode.InnerText : String.Empty;
                                    throw new InvalidOperationException(message);
                                }
                            }
                        }
                    }
                    catch (WebException ex)
                    {
                        // Connection failure: a standard user gets an error, while an
                        // administrator falls back to storing the settings in UserDefaults.
                        if (this.mIsAdministrator == false)
                        {
                            throw new InvalidOperationException(Telrivia.SmaPri.Driver.Config.Strings.ErrorMessages.ApplyingFailedBecauseServiceNotRunning, ex);
                        }
                        else
                        {
                            exception = true;
                        }
                    }

                    // After a successful post the service already has the settings, so they are
                    // not also stored; only the administrator fallback sets this to true.
                    shouldImportSettings = exception;
                }
                else
                {
                    // Service stopped or missing: a standard user is refused, with the message
                    // chosen by whether the service is installed.
                    if (this.mIsAdministrator == false)
                    {
                        if (this.mServiceController == null)
                        {
                            throw new InvalidOperationException(Telrivia.SmaPri.Driver.Config.Strings.ErrorMessages.ApplyingFailedBecauseServiceNotRegistered);
                        }
                        else
                        {
                            throw new InvalidOperationException(Telrivia.SmaPri.Driver.Config.Strings.ErrorMessages.ApplyingFailedBecauseServiceNotRunning);
                        }
                    }

                    // An administrator stores the settings in UserDefaults directly.
                    shouldImportSettings = true;
                }
            }
            else
            {
                shouldImportSettings = false;
            }

            if (shouldImportSettings == true)
            {
                // Writes every field back; keep this list in step with PrinterSettings.
                this.mUserDefaults.PrinterType = this.mNewPrinterSettings.PrinterType;
                this.mUserDefaults.DestinationType = this.mNewPrinterSettings.DestinationType;
                this.mUserDefaults.PrinterDriverName = this.mNewPrinterSettings.PrinterDriverName;
                this.mUserDefaults.BluetoothDeviceAddress = this.mNewPrinterSettings.BluetoothDeviceAddress;
                this.mUserDefaults.BluetoothDeviceFilterEnabled = this.mNewPrinterSettings.BluetoothDeviceFilterEnabled;
                this.mUserDefaults.BluetoothDeviceFilterString = this.mNewPrinterSettings.BluetoothDeviceFilterString;
                this.mUserDefaults.MultiItemSending = this.mNewPrinterSettings.MultiItemSending;
                this.mUserDefaults.TcCharacterEnabled = this.mNewPrinterSettings.TcCharacterEnabled;
                this.mUserDefaults.CrcEnabled = this.mNewPrinterSettings.CrcEnabled;
                this.mUserDefaults.ReceiveTimeout = this.mNewPrinterSettings.ReceiveTimeout;
            }

            // 次の状態を保存
            this.mOldPrinterSettings = this.mNewPrinterSettings;

            // The line above marks the edits as applied and is reached only when nothing earlier
            // threw. The rest writes server settings, for administrators only.
            if (this.mIsAdministrator)
            {
                // ログ
                var logLevelName = this.comboBoxLogLevel.SelectedItem as String;
                // An unrecognised name falls back to Information.
                var logLevel = SourceLevelsConverter.ConvertFromString(logLevelName, SourceLevels.Information);
                // Only a changed level is stored, and it is followed by custom control code 129 to
                // the service.
                if (this.mUserDefaults.LogLevel != logLevel)
                {
                    this.mUserDefaults.LogLevel = logLevel;
                    if (this.mServiceController != null)
                    {
                        try
                        {
                            // ExecuteCommand throws InvalidOperationException when the service
                            // cannot take the command. That is ignored only when the service is
                            // stopped; any other state rethrows.
                            this.mServiceController.ExecuteCommand(129);
                        }
                        catch (InvalidOperationException)
                        {
                            // サービスが開始していない状態
                            if (this.mServiceController.Status != ServiceControllerStatus.Stopped)
                            {
                                throw;
                            }
                        }
                    }
                }

                // ポート番号
                var serverProtocolString = this.comboBoxServerProtocol.SelectedItem as String;
                // Compares the port text exactly and the protocol case-insensitively. Either
                // change stores both and sends custom control code 128, with the same rule for a
                // stopped service.
                if ((this.mUserDefaults.ServerPortString != this.comboBoxServerPort.Text)
                    || (String.Compare(this.mUserDefaults.ServerProtocolString, serverProtocolString, true, CultureInfo.InvariantCulture) != 0))
                {
                    this.mUserDefaults.ServerProtocolString = serverProtocolString;
                    this.mUserDefaults.ServerPortString = this.comboBoxServerPort.Text;
                    if (this.mServiceController != null)
                    {
                        try
                        {
                            this.mServiceController.ExecuteCommand(128);
                        }
                        catch (InvalidOperationException)
                        {
                            // サービスが開始していない状態
                            if (this.mServiceController.Status != ServiceControllerStatus.Stopped)
                            {
                                throw;
                            }
                        }
                    }
                }

                // サービスのスタートアップ
                var serviceStartModeName = this.comboBoxServiceStartMode.SelectedItem as String;
                // An unrecognised name gives Unknown, which the ServiceStartMode setter ignores.
                var serviceStartMode = Win32ServiceStartModeConverter.ConvertFromString(serviceStartModeName, Win32ServiceStartMode.Unknown);
                // Skips the WMI write when the mode is unchanged; the setter repeats the same
                // comparison.
                if (serviceStartMode != this.ServiceStartMode)
                {
                    this.ServiceStartMode = serviceStartMode;
                }

                // 設定ファイル
                this.mUserDefaults.ImportSettingsFileLocation = this.textBoxImportSettingsFileLocation.Text;

                // プリンタ設定の変更権限
                this.mUserDefaults.RestrictionPrinterSettingsEnabled = !this.checkBoxPrinterSettingsEnabled.Checked;

                // プリンタ切り替えの許可
                this.mUserDefaults.RestrictionPrinterSwitchingEnabled = !this.checkBoxPrinterSwitchingEnabled.Checked;
            }

            // Always true at this point, because failures after the checks throw instead of
            // returning false.
            return result;
        }

        /// <summary>
        /// Returns true when the port text parses as an integer from 1 to 65535. Bad text in an
        /// enabled box gets a warning naming the field and range, and the method returns false. In
        /// a disabled box the text is reset to the stored port and the method returns true.
        /// Example: "70000" fails the range check and "abc" fails Parse.
        /// </summary>
        private Boolean CheckAndRecoverServerPort()
        {
            var result = true;

            try
            {
                // Parse with the invariant culture rejects empty text, letters and values beyond
                // Int32; "-5" parses but then fails the range check.
                var value = Int32.Parse(this.comboBoxServerPort.Text, CultureInfo.InvariantCulture);
                if ((value < 1) || (65535 < value))
                {
                    // Thrown only to reach the shared catch below, the same path as parse
                    // failures.
                    throw new ArgumentException();
                }
            }
            catch
            {
                if (this.comboBoxServerPort.Enabled)
                {
                    var message = String.Format(
                        CultureInfo.InvariantCulture,
                        Telrivia.SmaPri.Driver.Config.Strings.ErrorMessages.SettingValueOutOfRange,
                        this.labelServerPortTitle.Text,
                        1,
                        65535
                    );
                    MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    result = false;
                }
                else
                {
                    // Restores from the numeric ServerPort value rather than from
                    // ServerPortString.
                    this.comboBoxServerPort.Text = this.mUserDefaults.ServerPort.ToString(CultureInfo.InvariantCulture);
                }
            }

            return result;
        }

        /// <summary>
        /// Accepts an empty path, or an absolute drive path with a file name such as
        /// C:\data\settings.ini. Relative paths, UNC paths, rooted paths without a drive like
        /// \x.ini, and paths ending in a separator are rejected through the catch. A rejection
        /// warns and returns false in an enabled box; in a disabled box it restores the stored path
        /// and returns true.
        /// </summary>
        private Boolean CheckAndRecoverImportSettingsFilePath()
        {
            var result = true;

            try
            {
                var filePath = this.textBoxImportSettingsFileLocation.Text;
                if (String.IsNullOrEmpty(filePath) == false)
                {
                    if (Path.IsPathRooted(filePath) == false)
                    {
                        throw new ArgumentException();
                    }
                    var rootPath = Path.GetPathRoot(filePath);
                    if (String.IsNullOrEmpty(rootPath))
                    {
                        throw new ArgumentException();
                    }
                    // A UNC root such as \\host\share and a bare \ root both start with a
                    // backslash, so only drive-letter roots pass.
                    if (rootPath.StartsWith(@"\"))
                    {
                        throw new ArgumentException();
                    }
                    var fileName = Path.GetFileName(filePath);
                    // A path ending in a separator, such as C:\data\, has an empty file name.
                    if (String.IsNullOrEmpty(fileName))
                    {
                        throw new ArgumentException();
                    }
                }
            }
            catch
            {
                if (this.textBoxImportSettingsFileLocation.Enabled)
                {
                    var message = String.Format(
                        CultureInfo.InvariantCulture,
                        Telrivia.SmaPri.Driver.Config.Strings.ErrorMessages.InvalidFilePath,
                        this.labelImportSettingsFileLocationTitle.Text
                    );
                    MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    result = false;
                }
                else
                {
                    this.textBoxImportSettingsFileLocation.Text = this.mUserDefaults.ImportSettingsFileLocation;
                }
            }

            return result;
        }

        /// <summary>
        /// Resolves the service executable from WMI's PathName and reads its version resource,
        /// returning null when there is no WMI object or no path. One leading and one trailing
        /// double quote are removed, so a quoted C:\Svc\svc.exe becomes unquoted. Both callers
        /// catch errors from GetVersionInfo.
        /// </summary>
        private FileVersionInfo GetServiceVersionInfo()
        {
            String fileName = (this.mServiceManagementObject != null) ? this.mServiceManagementObject["PathName"] as String : null;
            if (String.IsNullOrEmpty(fileName) == false)
            {
                if (fileName.StartsWith("\""))
                {
                    fileName = fileName.Substring(1);
                }
                if (fileName.EndsWith("\""))
                {
                    fileName = fileName.Substring(0, fileName.Length - 1);
                }
            }

            return (String.IsNullOrEmpty(fileName) == false) ? FileVersionInfo.GetVersionInfo(fileName) : null;
        }

        /// <summary>
        /// Value type holding one full set of printer settings, so assignment copies it and the
        /// applied and edited copies never share state. Equality uses ValueType.Equals, which
        /// compares every field, strings by value; GetHashCode is the ValueType one.
        /// </summary>
        private struct PrinterSettings
        {
            public PrinterType PrinterType;
            public DestinationType DestinationType;
            public String PrinterDriverName;
            public String BluetoothDeviceAddress;
            public Boolean BluetoothDeviceFilterEnabled;
            public String BluetoothDeviceFilterString;
            public Boolean MultiItemSending;
            public Boolean TcCharacterEnabled;
            public Boolean CrcEnabled;
            public Int32 ReceiveTimeout;

            public static Boolean operator==(PrinterSettings left, PrinterSettings right)
            {
                // Example: two copies that differ only in ReceiveTimeout compare unequal, which
                // enables Apply and triggers the test-print warning.
                var result = left.Equals(right);
                return result;
            }

            public static Boolean operator!=(PrinterSettings left, PrinterSettings right)
            {
                var result = !(left == right);
                return result;
            }

            public override Boolean Equals(Object obj)
            {
                var result = base.Equals(obj);
                return result;
            }

            public override Int32 GetHashCode()
            {
                var result = base.GetHashCode();
                return result;
            }
        }

        #region UI コンポーネント

        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private TabControl tabControl;
        private TabPage tabPageServerStatus;
        private GroupBox groupBoxPrinter;
        private Button buttonTestPrint;
        private Button buttonPrinterSettings;
        private Label labelDestinationType;
        private ComboBox comboBoxPrinter;
        private GroupBox groupBoxServerPort;
        private Label labelServerPort;
        private GroupBox groupBoxService;
        private Button buttonServiceContinue;
        private Button buttonServicePause;
        private Button buttonServiceStop;
        private Label labelServiceStatusTitle;
        private Button buttonServiceStart;
        private TabPage tabPageServerSettings;
        private CheckBox checkBoxPrinterSwitchingEnabled;
        private CheckBox checkBoxPrinterSettingsEnabled;
        private Button buttonImportSettingsFileLocation;
        private TextBox textBoxImportSettingsFileLocation;
        private Label labelImportSettingsFileLocationTitle;
        private ComboBox comboBoxLogLevel;
        private Label labelLogLevelTitle;
        private Label labelServerPortTitle;
        private ComboBox comboBoxServerPort;
        private Label labelServiceStartModeTitle;
        private ComboBox comboBoxServiceStartMode;
        private TabPage tabPageVersion;
        private Label labelConfigurationToolVersionTitle;
        private Label labelServiceVersionTitle;
        private Label labelConfigurationToolVersion;
        private Label labelCopyright;
        private Label labelServiceVersion;
        private Label labelApplicationTitle;
        private PictureBox pictureBoxApplicationIcon;
        private Button buttonLog;
        private Button buttonApply;
        private Button buttonOK;
        private Button buttonCancel;
        private Label labelServiceStatus;
        private System.Windows.Forms.Timer timerServiceStatus;
        private Label labelPrinter;
        private Label labelWarning;
        private PictureBox pictureBoxWarning;
        private Label labelServerProtocolTitle;
        private ComboBox comboBoxServerProtocol;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out every control, fills the fixed combo box items and attaches the
        /// event handlers above. It also starts the status timer at 1000 ms, leaves Apply disabled
        /// until the first edit, and binds Enter to OK and Esc to Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWindow));
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageServerStatus = new System.Windows.Forms.TabPage();
            this.groupBoxPrinter = new System.Windows.Forms.GroupBox();
            this.labelPrinter = new System.Windows.Forms.Label();
            this.buttonTestPrint = new System.Windows.Forms.Button();
            this.buttonPrinterSettings = new System.Windows.Forms.Button();
            this.labelDestinationType = new System.Windows.Forms.Label();
            this.comboBoxPrinter = new System.Windows.Forms.ComboBox();
            this.groupBoxServerPort = new System.Windows.Forms.GroupBox();
            this.labelServerPort = new System.Windows.Forms.Label();
            this.groupBoxService = new System.Windows.Forms.GroupBox();
            this.labelServiceStatus = new System.Windows.Forms.Label();
            this.buttonServiceContinue = new System.Windows.Forms.Button();
            this.buttonServicePause = new System.Windows.Forms.Button();
            this.buttonServiceStop = new System.Windows.Forms.Button();
            this.labelServiceStatusTitle = new System.Windows.Forms.Label();
            this.buttonServiceStart = new System.Windows.Forms.Button();
            this.tabPageServerSettings = new System.Windows.Forms.TabPage();
            this.labelServerProtocolTitle = new System.Windows.Forms.Label();
            this.comboBoxServerProtocol = new System.Windows.Forms.ComboBox();
            this.labelWarning = new System.Windows.Forms.Label();
            this.pictureBoxWarning = new System.Windows.Forms.PictureBox();
            this.checkBoxPrinterSwitchingEnabled = new System.Windows.Forms.CheckBox();
            this.checkBoxPrinterSettingsEnabled = new System.Windows.Forms.CheckBox();
            this.buttonImportSettingsFileLocation = new System.Windows.Forms.Button();
            this.textBoxImportSettingsFileLocation = new System.Windows.Forms.TextBox();
            this.labelImportSettingsFileLocationTitle = new System.Windows.Forms.Label();
            this.comboBoxLogLevel = new System.Windows.Forms.ComboBox();
            this.labelLogLevelTitle = new System.Windows.Forms.Label();
            this.labelServerPortTitle = new System.Windows.Forms.Label();
            this.comboBoxServerPort = new System.Windows.Forms.ComboBox();
            this.labelServiceStartModeTitle = new System.Windows.Forms.Label();
            this.comboBoxServiceStartMode = new System.Windows.Forms.ComboBox();
            this.tabPageVersion = new System.Windows.Forms.TabPage();
            this.labelConfigurationToolVersionTitle = new System.Windows.Forms.Label();
            this.labelServiceVersionTitle = new System.Windows.Forms.Label();
            this.labelConfigurationToolVersion = new System.Windows.Forms.Label();
            this.labelCopyright = new System.Windows.Forms.Label();
            this.labelServiceVersion = new System.Windows.Forms.Label();
            this.labelApplicationTitle = new System.Windows.Forms.Label();
            this.pictureBoxApplicationIcon = new System.Windows.Forms.PictureBox();
            this.buttonLog = new System.Windows.Forms.Button();
            this.buttonApply = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.timerServiceStatus = new System.Windows.Forms.Timer(this.components);
            this.tabControl.SuspendLayout();
            this.tabPageServerStatus.SuspendLayout();
            this.groupBoxPrinter.SuspendLayout();
            this.groupBoxServerPort.SuspendLayout();
            this.groupBoxService.SuspendLayout();
            this.tabPageServerSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (this.pictureBoxWarning)).BeginInit();
            this.tabPageVersion.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (this.pictureBoxApplicationIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                                                                             | System.Windows.Forms.AnchorStyles.Left)
                                                                            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tabPageServerStatus);
            this.tabControl.Controls.Add(this.tabPageServerSettings);
            this.tabControl.Controls.Add(this.tabPageVersion);
            this.tabControl.Location = new System.Drawing.Point(12, 12);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(424, 344);
            this.tabControl.TabIndex = 0;
            this.tabControl.Deselecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabControl_Deselecting);
            // 
            // tabPageServerStatus
            // 
            this.tabPageServerStatus.Controls.Add(this.groupBoxPrinter);
            this.tabPageServerStatus.Controls.Add(this.groupBoxServerPort);
            this.tabPageServerStatus.Controls.Add(this.groupBoxService);
            this.tabPageServerStatus.Location = new System.Drawing.Point(4, 22);
            this.tabPageServerStatus.Name = "tabPageServerStatus";
            this.tabPageServerStatus.Padding = new System.Windows.Forms.Padding(6);
            this.tabPageServerStatus.Size = new System.Drawing.Size(416, 318);
            this.tabPageServerStatus.TabIndex = 0;
            this.tabPageServerStatus.Text = "サーバーの状態";
            this.tabPageServerStatus.UseVisualStyleBackColor = true;
            // 
            // groupBoxPrinter
            // 
            this.groupBoxPrinter.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxPrinter.Controls.Add(this.labelPrinter);
            this.groupBoxPrinter.Controls.Add(this.buttonTestPrint);
            this.groupBoxPrinter.Controls.Add(this.buttonPrinterSettings);
            this.groupBoxPrinter.Controls.Add(this.labelDestinationType);
            this.groupBoxPrinter.Controls.Add(this.comboBoxPrinter);
            this.groupBoxPrinter.Location = new System.Drawing.Point(9, 143);
            this.groupBoxPrinter.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.groupBoxPrinter.Name = "groupBoxPrinter";
            this.groupBoxPrinter.Size = new System.Drawing.Size(398, 76);
            this.groupBoxPrinter.TabIndex = 2;
            this.groupBoxPrinter.TabStop = false;
            this.groupBoxPrinter.Text = "選択中プリンタ名";
            // 
            // labelPrinter
            // 
            this.labelPrinter.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelPrinter.Location = new System.Drawing.Point(102, 21);
            this.labelPrinter.Margin = new System.Windows.Forms.Padding(3);
            this.labelPrinter.Name = "labelPrinter";
            this.labelPrinter.Size = new System.Drawing.Size(290, 12);
            this.labelPrinter.TabIndex = 1;
            this.labelPrinter.UseMnemonic = false;
            // 
            // buttonTestPrint
            // 
            this.buttonTestPrint.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonTestPrint.Location = new System.Drawing.Point(292, 44);
            this.buttonTestPrint.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.buttonTestPrint.Name = "buttonTestPrint";
            this.buttonTestPrint.Size = new System.Drawing.Size(100, 23);
            this.buttonTestPrint.TabIndex = 4;
            this.buttonTestPrint.Text = "テスト印刷(&P)";
            this.buttonTestPrint.UseVisualStyleBackColor = true;
            this.buttonTestPrint.Click += new System.EventHandler(this.buttonTestPrint_Click);
            // 
            // buttonPrinterSettings
            // 
            this.buttonPrinterSettings.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonPrinterSettings.Location = new System.Drawing.Point(186, 44);
            this.buttonPrinterSettings.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.buttonPrinterSettings.Name = "buttonPrinterSettings";
            this.buttonPrinterSettings.Size = new System.Drawing.Size(100, 23);
            this.buttonPrinterSettings.TabIndex = 3;
            this.buttonPrinterSettings.Text = "プリンタ設定...(&C)";
            this.buttonPrinterSettings.UseVisualStyleBackColor = true;
            this.buttonPrinterSettings.Click += new System.EventHandler(this.buttonPrinterSettings_Click);
            // 
            // labelDestinationType
            // 
            this.labelDestinationType.AutoSize = true;
            this.labelDestinationType.Location = new System.Drawing.Point(6, 21);
            this.labelDestinationType.Margin = new System.Windows.Forms.Padding(3);
            this.labelDestinationType.Name = "labelDestinationType";
            this.labelDestinationType.Size = new System.Drawing.Size(86, 12);
            this.labelDestinationType.TabIndex = 0;
            this.labelDestinationType.Text = "プリンタドライバー:";
            // 
            // comboBoxPrinter
            // 
            this.comboBoxPrinter.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxPrinter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPrinter.FormattingEnabled = true;
            this.comboBoxPrinter.Location = new System.Drawing.Point(102, 18);
            this.comboBoxPrinter.Name = "comboBoxPrinter";
            this.comboBoxPrinter.Size = new System.Drawing.Size(290, 20);
            this.comboBoxPrinter.TabIndex = 2;
            this.comboBoxPrinter.SelectionChangeCommitted += new System.EventHandler(this.comboBoxPrinter_SelectionChangeCommitted);
            // 
            // groupBoxServerPort
            // 
            this.groupBoxServerPort.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxServerPort.Controls.Add(this.labelServerPort);
            this.groupBoxServerPort.Location = new System.Drawing.Point(9, 92);
            this.groupBoxServerPort.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.groupBoxServerPort.Name = "groupBoxServerPort";
            this.groupBoxServerPort.Size = new System.Drawing.Size(398, 39);
            this.groupBoxServerPort.TabIndex = 1;
            this.groupBoxServerPort.TabStop = false;
            this.groupBoxServerPort.Text = "サーバーURL";
            // 
            // labelServerPort
            // 
            this.labelServerPort.AutoSize = true;
            this.labelServerPort.Location = new System.Drawing.Point(6, 18);
            this.labelServerPort.Margin = new System.Windows.Forms.Padding(3);
            this.labelServerPort.Name = "labelServerPort";
            this.labelServerPort.Size = new System.Drawing.Size(29, 12);
            this.labelServerPort.TabIndex = 0;
            this.labelServerPort.Text = "8080";
            // 
            // groupBoxService
            // 
            this.groupBoxService.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxService.Controls.Add(this.labelServiceStatus);
            this.groupBoxService.Controls.Add(this.buttonServiceContinue);
            this.groupBoxService.Controls.Add(this.buttonServicePause);
            this.groupBoxService.Controls.Add(this.buttonServiceStop);
            this.groupBoxService.Controls.Add(this.labelServiceStatusTitle);
            this.groupBoxService.Controls.Add(this.buttonServiceStart);
            this.groupBoxService.Location = new System.Drawing.Point(9, 12);
            this.groupBoxService.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.groupBoxService.Name = "groupBoxService";
            this.groupBoxService.Size = new System.Drawing.Size(398, 68);
            this.groupBoxService.TabIndex = 0;
            this.groupBoxService.TabStop = false;
            this.groupBoxService.Text = "サービスのステータス/制御";
            // 
            // labelServiceStatus
            // 
            this.labelServiceStatus.AutoSize = true;
            this.labelServiceStatus.Location = new System.Drawing.Point(95, 18);
            this.labelServiceStatus.Margin = new System.Windows.Forms.Padding(3);
            this.labelServiceStatus.Name = "labelServiceStatus";
            this.labelServiceStatus.Size = new System.Drawing.Size(29, 12);
            this.labelServiceStatus.TabIndex = 1;
            this.labelServiceStatus.Text = "開始";
            // 
            // buttonServiceContinue
            // 
            this.buttonServiceContinue.Location = new System.Drawing.Point(300, 36);
            this.buttonServiceContinue.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.buttonServiceContinue.Name = "buttonServiceContinue";
            this.buttonServiceContinue.Size = new System.Drawing.Size(92, 23);
            this.buttonServiceContinue.TabIndex = 5;
            this.buttonServiceContinue.Text = "再開(&R)";
            this.buttonServiceContinue.UseVisualStyleBackColor = true;
            this.buttonServiceContinue.Click += new System.EventHandler(this.buttonServiceContinue_Click);
            // 
            // buttonServicePause
            // 
            this.buttonServicePause.Location = new System.Drawing.Point(202, 36);
            this.buttonServicePause.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.buttonServicePause.Name = "buttonServicePause";
            this.buttonServicePause.Size = new System.Drawing.Size(92, 23);
            this.buttonServicePause.TabIndex = 4;
            this.buttonServicePause.Text = "一時停止(&U)";
            this.buttonServicePause.UseVisualStyleBackColor = true;
            this.buttonServicePause.Click += new System.EventHandler(this.buttonServicePause_Click);
            // 
            // buttonServiceStop
            // 
            this.buttonServiceStop.Location = new System.Drawing.Point(104, 36);
            this.buttonServiceStop.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.buttonServiceStop.Name = "buttonServiceStop";
            this.buttonServiceStop.Size = new System.Drawing.Size(92, 23);
            this.buttonServiceStop.TabIndex = 3;
            this.buttonServiceStop.Text = "停止(&T)";
            this.buttonServiceStop.UseVisualStyleBackColor = true;
            this.buttonServiceStop.Click += new System.EventHandler(this.buttonServiceStop_Click);
            // 
            // labelServiceStatusTitle
            // 
            this.labelServiceStatusTitle.AutoSize = true;
            this.labelServiceStatusTitle.Location = new System.Drawing.Point(6, 18);
            this.labelServiceStatusTitle.Margin = new System.Windows.Forms.Padding(3);
            this.labelServiceStatusTitle.Name = "labelServiceStatusTitle";
            this.labelServiceStatusTitle.Size = new System.Drawing.Size(78, 12);
            this.labelServiceStatusTitle.TabIndex = 0;
            this.labelServiceStatusTitle.Text = "サービスの状態:";
            // 
            // buttonServiceStart
            // 
            this.buttonServiceStart.Location = new System.Drawing.Point(6, 36);
            this.buttonServiceStart.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.buttonServiceStart.Name = "buttonServiceStart";
            this.buttonServiceStart.Size = new System.Drawing.Size(92, 23);
            this.buttonServiceStart.TabIndex = 2;
            this.buttonServiceStart.Text = "開始(&S)";
            this.buttonServiceStart.UseVisualStyleBackColor = true;
            this.buttonServiceStart.Click += new System.EventHandler(this.buttonServiceStart_Click);
            // 
            // tabPageServerSettings
            // 
            this.tabPageServerSettings.Controls.Add(this.labelServerProtocolTitle);
            this.tabPageServerSettings.Controls.Add(this.comboBoxServerProtocol);
            this.tabPageServerSettings.Controls.Add(this.labelWarning);
            this.tabPageServerSettings.Controls.Add(this.pictureBoxWarning);
            this.tabPageServerSettings.Controls.Add(this.checkBoxPrinterSwitchingEnabled);
            this.tabPageServerSettings.Controls.Add(this.checkBoxPrinterSettingsEnabled);
            this.tabPageServerSettings.Controls.Add(this.buttonImportSettingsFileLocation);
            this.tabPageServerSettings.Controls.Add(this.textBoxImportSettingsFileLocation);
            this.tabPageServerSettings.Controls.Add(this.labelImportSettingsFileLocationTitle);
            this.tabPageServerSettings.Controls.Add(this.comboBoxLogLevel);
            this.tabPageServerSettings.Controls.Add(this.labelLogLevelTitle);
            this.tabPageServerSettings.Controls.Add(this.labelServerPortTitle);
            this.tabPageServerSettings.Controls.Add(this.comboBoxServerPort);
            this.tabPageServerSettings.Controls.Add(this.labelServiceStartModeTitle);
            this.tabPageServerSettings.Controls.Add(this.comboBoxServiceStartMode);
            this.tabPageServerSettings.Location = new System.Drawing.Point(4, 22);
            this.tabPageServerSettings.Name = "tabPageServerSettings";
            this.tabPageServerSettings.Padding = new System.Windows.Forms.Padding(6);
            this.tabPageServerSettings.Size = new System.Drawing.Size(416, 318);
            this.tabPageServerSettings.TabIndex = 1;
            this.tabPageServerSettings.Text = "サーバー設定";
            this.tabPageServerSettings.UseVisualStyleBackColor = true;
            // 
            // labelServerProtocolTitle
            // 
            this.labelServerProtocolTitle.AutoSize = true;
            this.labelServerProtocolTitle.Location = new System.Drawing.Point(9, 44);
            this.labelServerProtocolTitle.Margin = new System.Windows.Forms.Padding(3);
            this.labelServerProtocolTitle.Name = "labelServerProtocolTitle";
            this.labelServerProtocolTitle.Size = new System.Drawing.Size(89, 12);
            this.labelServerProtocolTitle.TabIndex = 2;
            this.labelServerProtocolTitle.Text = "サーバープロトコル";
            // 
            // comboBoxServerProtocol
            // 
            this.comboBoxServerProtocol.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxServerProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxServerProtocol.FormattingEnabled = true;
            this.comboBoxServerProtocol.Items.AddRange(new object[] {
            "HTTP",
            "HTTPS"});
            this.comboBoxServerProtocol.Location = new System.Drawing.Point(119, 41);
            this.comboBoxServerProtocol.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.comboBoxServerProtocol.Name = "comboBoxServerProtocol";
            this.comboBoxServerProtocol.Size = new System.Drawing.Size(288, 20);
            this.comboBoxServerProtocol.TabIndex = 3;
            this.comboBoxServerProtocol.SelectionChangeCommitted += new System.EventHandler(this.comboBoxServerProtocol_SelectionChangeCommitted);
            // 
            // labelWarning
            // 
            this.labelWarning.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelWarning.AutoSize = true;
            this.labelWarning.Location = new System.Drawing.Point(31, 295);
            this.labelWarning.Name = "labelWarning";
            this.labelWarning.Size = new System.Drawing.Size(245, 12);
            this.labelWarning.TabIndex = 13;
            this.labelWarning.Text = "設定を変更するには管理者として実行してください。";
            // 
            // pictureBoxWarning
            // 
            this.pictureBoxWarning.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBoxWarning.Location = new System.Drawing.Point(9, 293);
            this.pictureBoxWarning.Name = "pictureBoxWarning";
            this.pictureBoxWarning.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxWarning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxWarning.TabIndex = 12;
            this.pictureBoxWarning.TabStop = false;
            // 
            // checkBoxPrinterSwitchingEnabled
            // 
            this.checkBoxPrinterSwitchingEnabled.AutoSize = true;
            this.checkBoxPrinterSwitchingEnabled.Location = new System.Drawing.Point(9, 204);
            this.checkBoxPrinterSwitchingEnabled.Name = "checkBoxPrinterSwitchingEnabled";
            this.checkBoxPrinterSwitchingEnabled.Size = new System.Drawing.Size(141, 16);
            this.checkBoxPrinterSwitchingEnabled.TabIndex = 12;
            this.checkBoxPrinterSwitchingEnabled.Text = "プリンタの切り替えを許可";
            this.checkBoxPrinterSwitchingEnabled.UseVisualStyleBackColor = true;
            this.checkBoxPrinterSwitchingEnabled.Click += new System.EventHandler(this.checkBoxPrinterSwitchingEnabled_Click);
            // 
            // checkBoxPrinterSettingsEnabled
            // 
            this.checkBoxPrinterSettingsEnabled.AutoSize = true;
            this.checkBoxPrinterSettingsEnabled.Location = new System.Drawing.Point(9, 182);
            this.checkBoxPrinterSettingsEnabled.Name = "checkBoxPrinterSettingsEnabled";
            this.checkBoxPrinterSettingsEnabled.Size = new System.Drawing.Size(148, 16);
            this.checkBoxPrinterSettingsEnabled.TabIndex = 11;
            this.checkBoxPrinterSettingsEnabled.Text = "プリンタ設定の変更を許可";
            this.checkBoxPrinterSettingsEnabled.UseVisualStyleBackColor = true;
            this.checkBoxPrinterSettingsEnabled.Click += new System.EventHandler(this.checkBoxPrinterSettingsEnabled_Click);
            // 
            // buttonImportSettingsFileLocation
            // 
            this.buttonImportSettingsFileLocation.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonImportSettingsFileLocation.Location = new System.Drawing.Point(332, 153);
            this.buttonImportSettingsFileLocation.Name = "buttonImportSettingsFileLocation";
            this.buttonImportSettingsFileLocation.Size = new System.Drawing.Size(75, 23);
            this.buttonImportSettingsFileLocation.TabIndex = 10;
            this.buttonImportSettingsFileLocation.Text = "参照(&B)";
            this.buttonImportSettingsFileLocation.UseVisualStyleBackColor = true;
            this.buttonImportSettingsFileLocation.Click += new System.EventHandler(this.buttonImportSettingsFileLocation_Click);
            // 
            // textBoxImportSettingsFileLocation
            // 
            this.textBoxImportSettingsFileLocation.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxImportSettingsFileLocation.Location = new System.Drawing.Point(119, 128);
            this.textBoxImportSettingsFileLocation.Name = "textBoxImportSettingsFileLocation";
            this.textBoxImportSettingsFileLocation.Size = new System.Drawing.Size(288, 19);
            this.textBoxImportSettingsFileLocation.TabIndex = 9;
            this.textBoxImportSettingsFileLocation.TextChanged += new System.EventHandler(this.textBoxImportSettingsFileLocation_TextChanged);
            // 
            // labelImportSettingsFileLocationTitle
            // 
            this.labelImportSettingsFileLocationTitle.AutoSize = true;
            this.labelImportSettingsFileLocationTitle.Location = new System.Drawing.Point(9, 131);
            this.labelImportSettingsFileLocationTitle.Margin = new System.Windows.Forms.Padding(3);
            this.labelImportSettingsFileLocationTitle.Name = "labelImportSettingsFileLocationTitle";
            this.labelImportSettingsFileLocationTitle.Size = new System.Drawing.Size(63, 12);
            this.labelImportSettingsFileLocationTitle.TabIndex = 8;
            this.labelImportSettingsFileLocationTitle.Text = "設定ファイル";
            // 
            // comboBoxLogLevel
            // 
            this.comboBoxLogLevel.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxLogLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLogLevel.FormattingEnabled = true;
            this.comboBoxLogLevel.Location = new System.Drawing.Point(119, 99);
            this.comboBoxLogLevel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.comboBoxLogLevel.Name = "comboBoxLogLevel";
            this.comboBoxLogLevel.Size = new System.Drawing.Size(288, 20);
            this.comboBoxLogLevel.TabIndex = 7;
            this.comboBoxLogLevel.SelectionChangeCommitted += new System.EventHandler(this.comboBoxLogLevel_SelectionChangeCommitted);
            // 
            // labelLogLevelTitle
            // 
            this.labelLogLevelTitle.AutoSize = true;
            this.labelLogLevelTitle.Location = new System.Drawing.Point(9, 102);
            this.labelLogLevelTitle.Margin = new System.Windows.Forms.Padding(3);
            this.labelLogLevelTitle.Name = "labelLogLevelTitle";
            this.labelLogLevelTitle.Size = new System.Drawing.Size(76, 12);
            this.labelLogLevelTitle.TabIndex = 6;
            this.labelLogLevelTitle.Text = "ログ出力レベル";
            // 
            // labelServerPortTitle
            // 
            this.labelServerPortTitle.AutoSize = true;
            this.labelServerPortTitle.Location = new System.Drawing.Point(9, 73);
            this.labelServerPortTitle.Margin = new System.Windows.Forms.Padding(3);
            this.labelServerPortTitle.Name = "labelServerPortTitle";
            this.labelServerPortTitle.Size = new System.Drawing.Size(97, 12);
            this.labelServerPortTitle.TabIndex = 4;
            this.labelServerPortTitle.Text = "サーバーポート番号";
            // 
            // comboBoxServerPort
            // 
            this.comboBoxServerPort.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxServerPort.FormattingEnabled = true;
            this.comboBoxServerPort.Items.AddRange(new object[] {
            "8000",
            "8001",
            "8002",
            "8080",
            "8081",
            "8082"});
            this.comboBoxServerPort.Location = new System.Drawing.Point(119, 70);
            this.comboBoxServerPort.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.comboBoxServerPort.Name = "comboBoxServerPort";
            this.comboBoxServerPort.Size = new System.Drawing.Size(288, 20);
            this.comboBoxServerPort.TabIndex = 5;
            this.comboBoxServerPort.SelectionChangeCommitted += new System.EventHandler(this.comboBoxServerPort_SelectionChangeCommitted);
            this.comboBoxServerPort.TextUpdate += new System.EventHandler(this.comboBoxServerPort_TextUpdate);
            // 
            // labelServiceStartModeTitle
            // 
            this.labelServiceStartModeTitle.AutoSize = true;
            this.labelServiceStartModeTitle.Location = new System.Drawing.Point(9, 15);
            this.labelServiceStartModeTitle.Margin = new System.Windows.Forms.Padding(3);
            this.labelServiceStartModeTitle.Name = "labelServiceStartModeTitle";
            this.labelServiceStartModeTitle.Size = new System.Drawing.Size(99, 12);
            this.labelServiceStartModeTitle.TabIndex = 0;
            this.labelServiceStartModeTitle.Text = "スタートアップの種類";
            // 
            // comboBoxServiceStartMode
            // 
            this.comboBoxServiceStartMode.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxServiceStartMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxServiceStartMode.FormattingEnabled = true;
            this.comboBoxServiceStartMode.Items.AddRange(new object[] {
            "自動",
            "手動",
            "無効"});
            this.comboBoxServiceStartMode.Location = new System.Drawing.Point(119, 12);
            this.comboBoxServiceStartMode.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.comboBoxServiceStartMode.Name = "comboBoxServiceStartMode";
            this.comboBoxServiceStartMode.Size = new System.Drawing.Size(288, 20);
            this.comboBoxServiceStartMode.TabIndex = 1;
            this.comboBoxServiceStartMode.SelectionChangeCommitted += new System.EventHandler(this.comboBoxServiceStartMode_SelectionChangeCommitted);
            // 
            // tabPageVersion
            // 
            this.tabPageVersion.Controls.Add(this.labelConfigurationToolVersionTitle);
            this.tabPageVersion.Controls.Add(this.labelServiceVersionTitle);
            this.tabPageVersion.Controls.Add(this.labelConfigurationToolVersion);
            this.tabPageVersion.Controls.Add(this.labelCopyright);
            this.tabPageVersion.Controls.Add(this.labelServiceVersion);
            this.tabPageVersion.Controls.Add(this.labelApplicationTitle);
            this.tabPageVersion.Controls.Add(this.pictureBoxApplicationIcon);
            this.tabPageVersion.Location = new System.Drawing.Point(4, 22);
            this.tabPageVersion.Name = "tabPageVersion";
            this.tabPageVersion.Padding = new System.Windows.Forms.Padding(12);
            this.tabPageVersion.Size = new System.Drawing.Size(416, 318);
            this.tabPageVersion.TabIndex = 2;
            this.tabPageVersion.Text = "バージョン情報";
            this.tabPageVersion.UseVisualStyleBackColor = true;
            // 
            // labelConfigurationToolVersionTitle
            // 
            this.labelConfigurationToolVersionTitle.AutoSize = true;
            this.labelConfigurationToolVersionTitle.Location = new System.Drawing.Point(102, 66);
            this.labelConfigurationToolVersionTitle.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this.labelConfigurationToolVersionTitle.Name = "labelConfigurationToolVersionTitle";
            this.labelConfigurationToolVersionTitle.Size = new System.Drawing.Size(58, 12);
            this.labelConfigurationToolVersionTitle.TabIndex = 3;
            this.labelConfigurationToolVersionTitle.Text = "設定ツール";
            // 
            // labelServiceVersionTitle
            // 
            this.labelServiceVersionTitle.AutoSize = true;
            this.labelServiceVersionTitle.Location = new System.Drawing.Point(102, 48);
            this.labelServiceVersionTitle.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this.labelServiceVersionTitle.Name = "labelServiceVersionTitle";
            this.labelServiceVersionTitle.Size = new System.Drawing.Size(42, 12);
            this.labelServiceVersionTitle.TabIndex = 1;
            this.labelServiceVersionTitle.Text = "サービス";
            // 
            // labelConfigurationToolVersion
            // 
            this.labelConfigurationToolVersion.AutoSize = true;
            this.labelConfigurationToolVersion.Location = new System.Drawing.Point(180, 66);
            this.labelConfigurationToolVersion.Margin = new System.Windows.Forms.Padding(3);
            this.labelConfigurationToolVersion.Name = "labelConfigurationToolVersion";
            this.labelConfigurationToolVersion.Size = new System.Drawing.Size(41, 12);
            this.labelConfigurationToolVersion.TabIndex = 4;
            this.labelConfigurationToolVersion.Text = "Ver. {0}";
            // 
            // labelCopyright
            // 
            this.labelCopyright.AutoSize = true;
            this.labelCopyright.Location = new System.Drawing.Point(13, 96);
            this.labelCopyright.Margin = new System.Windows.Forms.Padding(6);
            this.labelCopyright.Name = "labelCopyright";
            this.labelCopyright.Size = new System.Drawing.Size(316, 12);
            this.labelCopyright.TabIndex = 5;
            this.labelCopyright.Text = "Copyright © 2014 TELRIVIA CORPORATION. All rights reserved.";
            // 
            // labelServiceVersion
            // 
            this.labelServiceVersion.AutoSize = true;
            this.labelServiceVersion.Location = new System.Drawing.Point(180, 48);
            this.labelServiceVersion.Margin = new System.Windows.Forms.Padding(3);
            this.labelServiceVersion.Name = "labelServiceVersion";
            this.labelServiceVersion.Size = new System.Drawing.Size(41, 12);
            this.labelServiceVersion.TabIndex = 2;
            this.labelServiceVersion.Text = "Ver. {0}";
            // 
            // labelApplicationTitle
            // 
            this.labelApplicationTitle.AutoSize = true;
            this.labelApplicationTitle.Location = new System.Drawing.Point(102, 24);
            this.labelApplicationTitle.Margin = new System.Windows.Forms.Padding(12, 12, 6, 6);
            this.labelApplicationTitle.Name = "labelApplicationTitle";
            this.labelApplicationTitle.Size = new System.Drawing.Size(110, 12);
            this.labelApplicationTitle.TabIndex = 0;
            this.labelApplicationTitle.Text = "TELRIVIA SmaPri Driver";
            // 
            // pictureBoxApplicationIcon
            // 
            this.pictureBoxApplicationIcon.Image = global::Telrivia.SmaPri.Driver.Config.Properties.Resources.SmaPriDriver72;
            this.pictureBoxApplicationIcon.Location = new System.Drawing.Point(15, 15);
            this.pictureBoxApplicationIcon.Name = "pictureBoxApplicationIcon";
            this.pictureBoxApplicationIcon.Size = new System.Drawing.Size(72, 72);
            this.pictureBoxApplicationIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxApplicationIcon.TabIndex = 0;
            this.pictureBoxApplicationIcon.TabStop = false;
            // 
            // buttonLog
            // 
            this.buttonLog.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonLog.Location = new System.Drawing.Point(12, 362);
            this.buttonLog.Name = "buttonLog";
            this.buttonLog.Size = new System.Drawing.Size(80, 23);
            this.buttonLog.TabIndex = 1;
            this.buttonLog.Text = "ログ表示(&L)";
            this.buttonLog.UseVisualStyleBackColor = true;
            this.buttonLog.Click += new System.EventHandler(this.buttonLog_Click);
            // 
            // buttonApply
            // 
            this.buttonApply.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonApply.Enabled = false;
            this.buttonApply.Location = new System.Drawing.Point(356, 362);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new System.Drawing.Size(80, 23);
            this.buttonApply.TabIndex = 4;
            this.buttonApply.Text = "適用(&A)";
            this.buttonApply.UseVisualStyleBackColor = true;
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(184, 362);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(80, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(270, 362);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(80, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "キャンセル";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // timerServiceStatus
            // 
            this.timerServiceStatus.Enabled = true;
            this.timerServiceStatus.Interval = 1000;
            this.timerServiceStatus.Tick += new System.EventHandler(this.timerServiceStatus_Tick);
            // 
            // MainWindow
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(448, 397);
            this.Controls.Add(this.buttonLog);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.tabControl);
            this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainWindow";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TELRIVIA SmaPri Driver";
            this.Load += new System.EventHandler(this.MainWindow_Load);
            this.Shown += new System.EventHandler(this.MainWindow_Shown);
            this.Move += new System.EventHandler(this.MainWindow_Move);
            this.Resize += new System.EventHandler(this.MainWindow_Resize);
            this.tabControl.ResumeLayout(false);
            this.tabPageServerStatus.ResumeLayout(false);
            this.groupBoxPrinter.ResumeLayout(false);
            this.groupBoxPrinter.PerformLayout();
            this.groupBoxServerPort.ResumeLayout(false);
            this.groupBoxServerPort.PerformLayout();
            this.groupBoxService.ResumeLayout(false);
            this.groupBoxService.PerformLayout();
            this.tabPageServerSettings.ResumeLayout(false);
            this.tabPageServerSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize) (this.pictureBoxWarning)).EndInit();
            this.tabPageVersion.ResumeLayout(false);
            this.tabPageVersion.PerformLayout();
            ((System.ComponentModel.ISupportInitialize) (this.pictureBoxApplicationIcon)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
