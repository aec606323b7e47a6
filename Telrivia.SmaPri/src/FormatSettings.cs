/*
 * Base for format settings that turn into printer commands for a given page number and page count
 * through GetCommands.
 */
using System;

namespace Telrivia.SmaPri
{
	public abstract class FormatSettings : FormatItem
	{
		internal abstract Command[] GetCommands(int page, int pageCount);

		internal FormatSettings(ICloneable fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
			: base(fileData, formatFinder, projectFinder)
		{
		}
	}
}
