using System;
using System.Drawing;
using System.Windows.Forms;
using Telrivia.Printers;
using Telrivia.SmaPri.Utility;
using Telrivia.Stubs;

namespace Telrivia.SmaPri.Driver.Config
{
    /// <summary>
    /// 周囲の Bluetooth デバイスを検索し、選んだデバイスを返すダイアログです。
    /// </summary>
    public class BluetoothDeviceDiscoveryDialog : Form
    {
        private ListBox listBoxDevices;
        private Button buttonOK;
        private Button buttonCancel;
        private string mDeviceFilterString;

        public BluetoothDeviceDiscoveryDialog()
        {
            this.listBoxDevices = new ListBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();

            this.listBoxDevices.Location = new Point(12, 12);
            this.listBoxDevices.Size = new Size(300, 160);
            this.listBoxDevices.DoubleClick += ( sender, e ) => { if (this.listBoxDevices.SelectedItem != null) this.DialogResult = DialogResult.OK; };

            this.buttonOK.Text = "OK";
            this.buttonOK.Location = new Point(156, 180);
            this.buttonOK.DialogResult = DialogResult.OK;

            this.buttonCancel.Text = "キャンセル";
            this.buttonCancel.Location = new Point(237, 180);
            this.buttonCancel.DialogResult = DialogResult.Cancel;

            this.Text = "デバイスの検索";
            this.ClientSize = new Size(324, 215);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.Controls.AddRange(new Control[] { this.listBoxDevices, this.buttonOK, this.buttonCancel });
        }

        /// <summary>
        /// デバイス名のフィルタ (null ならすべてのデバイス)
        /// </summary>
        public string DeviceFilterString
        {
            set { mDeviceFilterString = value; }
        }

        /// <summary>
        /// 選択されたデバイス (なければ null)
        /// </summary>
        public BluetoothDevice SelectedDevice
        {
            get { return (this.DialogResult == DialogResult.OK) ? this.listBoxDevices.SelectedItem as BluetoothDevice : null; }
        }

        /// <summary>
        /// デバイスを検索して一覧に表示します。
        /// </summary>
        public void StartToDiscover()
        {
            BluetoothDeviceFilter filter = new BluetoothDeviceFilter(mDeviceFilterString != null, mDeviceFilterString);
            this.listBoxDevices.Items.Clear();
            foreach (BluetoothStack.Entry entry in BluetoothStack.Devices())
            {
                BluetoothDevice device = new BluetoothDevice(entry.Address, entry.Name, entry.Bonded);
                if (filter.IsDisplayedDevice(device))
                {
                    this.listBoxDevices.Items.Add(device);
                }
            }
            if (this.listBoxDevices.Items.Count > 0)
            {
                this.listBoxDevices.SelectedIndex = 0;
            }
        }
    }
}
