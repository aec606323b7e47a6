/*
 * Wraps a binary-data record from the format file as a printable item, exposing its command type
 * converted from the stored string and the raw bytes held by that record.
 */
using System;

namespace Telrivia.SmaPri
{
	internal class BinaryData : PrintItem
	{
		internal BinaryData(FormatBinaryDataFileData fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
			: base(fileData, formatFinder, projectFinder)
		{
		}

		public override object Clone()
		{
			BinaryData copy = (BinaryData)base.Clone();
			return copy;
		}

		public CommandType Type
		{
			get
			{
				FormatBinaryDataFileData fileData = (FormatBinaryDataFileData)this.FileData;
				CommandType result = CommandTypeConverter.ValueOfFileData(fileData.Type);
				return result;
			}
		}

		public byte[] GetBinaryData()
		{
			FormatBinaryDataFileData fileData = (FormatBinaryDataFileData)this.FileData;
			byte[] result = fileData.BinaryData;
			return result;
		}
	}
}
