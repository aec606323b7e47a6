/*
 * Produces the ejection-cut printer commands for one page from the file data's command list.
 * Whether the cut applies comes from a value set at run time, or from the file's default when none
 * is set. When a page number is given, only the last page of the job keeps the cut.
 */
using System.Collections.Generic;

namespace Telrivia.SmaPri
{
	public class EjectionCutSettings : FormatSettings
	{
		/// <summary>
		/// Run-time override; null means nothing has been set and the file default applies.
		/// </summary>
		private bool? mValue;

		internal EjectionCutSettings(FormatEjectionCutSettingsFileData fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
			: base(fileData, formatFinder, projectFinder)
		{
		}

		public override object Clone()
		{
			EjectionCutSettings copy = (EjectionCutSettings)base.Clone();
			return copy;
		}

		internal override Command[] GetCommands(int page, int pageCount)
		{
			Command[] result;
			bool? value = this.Value;
			if (!value.HasValue)
			{
				value = new bool?(this.DefaultValue);
			}
			if (!value.HasValue)
			{
				value = new bool?(false);
			}
			// A positive page number limits the cut to the last page: page 3 of 3 keeps it, page 2
			// of 3 or any page with a count of zero or less drops it; a page of zero or less
			// leaves the value unchanged.
			if (page > 0)
			{
				if (pageCount <= 0)
				{
					value = new bool?(false);
				}
				else if (page != pageCount)
				{
					value = new bool?(false);
				}
			}
			if (value.Value)
			{
				FormatEjectionCutSettingsFileData fileData = (FormatEjectionCutSettingsFileData)this.FileData;
				FormatItemFinder formatFinder = this.FormatFinder;
				ProjectItemFinder projectFinder = this.ProjectFinder;
				IList<FormatCommandFileData> commandFileDataList = fileData.Commands;
				result = new Command[commandFileDataList.Count];
				for (int n = 0; n < result.Length; n++)
				{
					result[n] = new Command(commandFileDataList[n], formatFinder, projectFinder);
				}
			}
			else
			{
				// When the cut is off an empty array is returned, not null.
				result = new Command[0];
			}
			return result;
		}

		public bool DefaultValue
		{
			get
			{
				FormatEjectionCutSettingsFileData fileData = (FormatEjectionCutSettingsFileData)this.FileData;
				bool result = fileData.DefaultValue;
				return result;
			}
		}

		public bool? Value
		{
			get
			{
				return this.mValue;
			}
			set
			{
				this.mValue = value;
			}
		}

		public bool IsValueSet
		{
			get
			{
				bool result = this.Value.HasValue;
				return result;
			}
		}
	}
}
