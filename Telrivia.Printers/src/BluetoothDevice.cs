using System;
using System.Globalization;

namespace Telrivia.Printers
{
	/// <summary>
	/// Bluetoothデバイスの情報を表す。
	/// </summary>
	public class BluetoothDevice
	{
		private readonly string mAddress;
		private readonly string mName;
		private readonly bool mIsBonded;

		/// <summary>アドレスだけを持つデバイス (ペアリングされていない) を作成する。</summary>
		/// <param name="address">"XX:XX:XX:XX:XX:XX" 形式のアドレス</param>
		/// <exception cref="FormatException">アドレスの形式が正しくない</exception>
		public BluetoothDevice(string address)
			: this(address, null, false)
		{
		}

		internal BluetoothDevice(string address, string name, bool isBonded)
		{
			// The result is discarded. The call only validates, so a null or malformed address
			// throws FormatException before any field is set.
			StringAddressToNative(address);
			mAddress = address;
			mName = name;
			mIsBonded = isBonded;
		}

		/// <summary>アドレス</summary>
		public string Address
		{
			get { return mAddress; }
		}

		/// <summary>デバイス名 (不明なときは null)</summary>
		public string Name
		{
			get { return mName; }
		}

		/// <summary>ペアリング済みかどうか</summary>
		public bool IsBonded
		{
			get { return mIsBonded; }
		}

		/// <summary>
		/// "XX:XX:XX:XX:XX:XX" 形式のアドレスを 48 ビットの数値に変換する。
		/// </summary>
		/// <exception cref="FormatException">アドレスの形式が正しくない</exception>
		public static ulong StringAddressToNative(string address)
		{
			string[] parts = (address ?? string.Empty).Split(':');
			if (parts.Length != 6)
			{
				throw new FormatException(address);
			}

			ulong value = 0;
			foreach (string part in parts)
			{
				byte b;
				// Each part must be exactly two hex digits with no prefix, so "A" and "0AB" are
				// rejected. Either letter case is accepted.
				if (part.Length != 2 || !byte.TryParse(part, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out b))
				{
					throw new FormatException(address);
				}
				// Parts are taken most significant first. Example: "00:11:22:33:44:55" gives
				// 0x001122334455, which fits in the low 48 bits.
				value = (value << 8) | b;
			}
			return value;
		}

		/// <summary>表示用の文字列: 名前があれば "名前 (アドレス)"、なければアドレス。</summary>
		public override string ToString()
		{
			// An empty name is handled like null, so only the address is shown.
			if (string.IsNullOrEmpty(mName))
			{
				return mAddress;
			}
			return mName + " (" + mAddress + ")";
		}
	}
}
