/*
 * Replaces characters that the given encoding cannot carry, using substitutes listed in
 * errorCharList.csv in the given folder, and records newly met characters in that file.
 * CheckErrorCharCSV tests each character by encoding and decoding it. On a mismatch it looks the
 * character up with CSVDefItem. If there is no row yet, it writes the header once through
 * CSVHeaderSetter and appends a new row through CSVPrint. The file must already exist, or the
 * input comes back unchanged.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace Telrivia.SmaPri
{
	class CheckErrorChar
	{
		/// <summary>
		/// Column 0 of a row is the character to look up, and column 3 is its substitute.
		/// </summary>
		private static readonly int mCSVKeyIdx = 0;
		private static readonly int mCSVWordIdx = 3;
		private readonly string mCSVFile;
		private readonly Encoding mEncoding;

		public CheckErrorChar(string dir, Encoding encoding)
		{
			mCSVFile = dir + "\\errorCharList.csv";
			mEncoding = encoding;
		}

		public string CheckErrorCharCSV(string stringValue)
		{
			String[] resultString;
			String[] wordCSV;
			UTF8Encoding utf8Encoding;
			String[] errorCSV;

			if (!File.Exists(mCSVFile))
			{
				return stringValue;
			}

			resultString = new String[stringValue.Length];

			for (int i = 0; i < stringValue.Length; ++i)
			{
				String word = stringValue[i].ToString();
				Byte[] wordEncoding = mEncoding.GetBytes(word);

				String wordByEncoding = mEncoding.GetString(wordEncoding);
				// A character whose decoded form differs from the original is not carried by
				// mEncoding, for instance when the encoding replaces unmappable characters.
				if (wordByEncoding != stringValue[i].ToString())
				{
					wordCSV = CSVDefItem(word);
					// A row whose substitute is still "??" leaves the character as it is.
					if (wordCSV != null && !wordCSV[mCSVWordIdx].Equals("??"))
					{
						resultString[i] = wordCSV[mCSVWordIdx];
						continue;
					}
					else if (wordCSV != null && wordCSV[mCSVWordIdx].Equals("??"))
					{
						resultString[i] = stringValue[i].ToString();
						continue;
					}

					CSVHeaderSetter();
					utf8Encoding = new UTF8Encoding();
					// The new row holds the character, its UTF-8 bytes in hex, its bytes in
					// mEncoding in hex, and "??" as a substitute still to be filled in.
					errorCSV = new String[] { word, Byte2HexString(utf8Encoding.GetBytes(word)), Byte2HexString(wordEncoding), "??" };
					CSVPrint(errorCSV);

					resultString[i] = stringValue[i].ToString();
				}
				else
				{
					resultString[i] = stringValue[i].ToString();
				}
			}
			return string.Join("", resultString);
		}
		private void CSVHeaderSetter()
		{
			string[] CSVsetHeaderInfo = new string[] { "Error character", "Hexadecimal(UTF-8)", "Hexadecimal(Encoding)", "Substitute character" };
			// The header is appended only if no row yet starts with "Error character".
			if (CSVDefItem(CSVsetHeaderInfo[mCSVKeyIdx]) == null)
				CSVPrint(CSVsetHeaderInfo);
		}

		private String[] CSVDefItem(String keyItem)
		{
			String dataline;
			String[] datalineSplit;

			// Every lookup rereads the file from the start, and the first row whose key matches
			// wins.
			using (StreamReader sr = new StreamReader(mCSVFile))
			{
				while ((dataline = sr.ReadLine()) != null)
				{
					datalineSplit = dataline.Split(',');
					if (keyItem.Equals(datalineSplit[mCSVKeyIdx]))
					{
						sr.Close();
						return datalineSplit;
					}
				}
				sr.Close();
			}

			return null;
		}

		private void CSVPrint(String[] contents)
		{
			using (StreamWriter CSVWriter = new StreamWriter(mCSVFile, true))
			{
				for (int i = 0; i < contents.Length; i++)
				{
					CSVWriter.Write(contents[i]);
					if (i < contents.Length - 1)
						CSVWriter.Write(",");
				}
				CSVWriter.WriteLine();
				CSVWriter.Close();
			}
		}

		private static string Byte2HexString(Byte[] bytes)
		{
			String ret = "";
			foreach (Byte b in bytes)
			{
				// Each byte gets a leading space, so the bytes {0xE2, 0x80} become " E2 80".
				ret += " " + b.ToString("X2");
			}
			return ret;
		}
	}
}
