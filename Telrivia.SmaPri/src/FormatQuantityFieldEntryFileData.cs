/*
 * Holds a quantity field entry read from a quantityFieldEntry XML element: a returningScreen
 * attribute, an optional fixedQuantity child and an inputQuantity child whose attributes give
 * length and name and whose text gives the default value. Read runs the base class attribute pass
 * plus this class's own, then fills the fixed and input values from the child elements. A number
 * that does not parse leaves the field at whatever it held before, instead of failing the whole
 * read.
 */
using Telrivia.SmaPri.Strings;
using System.Xml;

namespace Telrivia.SmaPri
{
	internal sealed class FormatQuantityFieldEntryFileData : FormatFieldEntryFileData
	{
		/// <summary>
		/// Hides the base root name so this type's Read checks for its own element name.
		/// </summary>
		public new const string ElementNameRoot = "quantityFieldEntry";

		private const string AttributeNameReturningScreen = "returningScreen";

		private const string ElementNameFixedQuantity = "fixedQuantity";

		private const string ElementNameInputQuantity = "inputQuantity";

		private const string AttributeNameInputLength = "length";

		private const string AttributeNameInputName = "name";

		private string mReturningScreen;

		private int mFixedValue;

		private int mInputLength;

		private string mInputName;

		private int mInputDefaultValue;

		public FormatQuantityFieldEntryFileData()
		{
			this.mReturningScreen = string.Empty;
			this.mInputName = Names.QuantityName;
			// Defaults used when the root element has no attributes at all.
			this.mInputDefaultValue = 1;
		}

		public override object Clone()
		{
			FormatQuantityFieldEntryFileData copy = (FormatQuantityFieldEntryFileData)base.Clone();
			return copy;
		}

		public string ReturningScreen
		{
			get
			{
				return this.mReturningScreen;
			}
		}

		public int FixedValue
		{
			get
			{
				return this.mFixedValue;
			}
		}

		public int InputLength
		{
			get
			{
				return this.mInputLength;
			}
		}

		public string InputName
		{
			get
			{
				return this.mInputName;
			}
		}

		public int InputDefaultValue
		{
			get
			{
				return this.mInputDefaultValue;
			}
		}

		public static FormatQuantityFieldEntryFileData Read(XmlReader reader)
		{
			FormatQuantityFieldEntryFileData result = new FormatQuantityFieldEntryFileData();
			if (!reader.IsStartElement(FormatQuantityFieldEntryFileData.ElementNameRoot))
			{
				throw new XmlException();
			}
			bool isEmptyElement = reader.IsEmptyElement;
			result.ReadRootAttributes(reader);
			if (isEmptyElement)
			{
				reader.Read();
			}
			else
			{
				reader.ReadStartElement(FormatQuantityFieldEntryFileData.ElementNameRoot);
				while ((reader.NodeType != XmlNodeType.EndElement || reader.Name != FormatQuantityFieldEntryFileData.ElementNameRoot) && !reader.EOF)
				{
					if (reader.IsStartElement())
					{
						switch (reader.Name)
						{
							case ElementNameFixedQuantity:
								// On success ReadElementContentAsInt also moves the reader past
								// the whole fixedQuantity element.
								try
								{
									// A non-integer fixedQuantity is ignored and the fixed value
									// stays 0.
									result.mFixedValue = reader.ReadElementContentAsInt();
								}
								catch
								{
									// 処理なし
								}
								break;
							case ElementNameInputQuantity:
								result.ReadInputQuantity(reader);
								break;
							default:
								reader.Read();
								break;
						}
					}
					else if (reader.NodeType != XmlNodeType.EndElement || reader.Name != FormatQuantityFieldEntryFileData.ElementNameRoot)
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
				// Once the root has any attribute, the constructor defaults are cleared: with no
				// inputQuantity child the entry then reports length 0, an empty name and default
				// 0, whereas a root without attributes keeps the resource name and default 1.
				this.mInputLength = 0;
				this.mInputName = string.Empty;
				this.mInputDefaultValue = 0;
				for (bool br = reader.MoveToFirstAttribute(); br; br = reader.MoveToNextAttribute())
				{
					switch (reader.LocalName)
					{
						case AttributeNameReturningScreen:
							this.mReturningScreen = reader.ReadContentAsString();
							break;
					}
				}
			}
		}

		/// <summary>
		/// Reads the inputQuantity element: length and name from its attributes, then its text as
		/// the default value.
		/// </summary>
		private void ReadInputQuantity(XmlReader reader)
		{
			if (!reader.IsStartElement(FormatQuantityFieldEntryFileData.ElementNameInputQuantity))
			{
				throw new XmlException();
			}
			if (reader.HasAttributes)
			{
				for (bool br = reader.MoveToFirstAttribute(); br; br = reader.MoveToNextAttribute())
				{
					switch (reader.LocalName)
					{
						case AttributeNameInputLength:
							try
							{
								// A non-integer length is ignored and the earlier value, 0, is
								// kept.
								this.mInputLength = reader.ReadContentAsInt();
							}
							catch
							{
								// 処理なし
							}
							break;
						case AttributeNameInputName:
							this.mInputName = reader.ReadContentAsString();
							break;
					}
				}
			}
			// ReadElementContentAsInt needs an element as the current node, so the reader returns
			// from the last attribute to inputQuantity first.
			reader.MoveToElement();
			try
			{
				// On success the whole element is consumed; a missing or non-integer value keeps
				// the default set earlier, 0 or 1 depending on the root's attributes.
				this.mInputDefaultValue = reader.ReadElementContentAsInt();
			}
			catch
			{
				// 処理なし
			}
		}
	}
}
