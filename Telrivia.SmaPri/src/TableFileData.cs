/*
 * Holds a table read from a table XML element: an id number and name from its attributes and a
 * list of row records from its row children. Read checks the start tag, runs the base and then
 * this class's attribute pass, and hands each row element to the row's Read until the closing
 * table tag, stepping past other nodes. Clone gives the copy its own row list with each non-null
 * row cloned and null rows kept.
 */
using Telrivia.SmaPri.Strings;
using System.Collections.Generic;
using System.Xml;

namespace Telrivia.SmaPri
{
	internal sealed class TableFileData : XmlFormatFileData
	{
		private const string ElementNameRoot = "table";

		private const string AttributeNameIdNumber = "idNumber";

		private const string AttributeNameName = "name";

		private int mIdNumber;

		private string mName;

		private List<TableRowFileData> mRows;

		public TableFileData()
		{
			this.mName = string.Empty;
			this.mRows = new List<TableRowFileData>();
		}

		public override object Clone()
		{
			TableFileData copy = (TableFileData)base.Clone();
			if (this.mRows != null)
			{
				copy.mRows = new List<TableRowFileData>();
				TableRowFileData newRow;
				foreach (TableRowFileData row in this.mRows)
				{
					if (row == null)
					{
						newRow = null;
					}
					else
					{
						newRow = (TableRowFileData)row.Clone();
					}
					copy.mRows.Add(newRow);
				}
			}
			return copy;
		}

		public int IdNumber
		{
			get
			{
				return this.mIdNumber;
			}
		}

		public string Name
		{
			get
			{
				return this.mName;
			}
		}

		public IList<TableRowFileData> Rows
		{
			get
			{
				// Callers get a read-only view; only Read and Clone change the row list.
				return this.mRows.AsReadOnly();
			}
		}

		public static TableFileData Read(XmlReader reader)
		{
			TableFileData result = new TableFileData();
			if (!reader.IsStartElement(TableFileData.ElementNameRoot))
			{
				throw new XmlException();
			}
			// Taken before the attribute pass moves the reader onto an attribute, where the
			// emptiness of the element can no longer be seen.
			bool isEmptyElement = reader.IsEmptyElement;
			result.ReadRootAttributes(reader);
			if (isEmptyElement)
			{
				reader.Read();
			}
			else
			{
				reader.ReadStartElement(TableFileData.ElementNameRoot);
				// The loop ends at the closing table tag or at end of input; in the second case
				// ReadEndElement throws XmlException.
				while ((reader.NodeType != XmlNodeType.EndElement || reader.Name != TableFileData.ElementNameRoot) && !reader.EOF)
				{
					if (reader.IsStartElement())
					{
						switch (reader.Name)
						{
							case "row":
								TableRowFileData row = TableRowFileData.Read(reader);
								result.mRows.Add(row);
								break;
							default:
								// A single Read steps into an unknown element's content, so any
								// row nested inside it is still picked up by this loop.
								reader.Read();
								break;
						}
					}
					else if (reader.NodeType != XmlNodeType.EndElement || reader.Name != TableFileData.ElementNameRoot)
					{
						if (!reader.EOF)
						{
							reader.Read();
						}
					}
				}
				reader.ReadEndElement();
			}
			return result;
		}

		protected override void ReadRootAttributes(XmlReader reader)
		{
			base.ReadRootAttributes(reader);
			if (reader.HasAttributes)
			{
				for (bool br = reader.MoveToFirstAttribute(); br; br = reader.MoveToNextAttribute())
				{
					switch (reader.LocalName)
					{
						case AttributeNameIdNumber:
							// A non-integer idNumber is ignored and the id stays 0.
							try
							{
								this.mIdNumber = reader.ReadContentAsInt();
							}
							catch
							{
								// 処理なし
							}
							break;
						case AttributeNameName:
							this.mName = reader.ReadContentAsString();
							break;
					}
				}
			}
		}
	}
}
