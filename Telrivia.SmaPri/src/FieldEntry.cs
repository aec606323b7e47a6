/*
 * Defines an abstract field of a print format that holds a string value and checks it before
 * accepting it. Derived classes supply the field's rules by overriding the virtual properties
 * (length, character and length check types, name, default, prefix, suffix), and the base versions
 * return empty, zero or DontCare. Setting Value first runs CheckValue, which calls CheckLength and
 * then CheckCharacter. It then stores the value and tries to build the field's text through a
 * FieldValue made from the id number and the two finders, putting the old value back if that
 * fails. GetPrintValue builds a FieldValue the same way to produce the printed text.
 */
namespace Telrivia.SmaPri
{
    using System;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// Abstract base for field entries; the id number comes from the FormatFieldEntryFileData
    /// passed to the constructor, and the entered value lives in mValue, where null means no value.
    /// </summary>
    public abstract class FieldEntry : FormatItem
    {
        /// <summary>
        /// 文字列データ。
        /// </summary>
        protected string mValue;

        /// <summary>
        /// フィールドエントリの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="fileData">ファイルのデータを参照する <see cref="FormatFieldEntryFileData"/> オブジェクト。</param>
        /// <param name="formatFinder">フォーマット項目リストを参照する <see cref="FormatItemFinder"/> オブジェクト。</param>
        /// <param name="projectFinder">プロジェクト項目を参照する <see cref="ProjectItemFinder"/> オブジェクト。</param>
        internal FieldEntry(FormatFieldEntryFileData fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
            : base(fileData, formatFinder, projectFinder)
        {
        }

        #region ICloneable メンバ

        /// <summary>
        /// このインスタンスと同一の新しいオブジェクトを生成して返します。
        /// </summary>
        /// <returns>このインスタンスのコピーである新しいオブジェクト。</returns>
        public override object Clone()
        {
            // base.Clone copies every field memberwise and gives the copy its own file data;
            // mValue is shared by reference, which still leaves the copies independent because a
            // string cannot be changed in place.
            FieldEntry result = (FieldEntry)base.Clone();
            return result;
        }

        #endregion ICloneable メンバ

        /// <summary>
        /// フィールド ID の数値（<see cref="FieldIdNumber"/>）を取得します。
        /// この数値には、ファイルのデータから取得された値が入っています。
        /// </summary>
        public int FieldIdNumber
        {
            get
            {
                // FileData holds the FormatFieldEntryFileData given to the constructor, so the
                // cast matches; the number is read on each call and never cached here.
                FormatFieldEntryFileData fileData = (FormatFieldEntryFileData)this.FileData;
                int idNumber = fileData.IdNumber;
                return idNumber;
            }
        }

        /// <summary>
        /// フィールドの表示名称を取得します。
        /// </summary>
        public virtual string FieldName
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// フィールドに規定された文字数を取得します。
        /// </summary>
        public virtual int Length
        {
            // A length of 0 makes the overflow test at the end of CheckLength reject any value
            // that encodes to one or more bytes, so entries that accept text must override this.
            get { return 0; }
        }

        /// <summary>
        /// フィールドに入力可能な文字の種類による検査種別を取得します。
        /// </summary>
        public virtual CharacterCheckType CharacterCheckType
        {
            get { return CharacterCheckType.DontCare; }
        }

        /// <summary>
        /// フィールドの入力に対する長さの検査種別を取得します。
        /// </summary>
        public virtual LengthCheckType LengthCheckType
        {
            // DontCare only skips the switch in CheckLength; the overflow test against Length
            // still applies.
            get { return LengthCheckType.DontCare; }
        }

        /// <summary>
        /// フィールドの初期値を取得します。
        /// </summary>
        public virtual string DefaultValue
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// 付加パラメータ（接頭辞）を取得します。
        /// </summary>
        public virtual string Prefix
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// 付加パラメータ（接尾辞）を取得します。
        /// </summary>
        public virtual string Suffix
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// 文字列が現在のフィールドに入力可能な文字として許されるかどうかを判定します。
        /// </summary>
        /// <param name="character">文字。</param>
        /// <exception cref="CharacterCheckException">フィールドに入力可能な文字ではない場合。</exception>
        public void TestCharacter(char character)
        {
            // Only the character rules run here, not the length rules, because CheckCharacter is
            // called directly instead of CheckValue.
            char[] chars = { character };
            string str = new string(chars);
            this.CheckCharacter(str);
        }

        /// <summary>
        /// フィールドの入力値を取得または設定します。
        /// </summary>
        public virtual string Value
        {
            get { return this.mValue; }

            set
            {
                // A null value skips every check and the trial below, so clearing the field always
                // succeeds and IsValueSet then reports false.
                if (null != value)
                {
                    this.CheckValue(value);
                }

                // The old value is kept so a failed trial can restore it; the new value has to be
                // stored first because FieldValue is built only from the id number and the
                // finders, not from the value itself.
                string oldValue = this.mValue;
                this.mValue = value;

                // フィールド値の印刷イメージが作成できないなど値を受け入れられない場合は exception で下層から返ってくる。
                // 値には null もありうる。
                if (null != value)
                {
                    try
                    {
                        // ID種別より文字データ列生成できるか試験する
                        int idNumber = this.FieldIdNumber;
                        FormatItemFinder formatFinder = this.FormatFinder;
                        ProjectItemFinder projectFinder = this.ProjectFinder;
                        FieldValue fieldValue = new FieldValue(idNumber, formatFinder, projectFinder, null);
                        // The returned text is thrown away; only whether building it throws
                        // matters.
                        fieldValue.GetFieldValueString();
                    }
                    catch (FieldValueException ex)
                    {
                        // 文字データ列生成できないなら戻す
                        this.mValue = oldValue;
                        // In both catch blocks mValue is restored before rethrowing. A
                        // FieldValueException passes on as it is, and any other exception is
                        // wrapped in one. Length and character exceptions from CheckValue are
                        // thrown earlier, before anything is stored.
                        throw ex;
                    }
                    catch (Exception ex)
                    {
                        // 文字データ列生成できないなら戻す
                        this.mValue = oldValue;
                        throw new FieldValueException(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// フィールドに入力値が設定されているか判定します。
        /// </summary>
        public virtual bool IsValueSet
        {
            get
            {
                // Goes through the virtual Value, so an override of Value decides what counts as
                // set.
                bool isValueSet = (null != this.Value);
                return isValueSet;
            }
        }

        /// <summary>
        /// フィールドに入力された値に、付加パラメータを付加して、印字出力用の文字列を取得します。
        /// </summary>
        /// <returns>印刷文字列。</returns>
        public virtual string GetPrintValue()
        {
            int idNumber = this.FieldIdNumber;
            FormatItemFinder formatFinder = this.FormatFinder;
            ProjectItemFinder projectFinder = this.ProjectFinder;
            // Built exactly as in the Value setter's trial; here the print string is returned
            // instead of being discarded.
            FieldValue fieldValue = new FieldValue(idNumber, formatFinder, projectFinder, null);
            string result = fieldValue.GetPrintValueString();
            return result;
        }

        /// <summary>
        /// フィールドが入力項目のフィールドか判定します。
        /// </summary>
        internal virtual bool IsInputItem
        {
            get { return false; }
        }

        /// <summary>
        /// フィールドが入力表示項目のフィールドか判定します。
        /// </summary>
        internal virtual bool IsInputDisplayItem
        {
            get
            {
                // By default an entry is an input display item exactly when it is an input item,
                // so overriding IsInputItem changes both.
                bool isInputDisplayItem = this.IsInputItem;
                return isInputDisplayItem;
            }
        }

        /// <summary>
        /// フィールド値の事前検査を行います。
        /// </summary>
        /// <param name="value">フィールド値。</param>
        /// <exception cref="LengthCheckException">長さが仕様に満たない場合。</exception>
        /// <exception cref="CharacterCheckException">使用できない文字種が含まれている場合。</exception>
        internal virtual void CheckValue(string value)
        {
            // Length is checked before characters, so a value that breaks both rules reports the
            // length error.
            this.CheckLength(value);
            this.CheckCharacter(value);
        }

        /// <summary>
        /// フィールド値の使用できない文字種の検査を行います。
        /// </summary>
        /// <param name="value">フィールド値。</param>
        /// <exception cref="CharacterCheckException">使用できない文字種が含まれている場合。</exception>
        internal virtual void CheckCharacter(string value)
        {
            // 数字
            string numeric = "1234567890";

            // 半角英字
            string ascii = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";

            // 半角記号
            string symbol = " !\"#$%&'()*+,-./:;<=>?@[\\]^{|}~";

            // 半角カナ
            string kana = "ｱｲｳｴｵｧｨｩｪｫｶｷｸｹｺｻｼｽｾｿﾀﾁﾂｯﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖｬｭｮﾗﾘﾙﾚﾛﾜｦﾝﾟﾞｰ";

            FormatItemFinder formatFinder = this.FormatFinder;
            Encoding encoding = formatFinder.Encoding;
            // With no encoding the ¥ correction is skipped and each ¥ is tested as it is.
            if (null != encoding)
            {
                // 汚染された ¥ を補正してから検査する。
                string yenMark = "¥";
                if (value.Contains(yenMark))
                {
                    // Encoding ¥ and decoding it back shows whether the encoding can hold it; if
                    // the round trip gives a different character, every ¥ is tested as a
                    // backslash, which is in the symbol list, the same swap ToPrintString makes
                    // before printing.
                    byte[] yenMarkBytes = encoding.GetBytes(yenMark);
                    string yenMarkString = encoding.GetString(yenMarkBytes);
                    if (yenMark != yenMarkString)
                    {
                        // ¥の表現できないエンコードであるが、代替文字が \ ではない。
                        // \ があったら ¥ を置き換えておかないと、同文字でも \ is not equal to ¥ と判定されて無意味に調整されてしまう。
                        value = value.Replace('¥', '\\');
                    }
                }
            }

            // The check type is read once, and every character must appear in one of the lists
            // allowed for it; the first that does not throws. An empty value has no characters and
            // always passes, and a check type with no case here lets every character through.
            CharacterCheckType characterCheckType = this.CharacterCheckType;
            foreach (char c in value)
            {
                switch (characterCheckType)
                {
                    case CharacterCheckType.DontCare:
                        break;

                    case CharacterCheckType.Numeric:
                        // Only the ASCII digits in the list pass; full-width digits, signs and
                        // decimal points are rejected.
                        if (numeric.IndexOf(c) < 0)
                        {
                            throw new CharacterCheckException(Strings.ExceptionMessages.CharacterCheckNumeric);
                        }
                        break;

                    case CharacterCheckType.AlphaSymbolic:
                        // For example 'A-1' fails here at '1', because digits are in neither list,
                        // while AlphaNumericSymbolic accepts it.
                        if (ascii.IndexOf(c) < 0 && symbol.IndexOf(c) < 0)
                        {
                            throw new CharacterCheckException(Strings.ExceptionMessages.CharacterCheckAlphaSymbolic);
                        }
                        break;

                    case CharacterCheckType.Kana:
                        // Only the half-width katakana listed above pass, including the two
                        // voicing marks and the long vowel mark; full-width katakana and spaces
                        // are rejected.
                        if (kana.IndexOf(c) < 0)
                        {
                            throw new CharacterCheckException(Strings.ExceptionMessages.CharacterCheckKana);
                        }
                        break;

                    case CharacterCheckType.AlphaNumericSymbolic:
                        if (ascii.IndexOf(c) < 0 && numeric.IndexOf(c) < 0 && symbol.IndexOf(c) < 0)
                        {
                            throw new CharacterCheckException(Strings.ExceptionMessages.CharacterCheckAlphaNumericSymbolic);
                        }
                        break;

                    case CharacterCheckType.KanaNumeric:
                        if (numeric.IndexOf(c) < 0 && kana.IndexOf(c) < 0)
                        {
                            throw new CharacterCheckException(Strings.ExceptionMessages.CharacterCheckKanaNumeric);
                        }
                        break;

                    case CharacterCheckType.KanaAlphaSymbolic:
                        if (ascii.IndexOf(c) < 0 && symbol.IndexOf(c) < 0 && kana.IndexOf(c) < 0)
                        {
                            throw new CharacterCheckException(Strings.ExceptionMessages.CharacterCheckKanaAlphaSymbolic);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// フィールド値の使用できない文字数の検査を行います。
        /// </summary>
        /// <param name="value">フィールド値。</param>
        /// <exception cref="LengthCheckException">長さが仕様に満たない場合。</exception>
        protected void CheckLength(string value)
        {
            byte[] bytes;
            try
            {
                // Uses the GetBytes overload without the round-trip check, so characters the
                // encoding cannot hold are still counted by their encoded bytes; a
                // FieldValueException inside it gives an empty array, and any other exception is
                // rethrown as a LengthCheckException.
                bytes = this.GetBytes(value);
            }
            catch (Exception ex)
            {
                throw new LengthCheckException(ex.Message, ex);
            }
            // Length is compared with encoded bytes for Completion and the overflow test, but
            // InputRequired and NoZeroInput look at the string's character count.
            int length = this.Length;
            switch (this.LengthCheckType)
            {
                case LengthCheckType.Completion:
                    // Completion demands an exact byte count: with Length 4, '1234' passes in an
                    // encoding that uses one byte per digit, while '123' throws.
                    if (length != bytes.Length)
                    {
                        string message = string.Format(CultureInfo.InvariantCulture, Strings.ExceptionMessages.LengthCheckCompletion, length);
                        throw new LengthCheckException(message);
                    }
                    break;

                case LengthCheckType.InputRequired:
                    if (value.Length <= 0)
                    {
                        throw new LengthCheckException(Strings.ExceptionMessages.LengthCheckInputRequired);
                    }
                    break;

                case LengthCheckType.NoZeroInput:
                    if (value.Length <= 0)
                    {
                        throw new LengthCheckException(Strings.ExceptionMessages.LengthCheckNoZeroInput);
                    }
                    else
                    {
                        // The flag becomes true as soon as any character is not '0', so it ends
                        // true for '010' and stays false for '000', which then throws.
                        bool isZeroInput = false;
                        foreach (char c in value)
                        {
                            if ('0' != c)
                            {
                                isZeroInput = true;
                            }
                        }
                        if (!isZeroInput)
                        {
                            throw new LengthCheckException(Strings.ExceptionMessages.LengthCheckNoZeroInput);
                        }
                    }
                    break;

                case LengthCheckType.DontCare:
                default:
                    break;
            }

            // Runs after the switch for every check type: more bytes than Length always throws,
            // for example 5 bytes against a Length of 4.
            if (length < bytes.Length)
            {
                string message = string.Format(CultureInfo.InvariantCulture, Strings.ExceptionMessages.LengthCheckOverflow, length);
                throw new LengthCheckException(message);
            }
        }
    }
}
