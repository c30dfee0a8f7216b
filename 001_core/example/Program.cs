/*
 * Runs one scan from the command line. The arguments are saved as a setup file under Scans and
 * read back, each keyword's result pages are scanned for the client and its competitors, and the
 * report under Logs is printed; exit code 1 means the setup did not read back.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using core;

namespace example
{
    /// <summary>
    /// Does what the tool's window did: saves the scan setup, reads it back, scans each keyword's
    /// result pages and prints the report.
    /// Arguments: DOMAIN KEYWORDS COMPETITORS PAGES.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            file_manager files = new file_manager();
            string here = Path.GetDirectoryName(Application.ExecutablePath);
            string datFile = here + "\\Scans\\" + files.RemoveHttp(args[0]) + ".dat";
            // Clearing the old setup first means the file read back holds only what CreateDatFile
            // writes here.
            files.DeleteFile(datFile);
            files.CreateDatFile(args[0], args[1], args[2], datFile);
            ArrayList scan = files.ReadDatFile(datFile);
            if (scan == null)
            {
                Console.WriteLine("The scan setup " + datFile + " could not be read.");
                return 1;
            }

            client_obj client = new client_obj();
            client.Domain = (string)scan[0];
            foreach (string domain in ((string)scan[2]).Split(','))
            {
                competiters comp = new competiters();
                comp.Domain = domain.Trim();
                client.Competiters.Add(comp);
            }
            dal_regex regex = new dal_regex();
            foreach (keyword_obj key in regex.SplitKeyword((string)scan[1]))
            {
                // One call per result page: with PAGES 2, runsteps 0 and 1 scan the first and
                // second pages.
                for (int runstep = 0; runstep < int.Parse(args[3]); runstep++)
                    regex.CatchValues(client, key.KeyWord, runstep);
            }

            string logFile = here + "\\Logs\\" + files.RemoveHttp(args[0]) + ".txt";
            // CreateLogFile appends, so the printed lines also hold earlier reports for the same
            // domain.
            files.CreateLogFile(client, logFile);
            foreach (string line in files.ReadLogFile(logFile))
                Console.WriteLine(line);
            return 0;
        }
    }
}
