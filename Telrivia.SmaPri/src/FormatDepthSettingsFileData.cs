/*
 * Holds depth settings read from a depthSettings XML element: a substitution string and default
 * value from its attributes, plus lists of command and depth child records. Read checks the start
 * tag, reads the attributes, then walks the children, passing each command or depth element to
 * that record's own Read and stepping past anything else, until the matching end tag. Clone gives
 * the copy its own lists with each non-null entry cloned and null entries kept as null.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Telrivia.SmaPri
{
	internal sealed class FormatDepthSettingsFileData : ICloneable
	{
		public const string ElementNameRoot = "depthSettings";

		private const string AttributeNameSubstitutionString = "substitutionString";

		private const string AttributeNameDefaultValue = "defaultValue";

		/// <summary>
		/// Empty until the substitutionString attribute is read.
		/// </summary>
		private string mSubstitutionString;

		private string mDefaultValue;

		private List<FormatCommandFileData> mCommands;

		private List<FormatDepthFileData> mDepths;

		public FormatDepthSettingsFileData()
		{
			this.mSubstitutionString = string.Empty;
			this.mDefaultValue = string.Empty;
			this.mCommands = new List<FormatCommandFileData>();
			this.mDepths = new List<FormatDepthFileData>();
		}

		public object Clone()
		{
			FormatDepthSettingsFileData copy = (FormatDepthSettingsFileData)this.MemberwiseClone();
			if (this.mCommands != null)
			{
				copy.mCommands = new List<FormatCommandFileData>();
				FormatCommandFileData newCmd;
				foreach (FormatCommandFileData cmd in this.mCommands)
				{
					if (cmd == null)
					{
						newCmd = null;
					}
					else
					{
						newCmd = (FormatCommandFileData)cmd.Clone();
					}
					copy.mCommands.Add(newCmd);
				}
			}
			if (this.mDepths != null)
			{
				copy.mDepths = new List<FormatDepthFileData>();
				FormatDepthFileData newDpt;
				foreach (FormatDepthFileData dpt in this.mDepths)
				{
					if (dpt == null)
					{
						newDpt = null;
					}
					else
					{
						newDpt = (FormatDepthFileData)dpt.Clone();
					}
					copy.mDepths.Add(newDpt);
				}
			}
			return copy;
		}

		public string SubstitutionString
		{
			get
			{
				return this.mSubstitutionString;
			}
		}

		public string DefaultValue
		{
			get
			{
				return this.mDefaultValue;
			}
		}

		public IList<FormatCommandFileData> Commands
		{
			get
			{
				// Callers get a read-only view; only Read and Clone change the lists.
				return this.mCommands.AsReadOnly();
			}
		}

		public IList<FormatDepthFileData> Depths
		{
			get
			{
				return this.mDepths.AsReadOnly();
			}
		}

		public static FormatDepthSettingsFileData Read(XmlReader reader)
		{
			FormatDepthSettingsFileData result = new FormatDepthSettingsFileData();
			if (!reader.IsStartElement(FormatDepthSettingsFileData.ElementNameRoot))
			{
				throw new XmlException();
			}
			// IsEmptyElement must be taken now, because the attribute pass leaves the reader on an
			// attribute, where it no longer reports the element's emptiness.
			bool isEmptyElement = reader.IsEmptyElement;
			result.ReadRootAttributes(reader);
			if (isEmptyElement)
			{
				// For an empty depthSettings element one Read moves past it, leaving both lists
				// empty.
				reader.Read();
			}
			else
			{
				// ReadStartElement first moves the reader back from the last attribute to the
				// element, then steps inside it.
				reader.ReadStartElement(FormatDepthSettingsFileData.ElementNameRoot);
				// The loop stops at the closing depthSettings tag or at end of input; on a
				// truncated document ReadEndElement then throws XmlException.
				while ((reader.NodeType != XmlNodeType.EndElement || reader.Name != FormatDepthSettingsFileData.ElementNameRoot) && !reader.EOF)
				{
					if (reader.IsStartElement())
					{
						string name = reader.Name;
						FormatCommandFileData cmd;
						FormatDepthFileData depth;
						switch (name)
						{
							case "command":
								cmd = FormatCommandFileData.Read(reader);
								result.mCommands.Add(cmd);
								break;
							case "depth":
								depth = FormatDepthFileData.Read(reader);
								result.mDepths.Add(depth);
								break;
							default:
								// A single Read on an unknown element steps into its content
								// rather than skipping it, so its children are visited by this
								// same loop.
								reader.Read();
								break;
						}
					}
					else if (reader.NodeType != XmlNodeType.EndElement || reader.Name != FormatDepthSettingsFileData.ElementNameRoot)
					{
						if (!reader.EOF)
						{
							// Text and other end tags are passed one node at a time.
							reader.Read();
						}
					}
				}
				reader.ReadEndElement();
			}
			return result;
		}

		private void ReadRootAttributes(XmlReader reader)
		{
			if (reader.HasAttributes)
			{
				// Attributes with other names are ignored, and a missing attribute keeps the
				// empty-string default.
				for (bool br = reader.MoveToFirstAttribute(); br; br = reader.MoveToNextAttribute())
				{
					switch (reader.LocalName)
					{
						case AttributeNameSubstitutionString:
							this.mSubstitutionString = reader.ReadContentAsString();
							break;
						case AttributeNameDefaultValue:
							this.mDefaultValue = reader.ReadContentAsString();
							break;
					}
				}
			}
		}
	}
}
