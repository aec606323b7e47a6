/*
 * Holds the print speed setting of a format: the candidate speeds and the default come from
 * FormatSpeedSettingsFileData, a chosen value is checked against them when set, and GetCommands
 * turns the effective value into Command objects. Each stored command template gets a substitution
 * that replaces the file data's SubstitutionString with the speed value when Command.GetCommand
 * builds the text.
 */
using System.Collections.Generic;
using Telrivia.SmaPri.Strings;

namespace Telrivia.SmaPri
{
    /// <summary>
    /// Represents settings of print speed.
    /// </summary>
    public class SpeedSettings : FormatSettings
    {

        internal SpeedSettings(FormatSpeedSettingsFileData fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
            : base(fileData, formatFinder, projectFinder)
        {
        }


        #region Member

        /// <summary>
        /// Built lazily on the first Speeds read and null until then, which is why Clone tests it.
        /// </summary>
        private List<Speed> mSpeeds;

        /// <summary>
        /// Null means no value was chosen; GetCommands then uses DefaultValue.
        /// </summary>
        private string mValue;

        #endregion


        #region CloneMethod

        /// <summary>
        /// Gets the copy of the current instance.
        /// </summary>
        /// <returns>The copy of the current instance.</returns>
        public override object Clone() 
        {
            SpeedSettings ret = (SpeedSettings)base.Clone();

            if (this.mSpeeds != null)
            {
                ret.mSpeeds = new List<Speed>();
                foreach (Speed o in mSpeeds)
                {
                    // Each Speed is cloned so the copy's list does not share entries with the
                    // original.
                    Speed s = (o == null) ? null : (Speed)o.Clone();
                    ret.mSpeeds.Add(s);
                }
            }

            return ret;
        }


        #endregion


        internal override Command[] GetCommands(int page, int pageCount)
        {

            Command[] commands;

            string value = Value;
            // A null Value falls back to the default; for example with DefaultValue "5" the
            // commands are built with "5".
            if (value == null)
            {
                value = DefaultValue;
            }

            // An explicit empty Value, or an empty default, produces no commands at all rather
            // than commands with an empty substitution.
            if (string.IsNullOrEmpty(value))
            {
                commands = new Command[0];
            }
            else
            {
                FormatSpeedSettingsFileData fileData = (FormatSpeedSettingsFileData)FileData;
                FormatItemFinder formatFinder = this.FormatFinder;
                ProjectItemFinder projectFinder = this.ProjectFinder;

                string subString = fileData.SubstitutionString;
                IList<FormatCommandFileData> cmdFileDatas = fileData.Commands;
                commands = new Command[cmdFileDatas.Count];
                for (int i = 0; i < commands.Length; i++)
                {
                    // Fresh Command objects are created on every call, so substitutions put here
                    // never carry over to a later call.
                    commands[i] = new Command(cmdFileDatas[i], formatFinder, projectFinder);
                    // Every occurrence of the substitution string in the template is replaced by
                    // the value; if the file data has no substitution string, GetCommand skips the
                    // pair and the template is sent unchanged.
                    commands[i].PutSubstitution(subString, value);
                }
            }

            return commands;

        }



        #region Properties

        /// <summary>
        /// Gets an array element is print speed candidate list.
        /// </summary>
        public IList<Speed> Speeds
        {
            get
            {
                if (mSpeeds == null)
                {

                    mSpeeds = new List<Speed>();
                    FormatItemFinder formatFinder = this.FormatFinder;
                    ProjectItemFinder projectFinder = this.ProjectFinder;

                    FormatSpeedSettingsFileData fileData = (FormatSpeedSettingsFileData)FileData;
                    foreach (FormatSpeedFileData s in fileData.Speeds)
                    {
                        Speed speed = new Speed(s, formatFinder, projectFinder);
                        mSpeeds.Add(speed);
                    }

                }
                return mSpeeds.AsReadOnly();
            }

        }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                FormatSpeedSettingsFileData fileData = (FormatSpeedSettingsFileData)FileData;
                string ret = fileData.DefaultValue;
                return ret;
            }
        }


        /// <summary>
        /// Gets/sets the print speed value.
        /// </summary>
        /// <value>The speed value.</value>
        public string Value
        {
            get
            {
                return mValue;
            }

            set
            {
                // Null skips the check, so assigning null returns the setting to "not set".
                if (value != null)
                {
                    CheckValue(value);
                }

                mValue = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the value has been set up.
        /// </summary>
        public bool IsValueSet
        {
            get
            {
                return Value != null;
            }
        }


        /// <summary>
        /// Accepts the empty string, the default value or any candidate's SettingValue, compared
        /// exactly and case-sensitively; for example with candidates "1" and "2" and default "3",
        /// "3" passes and "4" throws InputCheckException.
        /// </summary>
        protected void CheckValue(string value)
        {

            bool isValid = false;

            // Normaly to check a speeds candidate value
            if (!isValid && (value == string.Empty))
            {
                isValid = true;
            }
            if (!isValid && (value == DefaultValue))
            {
                isValid = true;
            }
            if (!isValid)
            {
                // Reading Speeds here builds the candidate list if it was not built yet.
                foreach (Speed speed in this.Speeds)
                {
                    if (value == speed.SettingValue)
                    {
                        isValid = true;
                        break;
                    }
                }
            }


            if (!isValid)
            {
                throw new InputCheckException(ExceptionMessages.InputCheckSpeedInvalidValue);
            }

        }


		#endregion

    }
}
