/*
 * Represents a sequence-number field. Its name, length, default, fixed value, protection flag and
 * numeric limits are all read from the FormatSequenceFieldEntryFileData held by the base class.
 * The field is always numeric and input-required. When the input length is zero, Value falls back
 * to the fixed value, and IsInputItem uses the same length test. CheckValue first runs the base
 * check, then parses the value as Int64 and enforces the min/max range unless both limits are
 * zero.
 */
using System;
using System.Globalization;

namespace Telrivia.SmaPri
{
    /// <summary>
    /// プロジェクトの構成で使用する項目のクラスです。
    /// </summary>
    /// <remarks>
    /// 連番レベルの印字工程のテスト印字を行うためにのみ使用する項目です。インスタンスの生成はフレームワークが行います。
    /// </remarks>
    public class SequenceFieldEntry : FieldEntry
    {
        #region メソッド

        /// <summary>
        /// The base class keeps fileData as FileData; every property below casts FileData back to
        /// FormatSequenceFieldEntryFileData, so it must be the object passed here.
        /// </summary>
        internal SequenceFieldEntry(FormatSequenceFieldEntryFileData fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
            : base(fileData, formatFinder, projectFinder)
        { }

        /// <summary>
        /// 項目を複製します。
        /// </summary>
        /// <returns>複製した項目情報の参照を返します。</returns>
        public override object Clone()
        {
            // 親クラスの Clone() を実行
            SequenceFieldEntry entry = (SequenceFieldEntry)base.Clone();

            // No fields are added here, so the base copy is returned as is; the cast relies on
            // base.Clone producing a SequenceFieldEntry.
            return entry;
        }
        #endregion

        #region プロパティ
        #region 読み取り専用
        /// <summary>
        /// 項目名を取得します。
        /// </summary>
        /// <value>項目名を表す文字列</value>
        public override string FieldName
        {
            get
            {
                FormatSequenceFieldEntryFileData fileData = (FormatSequenceFieldEntryFileData)this.FileData;
                return fileData.InputName;
            }
        }

        /// <summary>
        /// 項目長を取得します。
        /// </summary>
        /// <value>項目長</value>
        public override int Length
        {
            get
            {
                FormatSequenceFieldEntryFileData fileData = (FormatSequenceFieldEntryFileData)this.FileData;
                return fileData.InputLength;
            }
        }

        /// <summary>
        /// 項目の文字種チェック種別を取得します。
        /// </summary>
        /// <value>文字種認識チェック種別</value>

        public override CharacterCheckType CharacterCheckType
        {
            // The type is fixed to numeric regardless of the file data, which matches the Int64
            // parse in CheckValue.
            get { return CharacterCheckType.Numeric; }
        }

        /// <summary>
        /// 項目の文字数チェック種別を取得します。
        /// </summary>
        /// <value>文字数認識チェック種別</value>

        public override LengthCheckType LengthCheckType
        {
            // Always input-required; no setting in the file data changes this.
            get { return LengthCheckType.InputRequired; }
        }

        /// <summary>
        /// 項目の初期値を取得します。
        /// </summary>
        /// <value>初期値を表す文字列</value>
        public override string DefaultValue
        {
            get
            {
                FormatSequenceFieldEntryFileData fileData = (FormatSequenceFieldEntryFileData)this.FileData;
                string value = fileData.InputDefaultValue;
                //XML で省略されている場合は、空文字が返る
                if (value == null)
                {
                    value = String.Empty;
                }
                return value;
            }
        }
        #endregion

        #region 読み書き可能
        /// <summary>
        /// 項目の値を取得または設定します。
        /// </summary>
        /// <value>値を表す文字列 または null</value>
        /// <remarks>
        ///  入力文字数が 0 の場合は固定値が返り、固定値も空の場合は null が返ります。
        /// </remarks>
        public override string Value
        {
            get
            {
                string ret;
                FormatSequenceFieldEntryFileData fileData = (FormatSequenceFieldEntryFileData)this.FileData;
                int inputLength = fileData.InputLength;
                string fixedValue = fileData.FixedValue;
                // Example: InputLength 5 returns the entered base value; InputLength 0 with
                // FixedValue "001" returns "001"; InputLength 0 with an empty FixedValue returns
                // null.
                if (inputLength > 0)
                {
                    ret = base.Value;
                }
                else if (fixedValue.Length > 0)
                {
                    ret = fileData.FixedValue;
                }
                else
                {
                    ret = null;
                }
                return ret;
            }
            set
            {
                // The setter has no fixed-value fallback, so a value set when InputLength is 0 is
                // stored but never returned by the getter.
                base.Value = value;
            }
        }

        /// <summary>
        /// 連番カウンタの自動増加保護の有無を表すブール値を取得します。
        /// </summary>
        /// <value>連番カウンタの自動増加保護の有無を表すブール値</value>
        public bool Protection
        {
            get
            {
                FormatSequenceFieldEntryFileData fileData = (FormatSequenceFieldEntryFileData)this.FileData;
                // Read straight from the file data on each call; nothing here changes it.
                return fileData.Protection;
            }
        }
        #endregion
        #endregion

        #region プロパティ応用

        internal override bool IsInputItem
        {
            //入力項目
            get
            {
                FormatSequenceFieldEntryFileData fileData = (FormatSequenceFieldEntryFileData)this.FileData;
                // The same InputLength > 0 test decides whether the Value getter returns entered
                // input.
                return fileData.InputLength > 0;
            }
        }
        #endregion

        #region 入力チェックメソッド

        internal override void CheckValue(string value)
        {
            base.CheckValue(value);
            long number;
            try
            {
                // Any parse failure, such as non-digits, an empty string or a value beyond the
                // Int64 range, is reported as the single numeric character-check error.
                number = Int64.Parse(value, CultureInfo.InvariantCulture);
            }
            catch
            {
                throw new SmaPri.InputCheckException(Strings.ExceptionMessages.CharacterCheckNumeric);
            }
            FormatSequenceFieldEntryFileData fileData = (FormatSequenceFieldEntryFileData)this.FileData;
            long max = fileData.MaxValue;
            long min = fileData.MinValue;
            // Both limits being 0 means no range check. Example: with min 1 and max 999, "1000"
            // fails with the maximum 999 in the message, and "0" fails with the minimum 1. Max is
            // tested before min, so only one message is ever raised.
            if (max != 0 || min != 0)
            {
                if (number > max)
                {
                    string message = String.Format(CultureInfo.InvariantCulture, Strings.ExceptionMessages.GreaterThanMaximumValue, max);
                    throw new SmaPri.InputCheckException(message);
                }
                else if (number < min)
                {
                    string message = String.Format(CultureInfo.InvariantCulture, Strings.ExceptionMessages.LessThanMinimumValue, min);
                    throw new SmaPri.InputCheckException(message);
                }
            }
        }
        #endregion
    }
}
