/*
 * Holds the ejectionCutSettings element of a format, with a boolean defaultValue attribute and a
 * list of command children. Read checks that the reader sits on that start element and reads the
 * attribute. It then walks the children and passes each command element to
 * FormatCommandFileData.Read. Clone copies the command list element by element.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Telrivia.SmaPri
{
	/// <summary>
	/// フォーマットの制御情報のファイルデータを保存する為のクラス
	/// </summary>
	/// <seealso cref="Format"/>
	internal sealed class FormatEjectionCutSettingsFileData : ICloneable
	{
		/// <summary>
		/// 要素名「フォーマット制御情報」
		/// </summary>
		public const string ElementNameRoot = "ejectionCutSettings";

		/// <summary>
		/// 属性名「出力値」
		/// </summary>
		private const string AttributeNameDefaultValue = "defaultValue";
		/// <summary>
		/// 出力値
		/// </summary>
		private bool mDefaultValue;
		/// <summary>
		/// コマンド情報リスト
		/// </summary>
		private List<FormatCommandFileData> mCommands;
		/// <summary>
		/// 初期化
		/// </summary>
		public FormatEjectionCutSettingsFileData()
		{
			this.mCommands = new List<FormatCommandFileData>();
		}
		/// <summary>
		/// 複製
		/// </summary>
		/// <returns>複製されたインスタンス</returns>
		public object Clone()
		{
			// MemberwiseClone alone would share the list with the original. A new list of cloned
			// commands keeps the copy independent, and null entries stay null.
			FormatEjectionCutSettingsFileData result = (FormatEjectionCutSettingsFileData)MemberwiseClone();
			if (this.mCommands != null)
			{
				result.mCommands = new List<FormatCommandFileData>();
				foreach (FormatCommandFileData item in this.mCommands)
				{
					FormatCommandFileData clone = (item == null) ? null : (FormatCommandFileData)item.Clone();
					result.mCommands.Add(clone);
				}
			}
			return result;
		}
		/// <summary>
		/// コマンド情報の出力のオンオフを指定する
		/// </summary>
		public bool DefaultValue
		{
			get { return this.mDefaultValue; }
		}
		/// <summary>
		/// コマンド情報リスト
		/// </summary>
		public IList<FormatCommandFileData> Commands
		{
			// Callers get a read-only view, so only Read fills the list.
			get { return this.mCommands.AsReadOnly(); }
		}
		/// <summary>
		/// 読み込み
		/// </summary>
		/// <param name="reader">リーダー</param>
		/// <returns>ファイルデータ</returns>
		public static FormatEjectionCutSettingsFileData Read(XmlReader reader)
		{
			FormatEjectionCutSettingsFileData fileData = new FormatEjectionCutSettingsFileData();
			if (!reader.IsStartElement(ElementNameRoot))
			{
				throw new XmlException();
			}
			// This is taken before the attributes are read, because afterwards the reader sits on
			// an attribute node, where IsEmptyElement is false.
			bool empty = reader.IsEmptyElement;
			fileData.ReadRootAttributes(reader);
			if (empty)
			{
				// Reading from an attribute node moves on to the node that follows the empty
				// element.
				reader.Read();
			}
			else
			{
				reader.ReadStartElement(ElementNameRoot);
				while (!(reader.NodeType == XmlNodeType.EndElement && reader.Name == ElementNameRoot) && !reader.EOF)
				{
					if (reader.IsStartElement())
					{
						switch (reader.Name)
						{
							case "command":
								FormatCommandFileData command = FormatCommandFileData.Read(reader);
								fileData.mCommands.Add(command);
								break;
							// Other start elements are stepped into one node at a time, so command
							// elements nested inside them are read as well.
							default:
								reader.Read();
								break;
						}
					}
					else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == ElementNameRoot)
					{
					}
					else if (!reader.EOF)
					{
						reader.Read();
					}
				}
				// Consumes the closing ejectionCutSettings tag and leaves the reader after it.
				reader.ReadEndElement();
			}
			return fileData;
		}
		/// <summary>
		/// ルートの属性情報の読み込み
		/// </summary>
		/// <param name="reader">リーダー</param>
		private void ReadRootAttributes(XmlReader reader)
		{
			if (reader.HasAttributes)
			{
				for (bool ret = reader.MoveToFirstAttribute(); ret; ret = reader.MoveToNextAttribute())
				{
					string name;
					switch (name = reader.LocalName)
					{
						case AttributeNameDefaultValue:
							// A value that is not a valid xs:boolean gives false, as does a
							// missing attribute.
							try { this.mDefaultValue = reader.ReadContentAsBoolean(); } catch { this.mDefaultValue = false; }
							break;
					}
				}
			}
		}
	}
}
