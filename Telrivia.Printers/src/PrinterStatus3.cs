/*
 * Turns a nine-byte printer status reply into typed status values: bytes 0–1 are read as a
 * two-character job ID, byte 2 as a status character, and bytes 3–8 as a six-digit remaining
 * quantity. SetRawData checks the length and runs each decoder once, so an unknown status
 * character or a bad quantity field throws before the array is handed to the base class. Each
 * public property later reads RawData from the base and runs its decoder again, with no cached
 * result. Any ArgumentException from that decoder becomes a fixed fallback value instead of
 * reaching the caller.
 */
using System;
using System.Text;

namespace Telrivia.Printers
{
	/// <summary>
	/// One of structures that holds the printer status.
	/// </summary>
	public class PrinterStatus3 : PrinterStatus
	{
		/// <summary>
		/// Invokes the constructor of this instance.
		/// </summary>
		internal PrinterStatus3()
		{
		}
		#region Property

        /// <summary>
        /// Gets a value indicating the online status.
        /// </summary>
        /// <returns>Online status.</returns>
        public override PrinterOnlineStatusType OnlineStatus
        {
            get
            {
                // Decodes again on every read. ArgumentNullException and
                // ArgumentOutOfRangeException derive from ArgumentException, so a null or short
                // RawData lands in this catch too, as does an unknown status character. All of
                // these read as Offline.
                try
                {
                    return GetOnlineStatus(RawData);
                }
                catch (ArgumentException)
                {
                    return PrinterOnlineStatusType.Offline;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating the detail status.
        /// </summary>
        /// <returns>Detail status.</returns>
        public override PrinterDetailStatusType DetailStatus
        {
            get
            {
                // Same pattern as OnlineStatus. The fallback is Offline, so an undecodable reply
                // reads here the same way as a status character from the digit block.
                try
                {
                    return GetDetailStatus(RawData);
                }
                catch (ArgumentException)
                {
                    return PrinterDetailStatusType.Offline;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating the status of printer buffer.
        /// </summary>
        /// <returns>Buffer status.</returns>
        public override PrinterBufferStatusType BufferStatus
        {
            get
            {
                // The fallback is Normal, which is also what most status characters decode to. A
                // caller can't tell an undecodable reply from a normal buffer by this value alone.
                try
                {
                    return GetBufferStatus(RawData);
                }
                catch (ArgumentException)
                {
                    return PrinterBufferStatusType.Normal;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating the status of ribbon.
        /// </summary>
        /// <returns>Ribbon status.</returns>
        public override PrinterRibbonStatusType RibbonStatus
        {
            get
            {
                try
                {
                    // Falls back to Normal, as BufferStatus does, so a decode failure is not
                    // visible through this property.
                    return GetRibbonStatus(RawData);
                }
                catch (ArgumentException)
                {
                    return PrinterRibbonStatusType.Normal;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating the status of battery.
        /// </summary>
        /// <returns>Battery status.</returns>
        public override PrinterBatteryStatusType BatteryStatus
        {
            get
            {
                try
                {
                    // Falls back to Normal. The battery decoder accepts the same status characters
                    // as the other status decoders, so it fails in the same cases.
                    return GetBatteryStatus(RawData);
                }
                catch (ArgumentException)
                {
                    return PrinterBatteryStatusType.Normal;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating the excessive job stop status.
        /// </summary>
        /// <returns>Excessive job stop status.</returns>
		public override bool StopStatus 
        {
            get
            {
				// Unsupported
                return false;
            }
        }

        /// <summary>
        /// Gets the job identification number.
        /// </summary>
        /// <returns>Job identification number (00-99).</returns>
        public override string JobIdNumber
        {
            get
            {
                try
                {
                    // GetJobIdNumber checks only null and length, never content. With a nine-byte
                    // array already accepted by SetRawData, this catch can only be reached through
                    // a null or short RawData.
                    return GetJobIdNumber(RawData);
                }
                catch (ArgumentException)
                {
                    return String.Empty;
                }
            }

        }

        /// <summary>
        /// Gets the status code.
        /// </summary>
        /// <returns>Status code (0-127).</returns>
        public override int StatusCode
        {
            get
            {
                try
                {
                    // With a valid nine-byte array this returns the status byte widened to int,
                    // for example 65 for 'A'. The 0 fallback only covers a null or short RawData,
                    // because GetStatusCode does not validate the value itself.
                    return GetStatusCode(RawData);
                }
                catch (ArgumentException)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Gets the remaining quantity.
        /// </summary>
        /// <returns>Remaining quantity (0-999999).</returns>
        public override int RemainingQuantity
        {
            get
            {
                try
                {
                    // The quantity was already parsed once in SetRawData, so for data that went
                    // through it this catch is reached only if RawData is null or shorter.
                    return GetRemainingQuantity(RawData);
                }
                catch (ArgumentException)
                {
                    return 0;
                }
            }
        }
		/// <summary>
		/// Gets a zero-length array.
		/// </summary>
		/// <returns></returns>
		public override byte[] JobName
		{
			get
			{
				// Returns a new empty array on every read. This reply format has no job-name
				// field.
				return new byte[0];
			}
		}
        #endregion
        /// <summary>
        /// Sets the element value.
        /// </summary>
        /// <param name="rawData">Status from printer.</param>
		protected override void SetRawData(byte[] rawData)
        {
            // The null check comes first so that rawData.Length is never read on a null reference.
            if (rawData == null)
            {
                throw new ArgumentNullException("rawData");
            }
            // Exactly nine bytes are required: two for the job ID, one status character, and six
            // for the quantity. Shorter and longer replies are both rejected.
            if (rawData.Length != 9)
            {
                throw new ArgumentOutOfRangeException("rawData");
            }
            // The return values are thrown away; these calls run only so that a bad reply throws
            // here. All five status decoders accept the same set of characters, so an unknown
            // status byte is already rejected by this first call.
            this.GetOnlineStatus(rawData);
            this.GetDetailStatus(rawData);
            this.GetBufferStatus(rawData);
            this.GetRibbonStatus(rawData);
            this.GetBatteryStatus(rawData);
            // Never throws for a nine-byte array, because it only decodes two bytes without
            // checking them.
            this.GetJobIdNumber(rawData);
            // Validates bytes 3–8. A non-numeric or negative field throws ArgumentException here
            // and stops the update.
            this.GetRemainingQuantity(rawData);

			// Reached only after every decoder above has returned. A reply that can't be decoded
			// therefore never reaches the base, and the properties can rely on the status
			// character and quantity being decodable.
			base.SetRawData(rawData);
        }

        #region Method

        /// <summary>
        /// Gets a value indicating the online status.
        /// </summary>
        /// <param name="rawData">Status from printer.</param>
        /// <returns>Online status.</returns>
        protected virtual PrinterOnlineStatusType GetOnlineStatus(byte[] rawData)
        {
            PrinterOnlineStatusType result;

            // The byte is widened to int, and each char case label below converts to its character
            // code. So case '0' matches a byte value of 48, and 'A' matches 65.
            int status = this.GetStatusCode(rawData);

            // Digits mean offline, punctuation and uppercase letters mean online, and lowercase
            // letters mean an error. '4' and 'n' appear in no case, so they reach default just as
            // unlisted characters do.
            switch (status)
            {
                case '0':
                case '1':
                case '2':
                case '3':
                case '5':
                case '6':
                case '7':
                case '8':
                    result = PrinterOnlineStatusType.Offline;
                    break;
                case '!':
                case '"':
                case '#':
                case '$':
                case '%':
                case '&':
                case '\'':
                case '(':
                case ')':
                case '*':
                case '+':
                case ',':
                case '-':
                case '.':
                case '/':
                case '@':
                case 'A':
                case 'B':
                case 'C':
                case 'D':
                case 'G':
                case 'H':
                case 'I':
                case 'J':
                case 'M':
                case 'N':
                case 'O':
                case 'P':
                case 'S':
                case 'T':
                case 'U':
                case 'V':
                    result = PrinterOnlineStatusType.Online;
                    break;
                case 'a':
                case 'b':
                case 'c':
                case 'd':
                case 'e':
                case 'f':
                case 'g':
                case 'h':
                case 'i':
                case 'j':
                case 'k':
                case 'l':
                case 'm':
                case 'o':
                case 'p':
                case 'q':
                    result = PrinterOnlineStatusType.Error;
                    break;
                default:
                    // This exception propagates out of SetRawData and rejects the reply, while the
                    // OnlineStatus getter catches it and reports Offline.
                    throw new ArgumentException();
            }
            return result;
        }

        /// <summary>
        /// Gets a value indicating the detail status.
        /// </summary>
        /// <param name="rawData">Status from printer.</param>
        /// <returns>Detail status.</returns>
        protected virtual PrinterDetailStatusType GetDetailStatus(byte[] rawData)
        {
            PrinterDetailStatusType result;

            int status = this.GetStatusCode(rawData);

            // The online characters fall into four groups of eight, each a run of four punctuation
            // marks plus four uppercase letters: idle is !"#$ and ABCD, printing is %&'( and GHIJ,
            // waiting is )*+, and MNOP, editing is -./@ and STUV.
            switch (status)
            {
                case '0':
                case '1':
                case '2':
                case '3':
                case '5':
                case '6':
                case '7':
                case '8':
                    // The digit block gives no finer state than Offline. The buffer, ribbon and
                    // battery decoders still give separate answers for these characters.
                    result = PrinterDetailStatusType.Offline;
                    break;
                case '!':
                case '"':
                case '#':
                case '$':
                case 'A':
                case 'B':
                case 'C':
                case 'D':
                    result = PrinterDetailStatusType.OnlineIdle;
                    break;
                case '%':
                case '&':
                case '\'':
                case '(':
                case 'G':
                case 'H':
                case 'I':
                case 'J':		
                    result = PrinterDetailStatusType.OnlinePrinting;
                    break;
                case ')':
                case '*':
                case '+':
                case ',':
                case 'M':
                case 'N':
                case 'O':
                case 'P':
                    result = PrinterDetailStatusType.OnlineWaiting;
                    break;
                case '-':
                case '.':
                case '/':
                case '@':
                case 'S':
                case 'T':
                case 'U':
                case 'V':
                    result = PrinterDetailStatusType.OnlineEditing;
                    break;
                // Each lowercase letter names exactly one error. There is no case for 'n', so that
                // byte falls to default.
                case 'a':
                    result = PrinterDetailStatusType.ErrorBufferFull;
                    break;
                case 'b':
                    result = PrinterDetailStatusType.ErrorHeadOpen;
                    break;
                case 'c':
                    result = PrinterDetailStatusType.ErrorPaperEnd;
                    break;
                case 'd':
                    result = PrinterDetailStatusType.ErrorRibbonEnd;
                    break;
                case 'e':
                    result = PrinterDetailStatusType.ErrorMedia;
                    break;
                case 'f':
                    result = PrinterDetailStatusType.ErrorSensor;
                    break;
                case 'g':
                    result = PrinterDetailStatusType.ErrorHead;
                    break;
                case 'h':
                    result = PrinterDetailStatusType.ErrorCoverOpen;
                    break;
                case 'i':
                    result = PrinterDetailStatusType.ErrorCard;
                    break;
                case 'j':
                    result = PrinterDetailStatusType.ErrorCutter;
                    break;
                case 'k':
                    result = PrinterDetailStatusType.ErrorOther;
                    break;
                case 'l':
                    result = PrinterDetailStatusType.ErrorCutterSensor;
                    break;
                case 'm':
                    result = PrinterDetailStatusType.ErrorStackerRefinder;
                    break;
                case 'o':
                    result = PrinterDetailStatusType.ErrorIcTag;
                    break;
                case 'p':
                    result = PrinterDetailStatusType.ErrorRfidProtect;
                    break;
                case 'q':
                    result = PrinterDetailStatusType.ErrorBattery;
                    break;
                default:
                    throw new ArgumentException();
            }
            return result;
        }

        /// <summary>
        /// Gets a value indicating the status of printer buffer.
        /// </summary>
        /// <param name="rawData">Status from printer.</param>
        /// <returns>Buffer status.</returns>
        protected virtual PrinterBufferStatusType GetBufferStatus(byte[] rawData)
        {
            PrinterBufferStatusType result;

            int status = this.GetStatusCode(rawData);

            // Within each run of four characters, the first two mean Normal and the last two mean
            // NearFull. For example '5' and '6' are Normal, while '7' and '8' are NearFull.
            switch (status)
            {
                case '0':
                case '1':
                    result = PrinterBufferStatusType.Normal;
                    break;
                case '2':
                case '3':
                    result = PrinterBufferStatusType.NearFull;
                    break;
                case '5':
                case '6':
                    result = PrinterBufferStatusType.Normal;
 
                    break;
                case '7':
                case '8':
                    result = PrinterBufferStatusType.NearFull;
                    break;
                case 'A':
                case 'B':
                    result = PrinterBufferStatusType.Normal;
                    break;
                case 'C':
                case 'D':
                    result = PrinterBufferStatusType.NearFull;
                    break;
                case '!':
                case '"':
                    result = PrinterBufferStatusType.Normal;
                    break;
                case '#':
                case '$':
                    result = PrinterBufferStatusType.NearFull;
                    break;
                case 'G':
                case 'H':
                    result = PrinterBufferStatusType.Normal;
                    break;
                case 'I':
                case 'J':
                    result = PrinterBufferStatusType.NearFull;
                    break;
                case '%':
                case '&':
                    result = PrinterBufferStatusType.Normal;
                    break;
                case '\'':
                case '(':
                    result = PrinterBufferStatusType.NearFull;
                    break;
                case 'M':
                case 'N':
                    result = PrinterBufferStatusType.Normal;
                    break;
                case 'O':
                case 'P':
                    result = PrinterBufferStatusType.NearFull;
                    break;
                case ')':
                case '*':
                    result = PrinterBufferStatusType.Normal;
                    break;
                case '+':
                case ',':
                    result = PrinterBufferStatusType.NearFull;
                    break;
                case 'S':
                case 'T':
                    result = PrinterBufferStatusType.Normal;
                    break;
                case 'U':
                case 'V':
                    result = PrinterBufferStatusType.NearFull;
                    break;
                case '-':
                case '.':
                    result = PrinterBufferStatusType.Normal;
                    break;
                case '/':
                case '@':
                    result = PrinterBufferStatusType.NearFull;
                    break;
                // Among the error letters, only 'a' reports a full buffer. Every other error
                // letter reports Normal here.
                case 'a':
                    result = PrinterBufferStatusType.Full;
                    break;
                case 'b':
                case 'c':
                case 'd':
                case 'e':
                case 'f':
                case 'g':
                case 'h':
                case 'i':
                case 'j':
                case 'k':
                case 'l':
                case 'm':
                case 'o':
                case 'p':
                case 'q':
                    result = PrinterBufferStatusType.Normal;
                    break;
                default:
                    throw new ArgumentException();
            }
            return result;
        }

        /// <summary>
        /// Gets a value indicating the status of ribbon.
        /// </summary>
        /// <param name="rawData">Status from printer.</param>
        /// <returns>Ribbon status.</returns>
        protected virtual PrinterRibbonStatusType GetRibbonStatus(byte[] rawData)
        {
            PrinterRibbonStatusType result;

            int status = this.GetStatusCode(rawData);

            // Characters in each run of four alternate between Normal and NearEnd. Together with
            // the buffer split, each run encodes two flags: '!' is normal buffer and ribbon, '"'
            // adds ribbon near end, '#' is buffer near full, and '$' sets both.
            switch (status)
            {
                case '0':
                    result = PrinterRibbonStatusType.Normal;
                    break;
                case '1':
                    result = PrinterRibbonStatusType.NearEnd;
                    break;
                case '2':
                    result = PrinterRibbonStatusType.Normal;
                    break;
                case '3':
                    result = PrinterRibbonStatusType.NearEnd;
                    break;
                case '5':
                    result = PrinterRibbonStatusType.Normal;
                    break;
                case '6':
                    result = PrinterRibbonStatusType.NearEnd;
                    break;
                case '7':
                    result = PrinterRibbonStatusType.Normal;
                    break;
                case '8':
                    result = PrinterRibbonStatusType.NearEnd;
                    break;
                case 'A':
                    result = PrinterRibbonStatusType.Normal;
                    break;
                case 'B':
                    result = PrinterRibbonStatusType.NearEnd;
                    break;
                case 'C':
                    result = PrinterRibbonStatusType.Normal;
                    break;
                case 'D':
                    result = PrinterRibbonStatusType.NearEnd;
                    break;
                case '!':
                    result = PrinterRibbonStatusType.Normal;
                    break;
                case '"':
                    result = PrinterRibbonStatusType.NearEnd;
                    break;
                case '#':
                    result = PrinterRibbonStatusType.Normal;
                    break;
                case '$':
                    result = PrinterRibbonStatusType.NearEnd;
                    break;
                case 'G':
                    result = PrinterRibbonStatusType.Normal;
                    break;
                case 'H':
                    result = PrinterRibbonStatusType.NearEnd;
                    break;
                case 'I':
                    result = PrinterRibbonStatusType.Normal;
                    break;
                case 'J':
                    result = PrinterRibbonStatusType.NearEnd;
                    break;
                case '%':
                    result = PrinterRibbonStatusType.Normal;
                    break;
                case '&':
                    result = PrinterRibbonStatusType.NearEnd;
                    break;
                case '\'':
                    result = PrinterRibbonStatusType.Normal;
                    break;
                case '(':
                    result = PrinterRibbonStatusType.NearEnd;
                    break;
                case 'M':
                    result = PrinterRibbonStatusType.Normal;
                    break;
                case 'N':
                    result = PrinterRibbonStatusType.NearEnd;
                    break;
                case 'O':
                    result = PrinterRibbonStatusType.Normal;
                    break;
                case 'P':
                    result = PrinterRibbonStatusType.NearEnd;
                    break;
                case ')':
                    result = PrinterRibbonStatusType.Normal;
                    break;
                case '*':
                    result = PrinterRibbonStatusType.NearEnd;
                    break;
                case '+':
                    result = PrinterRibbonStatusType.Normal;
                    break;
                case ',':
                    result = PrinterRibbonStatusType.NearEnd;
                    break;
                case 'S':
                    result = PrinterRibbonStatusType.Normal;
                    break;
                case 'T':
                    result = PrinterRibbonStatusType.NearEnd;
                    break;
                case 'U':
                    result = PrinterRibbonStatusType.Normal;
                    break;
                case 'V':
                    result = PrinterRibbonStatusType.NearEnd;
                    break;
                case '-':
                    result = PrinterRibbonStatusType.Normal;
                    break;
                case '.':
                    result = PrinterRibbonStatusType.NearEnd;
                    break;
                case '/':
                    result = PrinterRibbonStatusType.Normal;
                    break;
                case '@':
                    result = PrinterRibbonStatusType.NearEnd;
                    break;
                // Among the error letters, only 'd' reports End; all the others report Normal for
                // the ribbon.
                case 'a':
                case 'b':
                case 'c':
                    result = PrinterRibbonStatusType.Normal;
                    break;
                case 'd':
                    result = PrinterRibbonStatusType.End;
                    break;
                case 'e':
                case 'f':
                case 'g':
                case 'h':
                case 'i':
                case 'j':
                case 'k':
                case 'l':
                case 'm':
                case 'o':
                case 'p':
                case 'q':
                    result = PrinterRibbonStatusType.Normal;
                    break;
                default:
                    throw new ArgumentException();
            }
            return result;
        }

        /// <summary>
        /// Gets a value indicating the status of battery.
        /// </summary>
        /// <param name="rawData">Status from printer.</param>
        /// <returns>Battery status.</returns>
        protected virtual PrinterBatteryStatusType GetBatteryStatus(byte[] rawData)
        {
            PrinterBatteryStatusType result;

            int status = this.GetStatusCode(rawData);

            // Within each online group, the uppercase run means Normal and the punctuation run
            // means NearEnd; digits 0–3 are Normal and 5–8 are NearEnd. For example 'H' and '&'
            // both decode as printing, buffer Normal and ribbon NearEnd, and differ only here: 'H'
            // is Normal, '&' is NearEnd.
            switch (status)
            {
                case '0':
                case '1':
                case '2':
                case '3':
                    result = PrinterBatteryStatusType.Normal;
                    break;
                case '5':
                case '6':
                case '7':
                case '8':
                    result = PrinterBatteryStatusType.NearEnd;
                    break;
                case 'A':
                case 'B':
                case 'C':
                case 'D':
                    result = PrinterBatteryStatusType.Normal;
                    break;
                case '!':
                case '"':
                case '#':
                case '$':
                    result = PrinterBatteryStatusType.NearEnd;
                    break;
                case 'G':
                case 'H':
                case 'I':
                case 'J':
                    result = PrinterBatteryStatusType.Normal;
                    break;
                case '%':
                case '&':
                case '\'':
                case '(':
                    result = PrinterBatteryStatusType.NearEnd;
                    break;
                case 'M':
                case 'N':
                case 'O':
                case 'P':
                    result = PrinterBatteryStatusType.Normal;
                    break;
                case ')':
                case '*':
                case '+':
                case ',':
                    result = PrinterBatteryStatusType.NearEnd;
                    break;
                case 'S':
                case 'T':
                case 'U':
                case 'V':
                    result = PrinterBatteryStatusType.Normal;
                    break;
                case '-':
                case '.':
                case '/':
                case '@':
                    result = PrinterBatteryStatusType.NearEnd;
                    break;
                case 'a':
                case 'b':
                case 'c':
                case 'd':
                case 'e':
                case 'f':
                case 'g':
                case 'h':
                case 'i':
                case 'j':
                case 'k':
                case 'l':
                case 'm':
                case 'o':
                case 'p':
                    result = PrinterBatteryStatusType.Normal;
                    break;
                // Only the error letter 'q' marks the battery as Error. Every other error letter
                // reports Normal here.
                case 'q':
                    result = PrinterBatteryStatusType.Error;
                    break;
                default:
                    throw new ArgumentException();
            }
            return result;
        }

        /// <summary>
        /// Gets the job identification number.
        /// </summary>
        /// <param name="rawData">Status from printer.</param>
        /// <returns>Job identification number (00-99).</returns>
        protected virtual string GetJobIdNumber(byte[] rawData)
        {
            if (rawData == null)
            {
                throw new ArgumentNullException("rawData");
            }
            // Only the two bytes it reads are required, so this works on any array of length two
            // or more.
            if (rawData.Length < 2)
            {
                throw new ArgumentOutOfRangeException("rawData");
            }
            ASCIIEncoding encoding = new ASCIIEncoding();
            // ASCIIEncoding replaces bytes above 0x7F with '?', so the result is always two
            // characters. For example, the bytes '0' and '7' give "07".
            string result = encoding.GetString(rawData, 0, 2);

            return result;
        }
        
        /// <summary>
        /// Gets the status code.
        /// </summary>
        /// <param name="rawData">Status from printer.</param>
        /// <returns>Status code (0-127).</returns>
        protected virtual int GetStatusCode(byte[] rawData)
        {
            if (rawData == null)
            {
                throw new ArgumentNullException("rawData");
            }
            // Index 2 must exist, so at least three bytes are needed.
            if (rawData.Length <= 2)
            {
                throw new ArgumentOutOfRangeException("rawData");
            }
            // There is no range check here. Bytes above 127 are returned unchanged, and the status
            // decoders reject them through their default branches.
            int result = rawData[2];

            return result;
        }

        /// <summary>
        /// Gets the remaining quantity.
        /// </summary>
        /// <param name="rawData">Status from printer.</param>
        /// <returns>Remaining quantity (0-999999).</returns>
        protected virtual int GetRemainingQuantity(byte[] rawData)
        {
            if (rawData == null)
            {
                throw new ArgumentNullException("rawData");
            }
            // All nine bytes are needed, because the field runs through index 8.
            if (rawData.Length < 9)
            {
                throw new ArgumentOutOfRangeException("rawData");
            }
            int result;

            try
            {
                ASCIIEncoding encoding = new ASCIIEncoding();
                // Takes six bytes starting at index 3, which means indices 3 through 8.
                string remaining = encoding.GetString(rawData, 3, 6);

                // The default int.Parse style allows leading or trailing white space and a leading
                // sign. For example "000120" gives 120, " 1200 " gives 1200, and "-00005" gives
                // -5, which the check below rejects.
                result = int.Parse(remaining);
            }
            catch (FormatException ex)
            {
                // Parse failures are rethrown as ArgumentException with the original as inner
                // exception. The getter's single catch then returns 0, and SetRawData lets it
                // propagate.
                throw new ArgumentException(ex.Message, ex);
            }
            catch (OverflowException ex)
            {
                throw new ArgumentException(ex.Message, ex);
            }

            // A signed field can parse to a negative value. It is rejected the same way as a
            // non-numeric field.
            if (result < 0)
            {
                throw new ArgumentException();
            }
            return result;
        }
        #endregion
    }
}
