using System;
using System.Collections.Generic;

namespace Telrivia.SmaPri
{
    /// <summary>
    /// Describes macro command to be written into RFID tag memory, a print command operated with the keyboard.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Even if a macro command is written into RFID tag memory, writing to RFID tag memory cannot recover anymore after that.
    /// The user and the system integrator should investigate the command format sufficiently.
    /// </para>
    /// <para>
    /// Print command induced below. It is a setting item of the print format for RFID tag memory.
    /// </para>
    /// <list type="bullet">
    ///     <item>TOF takeup motion setting</item>
    ///     <item>TOF takeup motion setting (Print data replenishment example specification when high-speed printing)</item>
    ///     <item>TOF takeup motion setting (Print data replenishment example specification when high-speed printing)</item>
    ///     <item>Read all flag/print flag off</item>
    ///     <item>Label cut/undividing setting</item>
    ///     <item>Print command</item>
    /// </list>
    /// </remarks>
    internal class Command : PrintItem
    {

        internal Command(FormatCommandFileData fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
            : base(fileData, formatFinder, projectFinder)
        {
            // No substitutions by default, so GetCommand returns the stored text with only its
            // line endings normalised.
            mSubstitutions = new Dictionary<string, string>();
        }

        #region Member Method

        /// <summary>
        /// Gets the copy of the current instance.
        /// </summary>
        /// <returns>The copy of the current instance.</returns>
        public override object Clone()
        {
            Command ret = (Command)base.Clone();

            if (this.mSubstitutions != null)
            {
                // A new dictionary, so substitutions added to the clone do not affect the
                // original.
                ret.mSubstitutions = new Dictionary<string, string>(this.mSubstitutions);
            }

            return ret;
        }

        /// <summary>
        /// Gets the command type.
        /// </summary>
        public CommandType Type
        {
            get
            {
                FormatCommandFileData fileData = (FormatCommandFileData)this.FileData;
                CommandType ret = CommandTypeConverter.ValueOfFileData(fileData.Type);
                return ret;
            }
        }

        private Dictionary<string, string> mSubstitutions;

        /// <summary>
        /// Adds a substitutional value.
        /// </summary>
        /// <param name="substitute">Pattern of the substituted part.</param>
        /// <param name="replacemenet">The new value to replace.</param>
        public void PutSubstitution(string substitute, string replacemenet)
        {
            // Putting the same pattern again replaces its earlier value. A null pattern throws
            // ArgumentNullException.
            mSubstitutions[substitute] = replacemenet;
        }

        /// <summary>
        /// Clears all substitutional value settings.
        /// </summary>
        public void ClearSubstitution()
        {
            mSubstitutions.Clear();
        }


        public string GetCommand()
        {
            FormatCommandFileData fileData = (FormatCommandFileData)this.FileData;
            string cmd = fileData.Command;

            FormatItemFinder formatFinder = this.FormatFinder;
            Version version = formatFinder.Version;
            // Text from formats older than 1.5 is unescaped first. For example, 1.4 is unescaped
            // but 1.5 is not, and a null version skips this step.
            if ((version != null) && (version < new Version(1, 5)))
            {
                cmd = XmlFormatFile.UnescapeXmlString(cmd, false);
            }

            // CRLF is replaced before LF. Otherwise "\r\n" would become "\r\r". For example,
            // "a\r\nb\nc" becomes "a\rb\rc".
            cmd = cmd.Replace("\r\n", "\r");
            cmd = cmd.Replace('\n', '\r');
            // Substitution runs after line-ending normalisation, so replacement values go in
            // verbatim. Patterns are applied one after another, so a replacement that contains
            // another pattern can be replaced again.
            foreach (KeyValuePair<string, string> pair in mSubstitutions)
            {
                string s = pair.Key;
                string t = pair.Value;
                // Pairs with a null value are skipped. An empty pattern would make Replace throw
                // ArgumentException.
                if ((s != null) && (t != null))
                {
                    cmd = cmd.Replace(s, t);
                }
            }

            return cmd;
        }


        #endregion

    }

}
