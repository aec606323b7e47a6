/*
 * Represents an image field whose name, size, scale factors, limits and default image come from
 * its format data, while the instance holds either a string value or a bitmap byte array set by
 * the caller. Setting Value clears the image, and setting Graphic clears the string. Each setter
 * stores the new data and runs a trial FieldValue conversion. If the conversion fails, the setter
 * restores both old values and throws FieldValueException. GetPrintGraphic builds a
 * GraphicFieldValue from the same field id and finders to produce printable image bytes, and
 * SetGraphic loads the bytes from a stream before assigning them. Clone gives the copy its own
 * image buffer.
 */
using System;
using System.IO;
using System.Drawing.Imaging;

namespace Telrivia.SmaPri
{
    /// <summary>
    /// 画像フィールドの情報を保持する
    /// </summary>
    public class GraphicFieldEntry : FieldEntry
    {
        /// <summary>
        /// Null until Graphic or SetGraphic assigns it; setting Value resets it to null.
        /// </summary>
        private byte[] mGraphic; // 画像データ(ビットマップファイルまるごと)

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fileData">イメージを生成する元となるデータ</param>
        /// <param name="formatFinder">書式検索機能</param>
        /// <param name="projectFinder">プロジェクト検索機能</param>
        internal GraphicFieldEntry(FormatGraphicFieldEntryFileData fileData,
            FormatItemFinder formatFinder,
            ProjectItemFinder projectFinder)
            : base(fileData, formatFinder, projectFinder)
        {
            mGraphic = null;
        }

        /// <summary>
        /// 拡張したClone実装である
        /// </summary>
        public override object Clone()
        {
            GraphicFieldEntry ret = (GraphicFieldEntry)base.Clone();

            // 画像データを複製する
            if (mGraphic != null)
            {
                // A fresh array is made so changes to one object's image bytes do not show in the
                // other.
                ret.mGraphic = new byte[mGraphic.Length];
                Array.Copy(mGraphic, 0, ret.mGraphic, 0, mGraphic.Length);
            }

            return ret;
        }

        #region オブジェクトから情報取得

        /// <summary>
        /// フィールド名を返す
        /// </summary>
        public override string FieldName
        {
            get
            {
                FormatGraphicFieldEntryFileData data =
                    (FormatGraphicFieldEntryFileData)FileData;

                // The name comes from the format data, not from any value held by this instance.
                string ret = data.Name;
                return ret;
            }
        }

        /// <summary>
        /// 固定文字列を返す。
        /// この書式ではかならずnullを返す
        /// </summary>
        public override string DefaultValue
        {
            get { return null; }
        }

        /// <summary>
        /// このフィールドの接頭文字列を返す。
        /// この書式ではかならずnullを返す
        /// </summary>
        public override string Prefix
        {
            get { return null; }
        }

        /// <summary>
        /// このフィールドの接尾文字列を返す。
        /// この書式ではかならずnullを返す
        /// </summary>
        public override string Suffix
        {
            get { return null; }
        }

        /// <summary>
        /// フィールド値を返す。
        /// このオブジェクトが設定できる値がない場合にはnullを返す。
        /// このオブジェクトが設定している値がない場合にはnullを返す。
        /// </summary>
        public override string Value
        {
            get
            {
                // Defers to the base class; the image held in mGraphic plays no part in this
                // result.
                string value = base.Value;
                return value;
            }
            set
            {
                // 復帰するために待避する
                string oldValue = mValue;
                mValue = value;
                byte[] oldGraphic = mGraphic;
                // A string value and an image are not kept together: assigning Value drops any
                // image, even when the new value is null.
                mGraphic = null;

                // 違法値だった場合には、復元して処理を中止する
                if (value != null)
                {
                    // The trial conversion only checks the new value, and its result is discarded.
                    // A null value skips the check, which leaves the field with neither a string
                    // nor an image.
                    try
                    {
                        int id = this.FieldIdNumber;
                        FormatItemFinder format = this.FormatFinder;
                        ProjectItemFinder project = this.ProjectFinder;
                        FieldValue test = new FieldValue(id, format, project, null);
                        test.GetFieldValueString();
                    }
                    catch (FieldValueException e)
                    {
                        // Restores both fields, so a rejected value leaves the object as it was
                        // before the assignment.
                        mValue = oldValue;
                        mGraphic = oldGraphic;
                        throw e;
                    }
                    catch (Exception e)
                    {
                        mValue = oldValue;
                        mGraphic = oldGraphic;
                        // Any other exception is wrapped in FieldValueException with the same
                        // message, so callers need to catch only that type.
                        throw new FieldValueException(e.Message, e);
                    }
                }
            }
        }

        /// <summary>
        /// 値が設定されているかどうかを返す
        /// </summary>
        public override bool IsValueSet
        {
            get
            {
                // Goes through the properties, so the string side is whatever base.Value returns.
                string value = this.Value;
                byte[] graphic = this.Graphic;

                // 文字列か、画像が設定されていれば設定されているとみなす
                bool ret = (value != null) || (graphic != null);
                return ret;
            }
        }

        /// <summary>
        /// 印字データを返す。
        /// ただしこのフィールドの場合には、画像データを返せないため、
        /// 無条件でnullを返す。かわりにGetPrintGraphicを使用すること。
        /// </summary>
        public override string GetPrintValue()
        {
            return null;
        }

        /// <summary>
        /// 入力項目である場合にはtrueを返す
        /// </summary>
        internal override bool IsInputItem
        {
            get { return true; }
        }

        /// <summary>
        /// プリンタの解像度。
        /// </summary>
        public int Resolution
        {
            get
            {
                ProjectItemFinder projectFinder = this.ProjectFinder;
                // Read from the project finder on each access; nothing is cached here.
                int ret = projectFinder.Resolution;
                return ret;
            }
        }

        /// <summary>
        /// 画像データのサイズ変更が可能かどうかを返す
        /// </summary>
        public GraphicSizeType SizeType
        {
            get
            {
                // 水平・垂直方向の拡大率がともにNaNだった場合には固定と判断する
                GraphicSizeType ret;
                FormatGraphicFieldEntryFileData ins =
                    (FormatGraphicFieldEntryFileData)this.FileData;

                float h = ins.HorizontalScaleFactor;
                float v = ins.VerticalScaleFactor;
                // Example: h = NaN and v = NaN gives Fixed; h = NaN and v = 1.5 gives Variable.
                if (float.IsNaN(h) && float.IsNaN(v))
                {
                    // 可変変更フラグが立っていない場合には固定である
                    ret = GraphicSizeType.Fixed;
                }
                else
                {
                    // いずれか一方がNaNでない場合には可変
                    ret = GraphicSizeType.Variable;
                }

                return ret;
            }
        }

        /// <summary>
        /// 画像データの横幅
        /// </summary>
        public int Width
        {
            get
            {
                FormatGraphicFieldEntryFileData ins =
                    (FormatGraphicFieldEntryFileData)this.FileData;

                // Taken from the format data; the image actually assigned is not measured.
                int ret = ins.Width;
                return ret;
            }
        }

        /// <summary>
        /// 画像データの高さ
        /// </summary>
        public int Height
        {
            get
            {
                FormatGraphicFieldEntryFileData ins =
                    (FormatGraphicFieldEntryFileData)this.FileData;

                int ret = ins.Height;
                return ret;
            }
        }

        /// <summary>
        /// 画像横方向の拡大率
        /// </summary>
        public float HorizontalScaleFactor
        {
            get
            {
                FormatGraphicFieldEntryFileData ins =
                    (FormatGraphicFieldEntryFileData)this.FileData;

                float ret = ins.HorizontalScaleFactor;
                return ret;
            }
        }

        /// <summary>
        /// 画像縦方向の拡大率
        /// </summary>
        public float VerticalScaleFactor
        {
            get
            {
                FormatGraphicFieldEntryFileData ins =
                    (FormatGraphicFieldEntryFileData)this.FileData;

                float ret = ins.VerticalScaleFactor;
                return ret;
            }
        }

        /// <summary>
        /// 可変サイズ画像時の最大横幅
        /// </summary>
        public int MaxWidth
        {
            get
            {
                FormatGraphicFieldEntryFileData ins =
                    (FormatGraphicFieldEntryFileData)this.FileData;

                int ret = ins.MaxWidth;
                return ret;
            }
        }

        /// <summary>
        /// 可変サイズ画像時の最大高さ
        /// </summary>
        public int MaxHeight
        {
            get
            {
                FormatGraphicFieldEntryFileData ins =
                    (FormatGraphicFieldEntryFileData)this.FileData;

                int ret = ins.MaxHeight;
                return ret;
            }
        }

        /// <summary>
        /// 初期画像
        /// </summary>
        public byte[] DefaultGraphic
        {
            get
            {
                FormatGraphicFieldEntryFileData ins =
                    (FormatGraphicFieldEntryFileData)this.FileData;

                // A missing default image comes back as an empty array, so callers never get null
                // from this property.
                byte[] ret = ins.DefaultGraphic;
                if (ret == null)
                {
                    ret = new byte[0]; // 空バッファを返す
                }

                return ret;
            }
        }

        #endregion

        #region オブジェクトの設定

        /// <summary>
        /// 画像データ。
        /// 特定の色数・画像形式でない場合には、設定できない。
        /// nullを指定すると、画像を削除できる。
        /// </summary>
        public byte[] Graphic
        {
            get { return mGraphic; }
            set
            {
                // 復帰するために待避する
                string oldValue = mValue;
                // Setting an image drops any string value, mirroring the Value setter; a null
                // image therefore clears both.
                mValue = null;
                byte[] oldGraphic = mGraphic;
                mGraphic = value;

                // 違法値だった場合には、復元して処理を中止する
                if (value != null)
                {
                    try
                    {
                        int id = this.FieldIdNumber;
                        FormatItemFinder format = this.FormatFinder;
                        ProjectItemFinder project = this.ProjectFinder;
                        FieldValue test = new FieldValue(id, format, project, null);
                        // The trial conversion asks for bytes rather than a string; on failure the
                        // same restore and wrap steps as in Value apply.
                        test.GetFieldValueBytes();
                    }
                    catch (FieldValueException e)
                    {
                        mValue = oldValue;
                        mGraphic = oldGraphic;
                        throw e;
                    }
                    catch (Exception e)
                    {
                        mValue = oldValue;
                        mGraphic = oldGraphic;
                        throw new FieldValueException(e.Message, e);
                    }
                }
            }
        }

        /// <summary>
        /// 印字データ。このメソッドで取得できるデータは、設定されている
        /// データから生成される。設定されていないデータは取得できない。
        /// ただし、設定されては『いるが』中身が空($00配列)の場合や、
        /// リソースがなくて有効なデータがとれない場合も空配列を返す。
        /// このメソッドの返すデータにはコマンド情報は含まれず、プリンタの
        /// 解像度に応じて変換された画像データのみが含まれる。
        /// プリンタの解像度に対して、Graphicプロパティの画像が大きすぎ
        /// る場合、結果としてクリッピングされた画像を返す。
        /// </summary>
        public byte[] GetPrintGraphic()
        {
            // Each call builds a new GraphicFieldValue from the field id and both finders; no
            // printed image is cached in this object.
            int id = this.FieldIdNumber;
            FormatItemFinder format = this.FormatFinder;
            ProjectItemFinder project = this.ProjectFinder;
            GraphicFieldValue field = new GraphicFieldValue(id, format, project, null);
            byte[] ret = field.GetPrintGraphic();
            return ret;
        }

        /// <summary>
        /// 画像データを指定する便利メソッド。
        /// bmp(WindowsBitmap)形式のデータのみがサポートされる。
        /// </summary>
        /// <param name="bitmapFileData">bmp(WindowsBitmap)形式のデータ</param>
        public void SetGraphic(Stream bitmapFileData)
        {
            // The whole stream is read into memory first and then assigned through Graphic, so the
            // same validation and rollback apply.
            byte[] allData = GetAllData(bitmapFileData);
            this.Graphic = allData;
        }

        /// <summary>
        /// すべてのデータを取得する
        /// </summary>
        private static byte[] GetAllData(Stream inputStream)
        {
            byte[] ret;

            // Copies the stream in 8 KB chunks until Read returns 0. For example, a 20,000-byte
            // stream may arrive as 8,192 + 8,192 + 3,616 bytes. Reading starts at the stream's
            // current position, and the stream is not closed here.
            using (MemoryStream ms = new MemoryStream())
            {
                byte[] work = new byte[8 * 1024];
                int len = inputStream.Read(work, 0, work.Length);
                while (len > 0)
                {
                    if (len > 0)
                    {
                        ms.Write(work, 0, len);
                    }

                    len = inputStream.Read(work, 0, work.Length);
                }

                // ToArray returns a new array sized to the bytes written, not to the memory
                // stream's capacity.
                ret = ms.ToArray();
            }

            return ret;
        }

        #endregion
    }
}
