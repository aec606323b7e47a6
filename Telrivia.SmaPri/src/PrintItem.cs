/*
 * Base for printable format items: it exposes the print-item name and the type converted from its
 * stored string, and keeps a printable flag set at run time.
 */
using System;

namespace Telrivia.SmaPri
{
	public abstract class PrintItem : FormatItem
	{
		private bool mIsPrintable;

		internal PrintItem(ICloneable fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
			: base(fileData, formatFinder, projectFinder)
		{
			// New items start printable; this flag lives only on the object and is not read from
			// the file data.
			this.mIsPrintable = true;
		}

		public string PrintItemName
		{
			get
			{
				FormatPrintItemFileData fileData = (FormatPrintItemFileData)this.FileData;
				string result = fileData.PrintItemName;
				return result;
			}
		}

		public PrintItemType PrintItemType
		{
			get
			{
				FormatPrintItemFileData fileData = (FormatPrintItemFileData)this.FileData;
				PrintItemType result = PrintItemTypeConverter.ValueOfFileData(fileData.PrintItemType);
				return result;
			}
		}

		public bool IsPrintable
		{
			get
			{
				return this.mIsPrintable;
			}

			set
			{
				this.mIsPrintable = value;
			}
		}
	}
}
