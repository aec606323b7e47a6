/*
 * Represents a field that refers to a registered table by number, with its settings read from file
 * data. Whether the entry counts as an input item depends on its input name or input id. That
 * decides its combined-data length (4 or 0), its length-check rule and whether Value is exposed.
 * Text and graphic lookups parse the input value as an integer, find the table through the project
 * finder and then find the row. Any failure along that path gives null.
 */
using System.Globalization;
using Telrivia.SmaPri.Strings;

namespace Telrivia.SmaPri
{
    // 表を扱うフィールドを表す表項目のクラス。
    public class TableFieldEntry : FieldEntry
    {
        // TableFieldEntry クラスの新しいインスタンスを初期化する。
        internal TableFieldEntry(FormatTableFieldEntryFileData fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
            : base(fileData, formatFinder, projectFinder)
        {
        }

        // このインスタンスの複製を作成する。
        public override object Clone()
        {
            TableFieldEntry ret = (TableFieldEntry)base.Clone();
            return ret;
        }

        // フィールド名。
        public override string FieldName
        {
            get
            {
                FormatTableFieldEntryFileData fileData = (FormatTableFieldEntryFileData)this.FileData;
                string ret = fileData.InputName;
                return ret;
            }
        }

        // フィールドの結合データ長。
        public override int Length
        {
            get
            {
                // The combined-data length is fixed by the kind of entry, not taken from file
                // data.
                int ret;

                // 表トランザクション振分項目
                if (this.IsInputItem)
                {
                    // An input item always adds four to the combined data.
                    ret = 4;
                }

                // 表フィールド
                else
                {
                    ret = 0;
                }

                return ret;
            }
        }

        // 文字チェック方法。
        public override CharacterCheckType CharacterCheckType
        {
            get
            {
                // The numeric rule applies whether or not the entry is an input item.
                return CharacterCheckType.Numeric;
            }
        }

        // 文字長チェック方法。
        public override LengthCheckType LengthCheckType
        {
            get
            {
                LengthCheckType ret;

                // 表トランザクション振分項目
                if (this.IsInputItem)
                {
                    FormatTableFieldEntryFileData fileData = (FormatTableFieldEntryFileData)this.FileData;
                    // Only input items read their length-check rule from file data; table fields
                    // skip the length check.
                    ret = LengthCheckTypeConverter.ValueOfFileData(fileData.InputLengthCheck);
                }

                // 表フィールド
                else
                {
                    ret = LengthCheckType.DontCare;
                }

                return ret;
            }
        }

        // 値の初期値。
        public override string DefaultValue
        {
            get
            {
                FormatTableFieldEntryFileData fileData = (FormatTableFieldEntryFileData)this.FileData;
                string ret = fileData.InputDefaultValue;
                if (ret == null)
                {
                    // A missing default is normalised to an empty string, so callers never get
                    // null here.
                    ret = string.Empty;
                }
                return ret;
            }
        }

        // 値を得るか設定する。
        public override string Value
        {
            get
            {
                string ret;

                // 表トランザクション振分項目
                if (this.IsInputItem)
                {
                    ret = base.Value;
                }

                // 表フィールド
                else
                {
                    // For table fields the getter hides any stored value by returning null,
                    // although the setter below still passes values to the base.
                    ret = null;
                }

                return ret;
            }

            set
            {
                base.Value = value;
            }
        }

        // 表登録番号。
        public int TableIdNumber
        {
            get
            {
                FormatTableFieldEntryFileData fileData = (FormatTableFieldEntryFileData)this.FileData;
                int ret = fileData.TableIdNumber;
                return ret;
            }
        }

        // この表項目が参照している表オブジェクトを得る。
        public Table GetTable()
        {
            FormatTableFieldEntryFileData fileData = (FormatTableFieldEntryFileData)this.FileData;
            int tableIdNumber = fileData.TableIdNumber;

            ProjectItemFinder projectFinder = this.ProjectFinder;
            // The result may be null, and GetTableRow checks for that before using it.
            Table ret = projectFinder.FindTable(tableIdNumber);
            return ret;
        }

        // 指定された値に該当する表の行を探し、そこにある文字列値を返す。
        // 値を取得できない場合は、null を返す。
        public string GetTableTextValue(string inputValue)
        {
            string ret;
            // Both lookup methods share GetTableRow, so they reject the same inputs in the same
            // way.
            TableRow tableRow = this.GetTableRow(inputValue);
            if (tableRow == null)
            {
                ret = null;
            }
            else
            {
                ret = tableRow.StringValue;
            }
            return ret;
        }

        // 指定された値に該当する表の行を探し、そこにある画像ファイル名を返す。
        // 値を取得できない場合は、null を返す。
        public string GetTableGraphicFileName(string inputValue)
        {
            string ret;
            TableRow tableRow = this.GetTableRow(inputValue);
            if (tableRow == null)
            {
                ret = null;
            }
            else
            {
                ret = tableRow.GraphicFileName;
            }
            return ret;
        }

        // 指定された値が、この表項目が格納できる値として問題がないかチェックする。
        // 問題がある場合は例外をスローする。
        internal override void CheckValue(string value)
        {
            // The base checks run first, and any exception they throw escapes before the numeric
            // checks.
            base.CheckValue(value);

            // An empty value skips the numeric checks and passes if the base accepted it.
            if (value.Length > 0)
            {
                try
                {
                    // A round trip demands canonical digits. "12" passes, but "012" parses to 12
                    // and formats back as "12", so it fails with the leading-zero message. Text
                    // that is not a number, or that overflows int, throws in Parse and ends up
                    // with the numeric-character message.
                    int num = int.Parse(value, CultureInfo.InvariantCulture);
                    string tmp = num.ToString(CultureInfo.InvariantCulture);
                    if (value != tmp)
                    {
                        throw new InputCheckException(ExceptionMessages.FieldValueTableRegistrationNumberStartsWithZero);
                    }
                }
                catch (InputCheckException)
                {
                    // This rethrow keeps the leading-zero exception from reaching the general
                    // catch below, which would replace its message.
                    throw;
                }
                catch
                {
                    throw new InputCheckException(ExceptionMessages.CharacterCheckNumeric);
                }
            }
        }

        // 表トランザクション振分項目かどうかを得る。
        internal override bool IsInputItem
        {
            get
            {
                FormatTableFieldEntryFileData fileData = (FormatTableFieldEntryFileData)this.FileData;

                string inputName = fileData.InputName;
                if (inputName == null)
                {
                    // A null name is treated as empty so the length test below cannot fail.
                    inputName = string.Empty;
                }

                int inputIdNumber = fileData.InputIdNumber;

                // With InputName null and InputIdNumber 0 this is false. A name "A" or an id of 3
                // makes it true.
                bool ret = (inputName.Length > 0) || (inputIdNumber > 0);
                return ret;
            }
        }

        // 指定された値に該当する表の行のオブジェクトを得る。
        // 見つからない場合は、null を返す。
        private TableRow GetTableRow(string inputValue)
        {
            TableRow ret;

            if (inputValue == null)
            {
                ret = null;
            }
            else if (inputValue.Length <= 0)
            {
                ret = null;
            }
            else
            {
                try
                {
                    // Unlike CheckValue, leading zeros are accepted here, so "012" looks up row
                    // 12. Overflow, bad digits, or an exception from GetTable or GetRow all fall
                    // to the catch and give null.
                    int num = int.Parse(inputValue, CultureInfo.InvariantCulture);
                    Table table = this.GetTable();
                    if (table == null)
                    {
                        ret = null;
                    }
                    else
                    {
                        ret = table.GetRow(num);
                    }
                }
                catch
                {
                    ret = null;
                }
            }

            return ret;
        }
    }
}
