/*
 * Creates a named print job, given a maximum value for its progress.
 */
namespace Telrivia.SmaPri.Driver.Spoolers
{
  internal interface ISpooler
  {
    IPrintJob CreatePrintJob(string jobName, int progressMax);
  }
}
