/*
 * Base for the items of a print format: it holds a cloneable file-data object plus the format and
 * project finders, and converts between strings shown to users and bytes in the format finder's
 * Encoding. ToPrintString and ToDisplayString swap characters around that encoding (¥ and
 * backslash, wave dash, line breaks). GetBytes and GetString wrap those conversions around
 * encoding and decoding. SubstringBytes and CopyBytes cut byte ranges and lay them out at a set
 * width, padded as asked. Finders not given to the constructor are created on first use with a
 * null argument.
 */
namespace Telrivia.SmaPri
{
    using System;
    using System.Globalization;
    using System.Text;

    public class FormatItem : ICloneable
    {
        /// <summary>
        /// フォーマットファイルのデータを表すオブジェクトへの参照。
        /// </summary>
        private ICloneable mFileData;

        /// <summary>
        /// フォーマット項目リストへの参照。
        /// </summary>
        private FormatItemFinder mFormatFinder;

        /// <summary>
        /// プロジェクト項目リストへの参照。
        /// </summary>
        private ProjectItemFinder mProjectFinder;

        /// <summary>
        /// フォーマット項目の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="fileData">フォーマットファイルのデータを表す <see cref="ICloneable"/> オブジェクト。</param>
        /// <param name="formatFinder">フォーマット項目リストを参照する <see cref="FormatItemFinder"/> オブジェクト。</param>
        /// <param name="projectFinder">プロジェクト項目を参照する <see cref="ProjectItemFinder"/> オブジェクト。</param>
        internal FormatItem(ICloneable fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
        {
            // The references are kept as given; a null finder is replaced lazily by the properties
            // below.
            this.mFileData = fileData;
            this.mFormatFinder = formatFinder;
            this.mProjectFinder = projectFinder;
        }

        #region ICloneable メンバ

        /// <summary>
        /// このインスタンスと同一の新しいオブジェクトを生成して返します。
        /// フォーマットファイルのデータはクローンされます。
        /// フォーマット項目リストとプロジェクト項目リストの参照は、この <see cref="FormatItem"/> オブジェクトとともにクローンされません。
        /// </summary>
        /// <returns>
        /// このインスタンスのコピーである新しいオブジェクト。
        /// </returns>
        public virtual object Clone()
        {
            // MemberwiseClone leaves the finders shared with the copy, while the file data, when
            // present, is cloned so the copy's data is separate.
            FormatItem result = (FormatItem)base.MemberwiseClone();
            if (null != this.mFileData)
            {
                result.mFileData = (ICloneable)this.mFileData.Clone();
            }
            return result;
        }

        #endregion ICloneable メンバ

        /// <summary>
        /// フォーマットファイルのデータを表すオブジェクトへの参照を取得します。
        /// </summary>
        internal ICloneable FileData
        {
            get { return this.mFileData; }
        }

        /// <summary>
        /// フォーマット項目リストへの参照を取得または設定します。
        /// </summary>
        internal FormatItemFinder FormatFinder
        {
            get
            {
                // A missing finder is created once with a null argument and kept, so later calls
                // return the same object; ProjectFinder does the same.
                if (null == this.mFormatFinder)
                {
                    this.mFormatFinder = new FormatItemFinder(null);
                }
                return this.mFormatFinder;
            }

            set { this.mFormatFinder = value; }
        }

        /// <summary>
        /// プロジェクト項目リストへの参照を取得します。
        /// </summary>
        internal ProjectItemFinder ProjectFinder
        {
            get
            {
                if (null == this.mProjectFinder)
                {
                    this.mProjectFinder = new ProjectItemFinder(null);
                }
                return this.mProjectFinder;
            }
        }

        /// <summary>
        /// フォーマット値文字列の指定された文字位置から末尾までの範囲に含まれる部分文字列（<see cref="Encoding"/> によりエンコードされた値）を返します。
        /// </summary>
        /// <param name="str">部分文字列を取得する対象のフォーマット値の文字列。</param>
        /// <param name="start">部分文字列が始まる文字位置（0 から始まります）。</param>
        /// <returns>部分文字列。</returns>
        internal string SubstringBytes(string str, int start)
        {
            // The full encoded length, taken with the round-trip check on, is used as the end
            // position, so this overload can throw FieldValueException for characters the encoding
            // cannot hold.
            byte[] strBytes = this.GetBytes(str, true);
            string result = this.SubstringBytes(str, start, strBytes.Length);
            return result;
        }

        /// <summary>
        /// フォーマット値文字列の指定された範囲に含まれる部分文字列（<see cref="Encoding"/> によりエンコードされた値）を返します。
        /// 開始文字位置から長さ <paramref name="end"/> - <paramref name="start"/> までの部分文字列が返されます。
        /// </summary>
        /// <param name="str">部分文字列を取得する対象のフォーマット値の文字列。</param>
        /// <param name="start">部分文字列が始まる文字位置（0 から始まります）。</param>
        /// <param name="end">部分文字列が終わる文字位置（0 から始まります）。</param>
        /// <returns>部分文字列。</returns>
        internal string SubstringBytes(string str, int start, int end)
        {
            // start and end index encoded bytes, not characters; an end at or below start gives a
            // zero-length array and so an empty result.
            int length = Math.Max(0, end - start);
            byte[] resultBytes = new byte[length];

            byte[] strBytes = this.GetBytes(str, true);

            // Positions past the encoded string become zero bytes: a string of 3 bytes with start
            // 1 and end 5 yields bytes 1 and 2 followed by two zeros, and these 4 bytes are then
            // decoded.
            for (int i = 0; i < length; i++)
            {
                int src = start + i;
                if (src < strBytes.Length)
                {
                    resultBytes[i] = strBytes[src];
                }
                else
                {
                    resultBytes[i] = 0;
                }
            }

            // Decoding goes through ToDisplayString, so carriage returns come back as line feeds.
            string result = this.GetString(resultBytes);
            return result;
        }

        /// <summary>
        /// フォーマット値の表示文字列をエンコードしたバイト配列を返します。
        /// </summary>
        /// <param name="str">表示文字列。</param>
        /// <returns>表示文字列をエンコードしたバイト配列。</returns>
        internal byte[] GetBytes(string str)
        {
            // With the round-trip check off no mismatch is reported; a FieldValueException from
            // the conversion still yields an empty array rather than an exception.
            try
            {
                return this.GetBytes(str, false);
            }
            catch (FieldValueException)
            {
                return new byte[0];
            }
        }

        /// <summary>
        /// フォーマット値の表示文字列をエンコードしたバイト配列を返します。
        /// エンコードされた値が元の文字列に戻らない場合は、エンコードの問題がある旨の例外が発生します。
        /// </summary>
        /// <param name="str">表示文字列。</param>
        /// <param name="encodingErrorCheck">エンコードの問題を検査するか否かを指定するフラグ。</param>
        /// <returns>表示文字列をエンコードしたバイト配列。</returns>
        /// <exception cref="FieldValueException">エンコードが正しく行われなかった場合。</exception>
        internal byte[] GetBytes(string str, bool encodingErrorCheck)
        {
            byte[] resultBytes;
            FormatItemFinder formatFinder = this.FormatFinder;
            Encoding encoding = formatFinder.Encoding;
            // Converted to print form without line-break conversion, so line breaks keep their
            // display form in the bytes.
            string printStr = ToPrintString(str, encoding, false);
            resultBytes = encoding.GetBytes(printStr);

            // Decoding the bytes again and comparing them with the print string reveals characters
            // the encoding could not represent.
            string checkStr = encoding.GetString(resultBytes);
            if (encodingErrorCheck && (checkStr != printStr))
            {
                // どの文字がエンコードエラーなのか
                bool isHighLowSurrogate;
                int currentCharCounter;
                char[] checkCharArray = checkStr.ToCharArray();
                char[] printCharArray = printStr.ToCharArray();
                int unmatchIndex = -1;
                // Finds the first character position where the round trip differs.
                for (int i = 0; i < checkCharArray.Length && i < printCharArray.Length; i++)
                {
                    if (checkCharArray[i] != printCharArray[i])
                    {
                        unmatchIndex = i;
                        break;
                    }
                }
                // When that position starts a surrogate pair, both halves are reported so the
                // message names one whole character: for 'A' followed by a character outside the
                // basic plane that the encoding lacks, index 1 is found and two chars are taken.
                if ((0 <= unmatchIndex) && ((unmatchIndex + 1) < printCharArray.Length))
                {
                    isHighLowSurrogate = Char.IsSurrogatePair(printCharArray[unmatchIndex], printCharArray[unmatchIndex + 1]);
                }
                else
                {
                    isHighLowSurrogate = false;
                }

                if (isHighLowSurrogate)
                {
                    currentCharCounter = 2;
                }
                else
                {
                    currentCharCounter = 1;
                }
                string badChar = printStr.Substring(unmatchIndex, currentCharCounter);

                string message = string.Format(CultureInfo.InvariantCulture, Strings.ExceptionMessages.FieldValueInvalidCharacter, badChar);
                throw new FieldValueException(message);
            }
            return resultBytes;
        }

        /// <summary>
        /// バイト配列を文字列にデコードした文字列を返します。
        /// </summary>
        /// <param name="bytes">対象となるバイト配列。</param>
        /// <returns>バイト配列をデコードした表示文字列。</returns>
        internal string GetString(byte[] bytes)
        {
            string result;
            FormatItemFinder formatFinder = this.FormatFinder;
            Encoding encoding = formatFinder.Encoding;

            result = encoding.GetString(bytes);
            result = ToDisplayString(result, encoding);

            return result;
        }

        /// <summary>
        /// 入力バイト配列を補てん処理して、<paramref name="destinationValue"/> の指定位置へ配置したバイト配列を返します。
        /// 補てんを行う場合、配置される長さは <paramref name="length"/> と等しくなります。
        /// 入力が <paramref name="length"/> を超える場合には <paramref name="length"/> までの部分配列のみをコピー対象とします。
        /// </summary>
        /// <param name="sourceValue">入力するバイト配列。</param>
        /// <param name="sourceStartIndex">入力バイト配列の開始インデックス。</param>
        /// <param name="destinationValue">入力後のバイト配列。</param>
        /// <param name="destinationStartIndex">入力後のバイト配列の開始インデックス。</param>
        /// <param name="length">フォーマット領域長。</param>
        /// <param name="filling">補てん方法。</param>
        /// <returns>入力後のバイト配列。</returns>
        /// <exception cref="System.IndexOutOfRangeException">引数として与えたインデックスが負、または長さが0以下のときに発生。</exception>
        internal static byte[] CopyBytes(byte[] sourceValue, int sourceStartIndex, byte[] destinationValue, int destinationStartIndex, int length, FillingType filling)
        {
            // Negative start indexes and a length of zero or less throw IndexOutOfRangeException
            // before anything else; null arrays are then treated as empty.
            if (sourceStartIndex < 0)
            {
                throw new IndexOutOfRangeException();
            }
            if (destinationStartIndex < 0)
            {
                throw new IndexOutOfRangeException();
            }
            if (length <= 0)
            {
                throw new IndexOutOfRangeException();
            }
            if (null == sourceValue)
            {
                sourceValue = new byte[0];
            }
            if (null == destinationValue)
            {
                destinationValue = new byte[0];
            }

            int copyLength;
            byte fillByte;
            // NotFill copies at most length bytes with no padding, while every fill type produces
            // exactly length bytes, padded with the byte of a space or of the character '0'.
            switch (filling)
            {
                case FillingType.NotFill:
                    copyLength = Math.Min(sourceValue.Length - sourceStartIndex, length);
                    fillByte = 0;
                    break;
                case FillingType.AlignLeftWithSpace:
                    copyLength = length;
                    fillByte = (byte)' ';
                    break;
                case FillingType.AlignRightWithSpace:
                    copyLength = length;
                    fillByte = (byte)' ';
                    break;
                case FillingType.AlignRightWithZero:
                    copyLength = length;
                    fillByte = (byte)'0';
                    break;
                default:
                    copyLength = Math.Min(sourceValue.Length - sourceStartIndex, length);
                    fillByte = 0;
                    break;
            }

            // コピー先の文字列のbufferを作成（引数のindexを利用しない）
            copyLength = Math.Max(0, copyLength);
            // The clamp above covers a source start beyond the source's end under NotFill, which
            // gives a negative count; the buffer is then empty and the destination comes back
            // unchanged in a new array.
            byte[] fillValue = new byte[copyLength];

            // 補てん処理
            for (int i = 0; i < copyLength; i++)
            {
                fillValue[i] = fillByte;
            }

            // 入力文字列を配置
            int dataLength = Math.Min(sourceValue.Length - sourceStartIndex, copyLength);
            // dataLength caps the copied bytes at the buffer size, so a longer source is cut to
            // its first length bytes, even when aligned right.
            if (0 < dataLength)
            {
                int dataStart;
                switch (filling)
                {
                    case FillingType.NotFill:
                    case FillingType.AlignLeftWithSpace:
                        dataStart = 0;
                        break;
                    case FillingType.AlignRightWithSpace:
                    case FillingType.AlignRightWithZero:
                        // Right alignment puts the data at the end of the buffer: length 5,
                        // AlignRightWithZero and the bytes of '12' give '00012'.
                        dataStart = copyLength - dataLength;
                        break;
                    default:
                        dataStart = 0;
                        break;
                }
                Array.Copy(sourceValue, sourceStartIndex, fillValue, dataStart, dataLength);
            }

            // 出力のバッファに、コピー先のバッファと引数の指定インデックスを使って入力する
            int grandActualIndex = Math.Min(destinationStartIndex, destinationValue.Length); // destinationValue.Lengthを超えない初期値
            // A destination start past the destination's end is pulled back to that end, so the
            // field is appended without a gap; the result grows only when the field runs past the
            // end.
            int grandLength = Math.Max(destinationValue.Length, grandActualIndex + fillValue.Length);
            byte[] grandValue = new byte[grandLength];

            Array.Copy(destinationValue, 0, grandValue, 0, destinationValue.Length);
            // Destination bytes are copied first and the field then overwrites its range: a 3-byte
            // destination, start 1 and the 5 bytes '00012' give 6 bytes, the first destination
            // byte followed by '00012'. Neither input array is modified.
            Array.Copy(fillValue, 0, grandValue, grandActualIndex, fillValue.Length);

            return grandValue;
        }

        /// <summary>
        /// フォーマット値の印刷文字列を表示文字列に変換します。
        /// </summary>
        /// <param name="printData">フォーマット値の印刷文字列。</param>
        /// <param name="encoding">
        /// 印刷文字列のエンコードに使用されている <see cref="Encoding"/> の文字コード。
        /// 対象となるエンコードがわからない場合は <see langword="null"/>。
        /// </param>
        /// <returns>フォーマット値の表示文字列。</returns>
        internal static string ToDisplayString(string printData, Encoding encoding)
        {
            string result;
            if (null == printData)
            {
                result = null;
            }
            else
            {
                result = printData;

                // Each carriage return becomes a line feed, so print text with '\r' breaks shows
                // '\n'; a '\r\n' pair turns into two line feeds.
                result = result.Replace('\r', '\n');

                if (null != encoding)
                {
                    string yenMark = "¥";
                    if (result.Contains("\\"))
                    {
                        // Backslashes become ¥ only when the encoding cannot round-trip ¥, undoing
                        // the swap ToPrintString makes for the same encoding.
                        byte[] yenMarkBytes = encoding.GetBytes(yenMark);
                        string yenMarkString = encoding.GetString(yenMarkBytes);
                        if (yenMark != yenMarkString)
                        {
                            // ¥の表現できないエンコードであるが、代替文字が \ ではない。
                            // \ があったら ¥ を置き換えておかないと、同文字でも \ is not equal to ¥ と判定されて無意味に調整されてしまう。
                            result = result.Replace('\\', '¥');
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// フォーマット値の表示文字列を印刷文字列に変換します。
        /// </summary>
        /// <param name="displayString">フォーマット値の表示文字列。</param>
        /// <param name="encoding">
        /// 印刷文字列のエンコードに使用されている <see cref="Encoding"/> の文字コード。
        /// 対象となるエンコードがわからない場合は <see langword="null"/>。
        /// </param>
        /// <param name="lineFeedCodeConversion">改行文字の変換を行うか指定するフラグ。</param>
        /// <returns>フォーマット値の印刷文字列。</returns>
        internal static string ToPrintString(string displayString, Encoding encoding, bool lineFeedCodeConversion)
        {
            string result;
            if (displayString == null)
            {
                result = null;
            }
            else
            {
                result = displayString;

                // Unicode のノーブレークスペースを半角スペースに変換する。
                result = result.Replace('\u00A0', ' ');

                // With conversion on, '\r\n' is reduced to '\r' first and any '\n' left then
                // becomes '\r', so 'a\r\nb\nc' becomes 'a\rb\rc'; doing it in this order keeps a
                // CRLF pair from turning into two breaks.
                if (lineFeedCodeConversion)
                {
                    result = result.Replace("\r\n", "\r");
                    result = result.Replace('\n', '\r');
                }

                if (null != encoding)
                {
                    string yenMark = "¥";
                    // ¥ is replaced by a backslash only when the encoding cannot round-trip ¥;
                    // with no encoding neither this nor the tilde swap happens.
                    if (result.Contains(yenMark))
                    {
                        byte[] yenMarkBytes = encoding.GetBytes(yenMark);
                        string yenMarkString = encoding.GetString(yenMarkBytes);
                        if (yenMark != yenMarkString)
                        {
                            // ¥の表現できないエンコードであるが、代替文字が \ ではない。
                            // \ があったら ¥ を置き換えておかないと、同文字でも \ is not equal to ¥ と判定されて無意味に調整されてしまう。
                            result = result.Replace('¥', '\\');
                        }
                    }

                    string tilde = "〜";
                    // The same encode-and-decode probe decides whether the wave dash is swapped
                    // for the fullwidth tilde.
                    if (result.Contains(tilde))
                    {
                        byte[] tildeBytes = encoding.GetBytes(tilde);
                        string tildeString = encoding.GetString(tildeBytes);
                        if (tilde != tildeString)
                        {
                            // 〜の表現できないエンコードであるが、代替文字が ～ ではない。
                            result = result.Replace('〜', '～');
                        }
                    }
                }
            }

            // After the swaps the text is passed with the encoding to CheckErrorChar, and the
            // return value of CheckErrorCharCSV is the result.
            CheckErrorChar aCheckErrorChar = new CheckErrorChar("C:\\ProgramData\\TELRIVIA", encoding);
            result = aCheckErrorChar.CheckErrorCharCSV(result);
            return result;
        }
    }
}
