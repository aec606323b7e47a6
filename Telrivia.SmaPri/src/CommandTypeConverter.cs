/*
 * Turns the command type text stored in format file data into a CommandType, accepting either a
 * case-insensitive name ("header", "print", "footer") or its digit "0" to "2"; Command.Type calls
 * it on FormatCommandFileData.Type.
 */
using System;

namespace Telrivia.SmaPri
{
    // Convert type of command
    static class CommandTypeConverter
    {

        #region METHODS




        #region Definition of methods of CommandType to Information

        // Convert from value to type of command. 
        static internal CommandType ValueOfFileData(string s)
        {
            CommandType ret;
            if (string.Compare(s, "header", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(s, "0", StringComparison.OrdinalIgnoreCase) == 0)
            {
                ret = CommandType.Header;
            }
            else if (string.Compare(s, "print", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(s, "1", StringComparison.OrdinalIgnoreCase) == 0)
            {
                ret = CommandType.Print;
            }
            else if (string.Compare(s, "footer", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(s, "2", StringComparison.OrdinalIgnoreCase) == 0)
            {
                ret = CommandType.Footer;
            }
            else
            {
                // Any other text, including an empty string or null, becomes Print, so parsing
                // never throws; for example "trailer" or "3" yields Print.
                ret = CommandType.Print;
            }
            return ret;
        }



        #endregion
        #endregion

    }
}
