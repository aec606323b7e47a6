/*
 * Answers a request for the input items of one or more formats. HandleAction first parses the
 * format IDs and the comma list in "__response_addition_xml", loads the format index through
 * FormatHandler.GetIndex with the RegisteredFormat given to the constructor, and looks up each ID.
 * Parameter errors, file-version errors, unknown IDs and mixed variable-size formats become an NG
 * result with a message instead of an exception. A second phase then builds the response from
 * whatever was gathered: settings from the first or last format, the input field entries of every
 * format, and the tables they reference, deduplicated. Errors while writing the response leave as
 * IOException or HttpResponseException.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Net;

using Telrivia.Printers;

using Telrivia.SmaPri.Driver.Formats;
using Telrivia.SmaPri.Driver.Printers;
using Telrivia.SmaPri.Driver.Utility;
using Telrivia.SmaPri.Utility;

using StringResources = Telrivia.SmaPri.Driver.Strings;
using StringErrorMessages = Telrivia.SmaPri.Driver.Strings.ErrorMessages;

namespace Telrivia.SmaPri.Driver.Handlers
{
	/// <summary>
	/// パラメーターにある印刷項目を返す
	/// </summary>
	internal class FormatInputItemHandler : IActionHandler
	{
		/// <summary>
		/// 書式類識別番号を指定するためのパラメーター名 ("__format_id_number")。
		/// </summary>
		public const string ParameterNameFormatIdNumber = "__format_id_number";

		/// <summary>
		/// 補足応答情報（操作、表）を用いるか指定するパラメーター名 ("__response_addition_xml")。
		/// </summary>
		private const string ParameterNameResponseAdditionXml = "__response_addition_xml";

		/// <summary>
		/// 補足応答情報に関連する操作情報を含む。
		/// </summary>
		private const string ResponseAdditionXmlOperation = "operation";

		/// <summary>
		/// 補足応答情報に関連する表情報を含む。
		/// </summary>
		private const string ResponseAdditionXmlTable = "table";
        /// <summary>
        /// Token in "__response_addition_xml" that enables the table-graphic part of the response,
        /// checked by GetResponseTableGraphicEnabled.
        /// </summary>
        private const string ResponseAdditionXmlGraphic = "graphic";

		/// <summary>
		/// 登録されている書式。
		/// </summary>
		private RegisteredFormat mRegisteredFormat;

		/// <summary>
		/// Initialize.
		/// </summary>
		/// <param name="registeredFormat"></param>
		public FormatInputItemHandler(RegisteredFormat registeredFormat)
		{
			// Kept only to be passed to FormatHandler.GetIndex on each request.
			mRegisteredFormat = registeredFormat;
		}

		/// <summary>
		/// Parse specified action with parameters, handle it, and return response XML.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The specified <paramref name="parameters"/> contains parameter information on format. All parameter value must be specified in <b>UTF-8.</b>
		/// </para>
		/// </remarks>
		/// <param name="path">request path</param>
		/// <param name="parameters">Parameters</param>
		/// <param name="attachedFiles">Attached files keyed by file name.</param>
		/// <param name="httpResponse">a <see cref="System.Net.HttpListenerResponse"/></param>
		public void HandleAction(string path, NameValueCollection parameters, IDictionary<string, FileInfo> attachedFiles, HttpListenerResponse httpResponse)
		{
			Index index;
			bool suppress;
			bool responseSpeed;
			bool responseDepth;
			bool responsePositionCorrection;
			bool responseNumberOfSheetsCut;
			bool responseEjectionCut;
			bool responseTableString;
			bool responseTableGraphic;

			// Every local below must be set on each path through the first try block, including
			// both catch blocks, because the output phase reads all of them.
			Format [] formats;
			Response.ResultTypes result;
			string message;
			string printerTypeName;
			int resolution;
			string sbplVersion;
            int[] formatIdNumber = null;

            try
            {
                // Parsed before anything else, so a malformed ID parameter fails the request
                // before the response flags or the index are looked at.
                formatIdNumber = GetFormatIdNumbers(parameters);
				suppress = false;
				// When the plain parameter is absent, GetFormatIdNumbers has succeeded only
				// through the indexed "__format_id_number[i]" form, so suppress marks that form
				// for Response.Output.
				if (parameters[ParameterNameFormatIdNumber] == null)
				{
					suppress = true;
				}

				responseSpeed = GetResponseSpeedEnabled(parameters);
				responseDepth = GetResponseDepthEnabled(parameters);
				responsePositionCorrection = GetResponsePositionCorrectionEnabled(parameters);
				responseNumberOfSheetsCut = GetResponseNumberOfSheetsCutEnabled(parameters);
				responseEjectionCut = GetResponseEjectionCutEnabled(parameters);
				responseTableString = GetResponseTableStringEnabled(parameters);
                responseTableGraphic = GetResponseTableGraphicEnabled(parameters);

				// A null index means no format archive could be obtained; the request still gets a
				// response, with NG and no formats.
				index = FormatHandler.GetIndex(parameters, attachedFiles, mRegisteredFormat, false);
				if (index == null)
				{
					result = Response.ResultTypes.NG;
					message = StringErrorMessages.NoFormatArchiveRegistered;
					formats = null;
				}
				else
				{
					try
					{
						result = Response.ResultTypes.OK;
						message = "SUCCESSFUL";

						formats = new Format[formatIdNumber.Length];
						// Stops at the first ID with no matching format, so the message names only
						// that ID; earlier slots stay filled but are discarded at the NG check
						// below.
						for (int i = 0; i < formatIdNumber.Length && result == Response.ResultTypes.OK; i++)
						{
							formats[i] = index.GetFormatByIdNumber(formatIdNumber[i]);
							if (formats[i] == null)
							{
								result = Response.ResultTypes.NG;
								message = string.Format(CultureInfo.InvariantCulture, StringErrorMessages.NoFormat, formatIdNumber[i]);
							}
						}

						bool variableSize = false;
						// All requested formats must agree on VariableSize, compared against the
						// first. For example, flags [true, true, false] give OK at i = 1 and NG at
						// i = 2.
						for (int i = 0; i < formats.Length && result == Response.ResultTypes.OK; i++)
						{
							if (i == 0)
							{
								variableSize = formats[i].VariableSize;
							}
							else
							{
								if (formats[i].VariableSize != variableSize)
								{
									result = Response.ResultTypes.NG;
									message = StringErrorMessages.MixedFormatVariableType;
								}
							}
						}

						// On any NG, formats is cleared so the output phase sends no format data
						// and no settings.
						if (result == Response.ResultTypes.NG)
						{
							formats = null;
						}
					}
					catch (InvalidXmlDocumentException e)
					{
						result = Response.ResultTypes.NG;
						message = StringErrorMessages.FailedToLoadFormat;
						string detail = e.Message;
						if (!string.IsNullOrEmpty(detail))
						{
							message = message + " (" + detail + ")";
						}
						formats = null;
					}
				}
			}
			catch (ParameterException e)
			{
				// Parameter errors from any step above land here; every flag is reset to false so
				// the output phase sends only the NG result and message.
				index = null;
				formats = null;
				suppress = false;
				responseSpeed = false;
				responseDepth = false;
                responsePositionCorrection = false;
				responseNumberOfSheetsCut = false;
				responseEjectionCut = false;
				responseTableString = false;
                responseTableGraphic = false;

                result = Response.ResultTypes.NG;
				message = Response.GetExceptionMessage(e);
			}
            catch (FileVersionException e)
            {
                // Same reset as for parameter errors; a version mismatch of the index is reported
                // to the client as NG rather than thrown.
                index = null;
                formats = null;
                suppress = false;
                responseSpeed = false;
                responseDepth = false;
                responsePositionCorrection = false;
                responseNumberOfSheetsCut = false;
                responseEjectionCut = false;
                responseTableString = false;
                responseTableGraphic = false;

                result = Response.ResultTypes.NG;
                message = Response.GetExceptionMessage(e);
            }

			try
			{
				// Without an index the printer type, resolution and SBPL version are sent as null,
				// 0 and null.
				if (index == null)
				{
					printerTypeName = null;
					resolution = 0;
					sbplVersion = null;
				}
				else
				{
					printerTypeName = index.PrinterType;
					resolution = index.Resolution;
					sbplVersion = index.SbplVersion;
				}

				List<FieldEntry> fieldEntries = new List<FieldEntry>();

				SpeedSettings speedSettings;
				DepthSettings depthSettings;
				PositionCorrectionSettings positionCorrectionSettings;
				SheetCutSettings sheetCutSettings;
				EjectionCutSettings ejectionCutSettings;
				if (formats == null)
				{
					speedSettings = null;
					depthSettings = null;
					positionCorrectionSettings = null;
					sheetCutSettings = null;
					ejectionCutSettings = null;
				}
				else
				{
					// Speed, depth and position-correction settings come from the first format,
					// while sheet-cut and ejection-cut settings come from the last. For IDs [3,
					// 7], speed comes from format 3 and sheet cut from format 7; with one ID both
					// come from the same format.
					if (responseSpeed)
					{
						speedSettings = formats[0].SpeedSettings;
					}
					else
					{
						speedSettings = null;
					}
					if (responseDepth)
					{
						depthSettings = formats[0].DepthSettings;
					}
					else
					{
						depthSettings = null;
					}
					if (responsePositionCorrection)
					{
						positionCorrectionSettings = formats[0].PositionCorrectionSettings;
					}
					else
					{
						positionCorrectionSettings = null;
					}
					if (responseNumberOfSheetsCut)
					{
						sheetCutSettings = formats[formats.Length - 1].SheetCutSettings;
					}
					else
					{
						sheetCutSettings = null;
					}
					if (responseEjectionCut)
					{
						ejectionCutSettings = formats[formats.Length - 1].EjectionCutSettings;
					}
					else
					{
						ejectionCutSettings = null;
					}

					// Input field entries of all formats are joined in the order the IDs were
					// given.
					foreach (Format format in formats)
					{
						IList<FieldEntry> entries = format.InputFieldEntries;
						fieldEntries.AddRange(entries);
					}
				}

				Table [] tables;
				// No tables are collected without an index or when neither "table" nor "graphic"
				// was requested; when formats is null the entry list is empty, so the else branch
				// also yields an empty array.
				if (index == null || (!responseTableString && !responseTableGraphic))
				{
					tables = new Table[0];
				}
				else
				{
					// Keying by table IdNumber makes a table referenced by several fields, or by
					// fields in several formats, appear once; a later entry with the same ID
					// replaces the earlier one.
					Dictionary<int, Table> dictionary = new Dictionary<int, Table>();
					foreach (FieldEntry fieldEntry in fieldEntries)
					{
						if (fieldEntry is TableFieldEntry)
						{
							Table table = ((TableFieldEntry)fieldEntry).GetTable();
							if (table != null)
							{
								int id = table.IdNumber;
								dictionary[id] = table;
							}
						}
					}
					tables = new Table[dictionary.Count];
					dictionary.Values.CopyTo(tables, 0);
				}

				// The response is written here even for NG results, so the client always receives
				// the result code and message.
				Response response = new Response(parameters, httpResponse);
				response.Output(result, path, message, printerTypeName, resolution, sbplVersion, formats, suppress, speedSettings, depthSettings, positionCorrectionSettings, sheetCutSettings, ejectionCutSettings, tables, responseTableString, responseTableGraphic);
			}
			catch (IOException)
			{
				// IO errors and already-wrapped response errors pass through unchanged; any other
				// failure is logged and wrapped below with this handler's type name.
				throw;
			}
			catch (HttpResponseException)
			{
				throw;
			}
			catch (Exception e)
			{
				Type thisType = this.GetType();
				string outputMessage = "Failed to output http response. (" + thisType.Name + ")";
				Log.Error(outputMessage, e);
				throw new HttpResponseException(outputMessage, e);
			}
		}

		/// <summary>
		/// Get form ID Number from specified parameters.
		/// </summary>
		/// <param name="parameters">parameters passed with http get request</param>
		/// <returns>An array of form ID NUmber</returns>
        /// <exception cref="ParameterException">Invalid format ID was specified or no format was specified.</exception>
		public static int[] GetFormatIdNumbers(NameValueCollection parameters)
		{
			// Accepts either one plain "__format_id_number" or a set of indexed
			// "__format_id_number[i]" parameters, but not both, and returns the IDs in index
			// order.
			int[] formatIdNumber;

			string formatIdNumberString = parameters[ParameterNameFormatIdNumber];
			List<int> formatIdNumberList = new List<int>();
			string formatIdParameterPattern = Regex.Escape(ParameterNameFormatIdNumber) + @"\[(\d+)\]";
			Regex formatIdParameterRegex = new Regex(formatIdParameterPattern);
			// Collects the numeric index of every indexed key. Keys "[0]" and "[00]" are distinct
			// keys but both parse to 0, which is rejected as a duplicate index.
			foreach (string key in parameters.Keys)
			{
				if (formatIdParameterRegex.IsMatch(key))
				{
					string indexString = key;
					indexString = indexString.Replace(ParameterNameFormatIdNumber, string.Empty);
					indexString = indexString.Replace("[", string.Empty);
					indexString = indexString.Replace("]", string.Empty);
					int indexInt = int.Parse(indexString, CultureInfo.InvariantCulture);
					if (formatIdNumberList.Contains(indexInt))
					{
                        throw new ParameterException(ParameterNameFormatIdNumber, StringErrorMessages.InvalidParameterIndex);
					}
					formatIdNumberList.Add(indexInt);
				}
			}

            const string partialFormatIdParamName = ParameterNameFormatIdNumber + "[{0}]";
            int n = formatIdNumberList.Count;
            // With only indexed keys, the indices must run from 0 to n - 1 without gaps. For keys
            // [0] and [2], n is 2 and i = 1 is missing, so the request is rejected.
            if (formatIdNumberString == null)
            {
                if (n <= 0)
				{
					throw new ParameterNotSpecifiedException(ParameterNameFormatIdNumber);
				}
                formatIdNumber = new int[n];
                for (int i = 0; i < n; i++)
                {
                    if (!formatIdNumberList.Contains(i))
                    {
                        throw new ParameterException(ParameterNameFormatIdNumber, StringErrorMessages.InvalidParameterIndex);
                    }
                    string paramName = string.Format(CultureInfo.InvariantCulture, partialFormatIdParamName, i);
                    string formatIdString = parameters[paramName];
                    if (formatIdString == null)
                    {
                        throw new ParameterNotSpecifiedException(paramName);
                    }
                    try
                    {
                        // Each value is parsed with the invariant culture; text that int.Parse
                        // rejects becomes a ParameterException naming the indexed parameter.
                        formatIdNumber[i] = int.Parse(formatIdString, CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        throw new ParameterException(paramName, StringErrorMessages.InvalidNumberParameter, e);
                    }
                }
            }
            else
            {
                // Both forms given together is an error that names the plain parameter and the
                // first indexed key found.
                if (n > 0)
                {
                    string paramName = string.Format(CultureInfo.InvariantCulture, partialFormatIdParamName, formatIdNumberList[0]);
                    throw new ParameterExclusiveException(ParameterNameFormatIdNumber, paramName);
                }
				try
				{
					int formatIdNo = int.Parse(formatIdNumberString, CultureInfo.InvariantCulture);
					formatIdNumber = new int[1] { formatIdNo };
				}
				catch (Exception e)
				{
					throw new ParameterException(ParameterNameFormatIdNumber, StringErrorMessages.InvalidNumberParameter, e);
				}
			}

			return formatIdNumber;
		}

        /// <summary>
        /// Each of the five operation-related flags tests the same "operation" token, so one token
        /// enables speed, depth, position correction, sheet cut and ejection cut together.
        /// </summary>
        protected static bool GetResponseSpeedEnabled(NameValueCollection parameters)
        {
            bool enabled = GetResponseEnabled(parameters, ResponseAdditionXmlOperation);
            return enabled;
        }

        protected static bool GetResponseDepthEnabled(NameValueCollection parameters)
        {
            bool enabled = GetResponseEnabled(parameters, ResponseAdditionXmlOperation);
            return enabled;
        }

        protected static bool GetResponsePositionCorrectionEnabled(NameValueCollection parameters)
        {
            bool enabled = GetResponseEnabled(parameters, ResponseAdditionXmlOperation);
            return enabled;
        }

        protected static bool GetResponseNumberOfSheetsCutEnabled(NameValueCollection parameters)
        {
            bool enabled = GetResponseEnabled(parameters, ResponseAdditionXmlOperation);
            return enabled;
        }

        protected static bool GetResponseEjectionCutEnabled(NameValueCollection parameters)
        {
            bool enabled = GetResponseEnabled(parameters, ResponseAdditionXmlOperation);
            return enabled;
        }

        protected static bool GetResponseTableStringEnabled(NameValueCollection parameters)
        {
            bool enabled = GetResponseEnabled(parameters, ResponseAdditionXmlTable);
            return enabled;
        }

        protected static bool GetResponseTableGraphicEnabled(NameValueCollection parameters)
        {
            bool enabled = GetResponseEnabled(parameters, ResponseAdditionXmlGraphic);
            return enabled;
        }

        /// <summary>
        /// Returns true when responseType appears in the comma-separated list, compared without
        /// case; a missing parameter or an empty list gives false. Empty items, as in
        /// "operation,,table", are skipped, but spaces are not trimmed, so "operation, table" fails
        /// on " table".
        /// </summary>
        private static bool GetResponseEnabled(NameValueCollection parameters, string responseType)
        {
            string responseAdditionXml = parameters[ParameterNameResponseAdditionXml];
            if (responseAdditionXml == null)
            {
                responseAdditionXml = string.Empty;
            }

            string[] items = responseAdditionXml.Split(',');

            bool enabled = false;
            foreach (string item in items)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    // A recognised token that is not the requested type is skipped with continue;
                    // the loop stops at the first token equal to responseType.
                    if (String.Compare(item, ResponseAdditionXmlOperation, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        if (string.Compare(responseType, ResponseAdditionXmlOperation, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            continue;
                        }
                        else
                        {
                            enabled = true;
                            break;
                        }
                    }
                    else if (String.Compare(item, ResponseAdditionXmlTable, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        if (string.Compare(responseType, ResponseAdditionXmlTable, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            continue;
                        }
                        else
                        {
                            enabled = true;
                            break;
                        }
                    }
                    else if (String.Compare(item, ResponseAdditionXmlGraphic, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        if (string.Compare(responseType, ResponseAdditionXmlGraphic, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            continue;
                        }
                        else
                        {
                            enabled = true;
                            break;
                        }
                    }
                    else
                    {
                        // An unrecognised token throws only when the loop reaches it. With
                        // "operation,foo", the operation check stops at "operation" and returns
                        // true, while the table check continues past it and throws on "foo".
                        string message = string.Format(StringErrorMessages.InvalidEnumParameter3, ResponseAdditionXmlOperation, ResponseAdditionXmlTable, ResponseAdditionXmlGraphic);
                        throw new ParameterException(ParameterNameResponseAdditionXml, message);
                    }
                }
            }
            return enabled;
        }
	}
}
