/*
 * Describes a USB device either by its device interface path, or by a vendor ID, product ID and
 * serial number supplied directly. When a path is present, each ID property is parsed from it on
 * every read by splitting on '#' and then on '&'. Example: for the path x#V&P#S#y, VenderId is V,
 * ProductId is P and SerialNumber is S. IsConnected is true exactly when the path is non-empty.
 * ToString shows the serial number, or a generic display string when there is none.
 */
using System;
using Telrivia.Printers.Strings;

namespace Telrivia.Printers
{
    /// <summary>
    /// USB デバイスを表現する
    /// </summary>
    public class UsbDevice
    {
        #region fields

        /// <summary>
        /// Set only by the first constructor. A null or empty value switches every ID property to
        /// the directly supplied fields.
        /// </summary>
        private string mDeviceInterfacePath;

        /// <summary>
        /// Used only when no path is set. These fields stay null when the path constructor is used.
        /// </summary>
        private string mVenderId;
        private string mProductId;
        private string mSerialNumber;

        #endregion

        #region constructors
        public UsbDevice(string deviceInterfacePath)
        {
            mDeviceInterfacePath = deviceInterfacePath;
        }

        /// <summary>
        /// Form for a device known only by its IDs. IsConnected is false, and the properties return
        /// these values unchanged, null included.
        /// </summary>
        public UsbDevice(string venderId, string productId, string serialNumber)
        {
            mVenderId = venderId;
            mProductId = productId;
            mSerialNumber = serialNumber;
        }

        #endregion

        #region properties

        #region DeviceInterfacePath
        public string DeviceInterfacePath
        {
            get
            {
                return mDeviceInterfacePath;
            }
        }
        #endregion

        #region VenderId
        /// <summary>
        /// ベンダ ID を取得する。
        /// </summary>
        public string VenderId
        {
            get
            {
                string id;
                // The path is tested on every read, so once it is non-empty the directly supplied
                // IDs are ignored.
                if (string.IsNullOrEmpty(mDeviceInterfacePath))
                {
                    id = mVenderId;
                }
                else
                {
                    string tmp;
                    // The second '#' segment holds the IDs. A path with no '#' yields an empty
                    // VenderId.
                    string[] parts = mDeviceInterfacePath.Split('#');
                    if (parts.Length > 1)
                    {
                        tmp = parts[1];
                    }
                    else
                    {
                        tmp = string.Empty;
                    }
                    // The text before the first '&' is the vendor ID. With no '&', the whole
                    // segment is returned.
                    string[] ids = tmp.Split('&');
                    if (ids.Length > 0)
                    {
                        id = ids[0];
                    }
                    else
                    {
                        id = string.Empty;
                    }
                }
                return id;
            }
        }
        #endregion

        #region ProductId
        /// <summary>
        /// プロダクト ID を取得する。
        /// </summary>
        public string ProductId
        {
            get
            {
                string id;
                if (string.IsNullOrEmpty(mDeviceInterfacePath))
                {
                    id = mProductId;
                }
                else
                {
                    string tmp;
                    string[] parts = mDeviceInterfacePath.Split('#');
                    if (parts.Length > 1)
                    {
                        tmp = parts[1];
                    }
                    else
                    {
                        tmp = string.Empty;
                    }
                    string[] ids = tmp.Split('&');
                    // The product ID is the text between the first and second '&'. A segment
                    // without '&' gives an empty string.
                    if (ids.Length > 1)
                    {
                        id = ids[1];
                    }
                    else
                    {
                        id = string.Empty;
                    }
                }
                return id;
            }
        }
        #endregion

        #region SerialNumber
        /// <summary>
        /// シリアルナンバーを取得する。
        /// </summary>
        public string SerialNumber
        {
            get
            {
                string number;
                if (string.IsNullOrEmpty(mDeviceInterfacePath))
                {
                    number = mSerialNumber;
                }
                else
                {
                    string[] id = mDeviceInterfacePath.Split('#');
                    // The serial number is the third '#' segment, and fewer than three segments
                    // give an empty string.
                    if (id.Length > 2)
                    {
                        number = id[2];
                    }
                    else
                    {
                        number = string.Empty;
                    }
                }
                return number;
            }
        }
        #endregion

        #region Name
        /// <summary>
        /// 名前を取得する。
        /// </summary>
        public string Name
        {
            get
            {
                // Always returns an empty string.
                return string.Empty;
            }
        }
        #endregion

        #region IsConnected
        /// <summary>
        /// 有効に接続されているか。
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return !string.IsNullOrEmpty(mDeviceInterfacePath);
            }
        }
        #endregion

        #endregion

        #region methods

        #region ToString
        /// <summary>
        /// オブジェクトを表す文字列を返す。
        /// </summary>
        /// <returns>
        /// オブジェクトを表す文字列。
        /// </returns>
        public override string ToString()
        {
            string toString;
            string number = SerialNumber;
            // Falls back to DisplayStrings.AnyUsbDevice when SerialNumber is null or empty.
            // Example: a path with no third '#' segment, or the ID constructor called with no
            // serial.
            if (string.IsNullOrEmpty(number))
            {
                toString = DisplayStrings.AnyUsbDevice;
            }
            else
            {
                toString = number;
            }
            return toString;
        }
        #endregion

        #endregion


    }
}
