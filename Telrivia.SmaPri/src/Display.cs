using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Telrivia.SmaPri
{
    /// <summary>
    /// An operator display item that holds display lines built from its file data.
    /// </summary>
    public class Display : FormatItem
    {
        private List<DisplayLine> mLines;


        internal Display(FormatDisplayFileData fileData,
            FormatItemFinder formatFinder, ProjectItemFinder projectFinder) :
            base(fileData, formatFinder, projectFinder)
        { }


        /// <summary>
        /// Creates and returns a copy of this Display object.
        /// </summary>
        /// <returns>object</returns>
        public override object Clone()
        {
            Display clone = (Display)base.Clone(); // does a shallow copy

            // Lines are copied only if they have already been built; otherwise the clone builds
            // its own on first access.
            if (this.mLines != null)
            {
                // Do a deep copy of the list

                clone.mLines = new List<DisplayLine>();

                foreach (DisplayLine value in this.mLines)
                {
                    DisplayLine valueClone;
                    // Null entries stay null, so the clone keeps the same line count and
                    // positions.
                    if (value == null)
                    {
                        valueClone = null;
                    }
                    else
                    {
                        valueClone = (DisplayLine)value.Clone();
                    }

                    clone.mLines.Add(valueClone);
                }
            }

            return clone;
        }


        #region Properties


        /// <summary>
        /// Gets the lines.
        /// </summary>
        /// <value>
        /// The lines.
        /// </value>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public IList<DisplayLine> Lines
        {
            get
            {
                // Lines are built once, on first access, in file data order, and reuse this item's
                // finders.
                if (this.mLines == null)
                {
                    // Build our list of display lines
                    this.mLines = new List<DisplayLine>();

                    // Get the file data specific to our base class (type casting)
                    var fileData = (FormatDisplayFileData)this.FileData;
                    var formatFinder = this.FormatFinder;
                    var projectFinder = this.ProjectFinder;
                    foreach (var lineData in fileData.Lines)
                    {
                        var line = new DisplayLine(lineData, formatFinder, projectFinder);
                        this.mLines.Add(line);
                    }
                }

                // Callers get a read-only view, so the cached list cannot be changed through this
                // property; the view still reflects the same line objects.
                return this.mLines.AsReadOnly();
            }
        }


        #endregion
    }
}
