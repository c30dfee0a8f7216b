using System;
using System.IO;
using System.Windows.Forms;
using core;

namespace example
{
    /// <summary>
    /// Does what the tool's window did: scans each keyword's result pages and writes the report
    /// into Scans beside this program.
    /// Arguments: DOMAIN KEYWORDS COMPETITORS PAGES.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            client_obj client = new client_obj();
            client.Domain = args[0];
            foreach (string domain in args[2].Split(','))
            {
                competiters comp = new competiters();
                comp.Domain = domain.Trim();
                client.Competiters.Add(comp);
            }
            dal_regex regex = new dal_regex();
            foreach (keyword_obj key in regex.SplitKeyword(args[1]))
            {
                for (int runstep = 0; runstep < int.Parse(args[3]); runstep++)
                    regex.CatchValues(client, key.KeyWord, runstep);
            }

            new file_manager().CreateLogFile(client);
            Console.WriteLine("Report written to " + Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Scans"));
        }
    }
}
