/*
 * Holds horizontal and vertical position corrections entered by the user and turns them into
 * printer commands. The setters check each value against the minimum and maximum held in
 * FormatPositionCorrectionSettingsFileData and throw InputCheckException when it is out of range.
 * GetCommands makes one Command per command template in the file data and fills in the two signed
 * values. If neither value is set it returns no commands, and if only one is set the other is sent
 * as 0.
 */
using System;
using System.Collections.Generic;

using Telrivia.SmaPri.Strings;

namespace Telrivia.SmaPri {
  public class PositionCorrectionSettings : FormatSettings {
    int? mHorizontalValue;
    int? mVerticalValue;

    #region member_access

    internal PositionCorrectionSettings(FormatPositionCorrectionSettingsFileData fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
      : base(fileData, formatFinder, projectFinder) {
    }
    #endregion

    #region ICloneable members

    public override object Clone() {
      PositionCorrectionSettings result = (PositionCorrectionSettings)base.Clone();

      return result;
    }
    #endregion

    #region Command Factory

    internal override Command[] GetCommands(int page, int pageCount) {
      Command[] cmd;

      int? hValue = this.HorizontalValue;
      int? vValue = this.VerticalValue;

      // Nothing set means no correction commands at all, not commands carrying zeros.
      if (!hValue.HasValue && !vValue.HasValue) {
        cmd = new Command[0];
      }
      else {
        if (!hValue.HasValue) {
          hValue = 0;
        }

        if (!vValue.HasValue) {
          vValue = 0;
        }

        // The text is always signed: 5 becomes "+5", 0 becomes "+0", and -3 stays "-3".
        string hValueText = hValue.ToString();
        if (!hValueText.StartsWith("-")) {
          hValueText = "+" + hValueText;
        }

        string vValueText = vValue.ToString();
        if (!vValueText.StartsWith("-")) {
          vValueText = "+" + vValueText;
        }

        FormatPositionCorrectionSettingsFileData settings = (FormatPositionCorrectionSettingsFileData)this.FileData;
        FormatPositionCorrectionFileData hPositon = settings.HorizontalPositionCorrection;
        FormatPositionCorrectionFileData vPositon = settings.VerticalPositionCorrection;

        FormatItemFinder finder = this.FormatFinder;
        ProjectItemFinder projectFinder = this.ProjectFinder;

        string hSubstitution = hPositon.SubstitutionString;
        string vSubstitution = vPositon.SubstitutionString;
        IList<FormatCommandFileData> commands = settings.Commands;
        cmd = new Command[commands.Count];
        // Every command gets both substitutions, horizontal first and then vertical, so templates
        // may use either placeholder.
        for (int i = 0; i < cmd.Length; i++) {
          cmd[i] = new Command(commands[i], finder, projectFinder);
          cmd[i].PutSubstitution(hSubstitution, hValueText);
          cmd[i].PutSubstitution(vSubstitution, vValueText);
        }
      }
      return cmd;
    }
    #endregion

    #region public properties

    /// <summary>
    /// Read from the file data on each call rather than cached, as are the other three limits.
    /// </summary>
    public int HorizontalMinValue {
      get {
        FormatPositionCorrectionSettingsFileData settings = (FormatPositionCorrectionSettingsFileData)this.FileData;
        FormatPositionCorrectionFileData hv = settings.HorizontalPositionCorrection;
        int ret = hv.MinValue;
        return ret;
      }
    }
    public int HorizontalMaxValue {
      get {
        FormatPositionCorrectionSettingsFileData settings = (FormatPositionCorrectionSettingsFileData)this.FileData;
        FormatPositionCorrectionFileData hv = settings.HorizontalPositionCorrection;
        int ret = hv.MaxValue;
        return ret;
      }
    }
    public int VerticalMinValue {
      get {
        FormatPositionCorrectionSettingsFileData settings = (FormatPositionCorrectionSettingsFileData)this.FileData;
        FormatPositionCorrectionFileData vv = settings.VerticalPositionCorrection;
        int ret = vv.MinValue;
        return ret;
      }
    }
    public int VerticalMaxValue {
      get {
        FormatPositionCorrectionSettingsFileData settings = (FormatPositionCorrectionSettingsFileData)this.FileData;
        FormatPositionCorrectionFileData vv = settings.VerticalPositionCorrection;
        int ret = vv.MaxValue;
        return ret;
      }
    }
    public int? HorizontalValue {
      get {
        return mHorizontalValue;
      }
      // The check runs before the store, so a rejected value leaves the previous one in place;
      // null is always accepted and clears the value.
      set {
        CheckHorizontalValue(value);
        mHorizontalValue = value;
      }
    }
    public int? VerticalValue {
      get {
        return mVerticalValue;
      }
      set {
        CheckVerticalValue(value);
        mVerticalValue = value;
      }
    }

    /// <summary>
    /// True exactly when GetCommands would produce commands.
    /// </summary>
    public bool IsValueSet {
      get {
        bool ret = this.HorizontalValue != null || this.VerticalValue != null;
        return ret;
      }
    }
    #endregion

    #region member methods

    protected void CheckHorizontalValue(int? value) {
      if (!value.HasValue) {
        return;
      }

      int hMin = this.HorizontalMinValue;
      int hMax = this.HorizontalMaxValue;
      // Both limits are inclusive: with a range of -10 to 10, the value 10 is accepted and 11
      // throws.
      if (value < hMin || hMax < value) {
        string message = string.Format(ExceptionMessages.InputCheckHorizontalPositionCorrectionInvalidValue, hMin, hMax);
        throw new InputCheckException(message);
      }
    }
    protected void CheckVerticalValue(int? value) {
      if (!value.HasValue) {
        return;
      }

      int vMin = this.VerticalMinValue;
      int vMax = this.VerticalMaxValue;
      if (value < vMin || vMax < value) {
        string message = string.Format(ExceptionMessages.InputCheckVerticalPositionCorrectionInvalidValue, vMin, vMax);
        throw new InputCheckException(message);
      }
    }
    #endregion
  }
}
