/*
 * Binary-kind field entry that adds no fields or behavior of its own, handing its file data and
 * finders to FieldEntry.
 */
using System.Diagnostics.CodeAnalysis;

namespace Telrivia.SmaPri
{
    public class BinaryFieldEntry : FieldEntry
    {
        internal BinaryFieldEntry(FormatBinaryFieldEntryFileData fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
            : base(fileData, formatFinder, projectFinder)
        {

        }

		public override object Clone()
		{
			// The cast throws InvalidCastException unless base.Clone returns a BinaryFieldEntry.
			BinaryFieldEntry clone = (BinaryFieldEntry)base.Clone();
            return clone;
		}
    }
}
