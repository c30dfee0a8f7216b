/*
 * Writes a client's scan results to a plain-text report beside the executable. CreateLogFile
 * builds a file name from the client's domain and the current day, makes sure the Scans and Logs
 * folders exist, then appends a header, the client's keyword hits and each competitor's hits to
 * that file in the Scans folder.
 */
using System;
using System.IO;
using System.Windows.Forms;




namespace core
{
    public class file_manager
    {

        private string DomainHeader = "[Domain]=";
        private string KeywordHeader = "[Keywords]=";
        private string CompetitersHeader = "[Competiters]=";

        private string folder_Scan = "Scans";
        private string folder_Logs = "Logs";

        public void CreateLogFile(client_obj incomingClient)
        {

            string DomainNodash = RemoveHttp(incomingClient.Domain);
            // Date parts are not zero-padded, so day 5 of month 3 gives a name ending _5_3_ plus
            // the year; the same domain on the same day maps to one file.
            string filename = DomainNodash + "_" + System.DateTime.Now.Day.ToString() + "_" + System.DateTime.Now.Month.ToString() + "_" + System.DateTime.Now.Year.ToString() + ".txt";

            CheckScanDirectory();
            CheckLogsDirectory();

            string fullpath = Path.GetDirectoryName(Application.ExecutablePath) + "\\" + folder_Scan + "\\" + filename;
            // Append mode creates the file if needed, and each later run on the same day adds its
            // report after the earlier ones.
            FileStream myFS = new FileStream(fullpath, FileMode.Append, FileAccess.Write);
            StreamWriter myStreamWriter = new StreamWriter(myFS);

            try
            {
                myStreamWriter.WriteLine("Keys Match Result:");
                myStreamWriter.WriteLine("Domain - " + incomingClient.Domain + " Date Result: " + System.DateTime.Now.Day.ToString() + "-" + System.DateTime.Now.Month.ToString() + "-" + System.DateTime.Now.Year.ToString());
                myStreamWriter.WriteLine("------------------------------------------------------------------------------------");
                myStreamWriter.WriteLine(" ");
                myStreamWriter.WriteLine(" ");
                myStreamWriter.WriteLine("Keywords Result:");
                myStreamWriter.WriteLine("------------------------------------------------------------------------------------");
                // Each element must be a keyword_obj or the cast throws; Page and Position are
                // written as stored, with Position zero-based.
                for (int i = 0; i < incomingClient.KeyWord.Count; i++)
                {
                    keyword_obj key = (keyword_obj)incomingClient.KeyWord[i];
                    myStreamWriter.WriteLine("Key: " + key.KeyWord + " || Page: " + key.Page.ToString() + " || Position: " + key.Position.ToString());
                    myStreamWriter.WriteLine(" ");
                }
                myStreamWriter.WriteLine("------------------------------------------------------------------------------------");
                myStreamWriter.WriteLine(" ");
                myStreamWriter.WriteLine(" ");
                myStreamWriter.WriteLine("Competiters Result:");
                myStreamWriter.WriteLine(" ");
                myStreamWriter.WriteLine(" ");
                for (int i = 0; i < incomingClient.Competiters.Count; i++)
                {
                    competiters comp = (competiters)incomingClient.Competiters[i];
                    myStreamWriter.WriteLine(comp.Domain);
                    myStreamWriter.WriteLine("-------------------------------------------");
                    for (int u = 0; u < comp.KeyWord.Count; u++)
                    {
                        keyword_obj key = (keyword_obj)comp.KeyWord[u];
                        myStreamWriter.WriteLine("Key: " + key.KeyWord + " || Page: " + key.Page.ToString() + " || Position: " + key.Position.ToString());
                    }


                }
            }
            finally
            {
                // Closing the writer flushes its buffered text before the stream is disposed, even
                // when a write or a cast throws.
                myStreamWriter.Close();
                myFS.Dispose();
            }


        }
        private string RemoveHttp(string Domain)
        {
            if (Domain.Contains("http://") || Domain.Contains("https://"))
            {
                Domain = Domain.Replace("http://", " ").Replace("https://", " ");
                Domain = Domain.Trim();
                return Domain.Split('/')[0];
            }
            // Without a scheme nothing is trimmed, so leading spaces in the domain stay in the
            // file name.
            return Domain.Split('/')[0];
        }
        private void CheckScanDirectory()
        {
            // Both folders resolve against the executable's directory, not the current working
            // directory.
            string scanPath = Path.GetDirectoryName(Application.ExecutablePath) + "\\" + folder_Scan;

            if (!Directory.Exists(scanPath))
                Directory.CreateDirectory(scanPath);
        }
        private void CheckLogsDirectory()
        {
            string logsPath = Path.GetDirectoryName(Application.ExecutablePath) + "\\" + folder_Logs;
            if (!Directory.Exists(logsPath))
                Directory.CreateDirectory(logsPath);

        }

    }
}
