/*
 * A print job that accepts lists of command byte arrays to add.
 */
using System.Collections.Generic;

namespace Telrivia.SmaPri.Driver.Spoolers
{
  internal interface IPrintJob
  {
    void AddCommand(IList<byte[]> commands);
  }
}
