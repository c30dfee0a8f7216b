/*
 * Tests scanning, the report, the setup file and file_manager's folders and domain trimming
 * against a local search server that serves a fixed list of pages. The static constructor starts
 * that server once for the class, and every scan here goes through it. The report and setup tests
 * delete their files before and after, so earlier runs do not change the counted lines.
 */
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using core;
using stubs;
using Xunit;

namespace tests
{
    public class core_tests
    {
        /// <summary>
        /// The folder of the running test executable, where a new file_manager makes Scans and
        /// Logs.
        /// </summary>
        private static readonly string here = Path.GetDirectoryName(Application.ExecutablePath);

        static core_tests()
        {
            // "red shoes": the client at hits 3 and 13, the competitor at hit 5; "blue hats": the client at hit 0.
            StringBuilder pages = new StringBuilder("http://www.shoeshop.co.il/hats\tblue hats\n");
            for (int i = 0; i < 15; i++)
                pages.Append(i == 3 || i == 13 ? "http://www.shoeshop.co.il/" + i : i == 5 ? "http://www.bigshoes.com/5" : "http://www.other" + i + ".com/")
                     .Append("\tred shoes " + i + "\n");
            string pagesFile = Path.Combine(Path.GetTempPath(), "core_001_pages.txt");
            File.WriteAllText(pagesFile, pages.ToString());
            // Port 18301 differs from the other test set's 18302, since both servers may listen at
            // once.
            search_server server = new search_server(18301, pagesFile);
            // Serve loops forever; a background thread lets the test process exit without stopping
            // it.
            new Thread(server.Serve) { IsBackground = true }.Start();
            // Requests that use the default proxy go to the local server with their host names
            // unchanged.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", 18301);
        }

        /// <summary>
        /// Renders each keyword_obj as "keyword page position", e.g. "red shoes 1 3", so a whole
        /// list compares in one Assert.Equal.
        /// </summary>
        private static string[] Lines(ArrayList keys)
        {
            string[] lines = new string[keys.Count];
            for (int i = 0; i < keys.Count; i++)
            {
                keyword_obj key = (keyword_obj)keys[i];
                lines[i] = key.KeyWord + " " + key.Page + " " + key.Position;
            }
            return lines;
        }

        private static client_obj Client(string domain)
        {
            client_obj client = new client_obj();
            client.Domain = domain;
            competiters comp = new competiters();
            comp.Domain = "www.bigshoes.com";
            client.Competiters.Add(comp);
            return client;
        }

        private static keyword_obj Key(string keyword, int page, int position)
        {
            keyword_obj key = new keyword_obj();
            key.KeyWord = keyword;
            key.Page = page;
            key.Position = position;
            return key;
        }

        [Fact]
        public void Scan_records_page_and_position_of_each_domain()
        {
            client_obj client = Client("www.shoeshop.co.il");
            competiters comp = (competiters)client.Competiters[0];
            dal_regex regex = new dal_regex();
            // Each of the three keywords is scanned on runsteps 0 and 1, the first two result
            // pages.
            foreach (keyword_obj key in regex.SplitKeyword("red shoes, blue hats, green socks"))
            {
                regex.CatchValues(client, key.KeyWord, 0);
                regex.CatchValues(client, key.KeyWord, 1);
            }

            // Runstep 0 finds hit 3 as page 1 position 3; runstep 1 finds hit 13 as page 2
            // position 3, so positions count from 0 within a page of ten. "blue hats" gives page 1
            // position 0, and "green socks" matches no page and adds nothing.
            Assert.Equal(new[] { "red shoes 1 3", "red shoes 2 3", "blue hats 1 0" }, Lines(client.KeyWord));
            // Hit 5 lies on page 1 only, so the competitor gets one key and the client's list
            // never holds it.
            Assert.Equal(new[] { "red shoes 1 5" }, Lines(comp.KeyWord));
        }

        [Fact]
        public void Report_lists_client_and_competitor_keys_and_appends()
        {
            client_obj client = Client("www.shoeshop.co.il");
            client.KeyWord.Add(Key("red shoes", 2, 3));
            ((competiters)client.Competiters[0]).KeyWord.Add(Key("red shoes", 1, 5));
            file_manager files = new file_manager();
            string path = Path.Combine(here, "report_test.txt");
            files.DeleteFile(path);

            files.CreateLogFile(client, path);
            ArrayList report = files.ReadLogFile(path);
            // A second write to the same path lands after the first, which the doubled count below
            // shows.
            files.CreateLogFile(client, path);
            ArrayList twice = files.ReadLogFile(path);
            files.DeleteFile(path);

            Assert.Contains("Domain - www.shoeshop.co.il Date Result: ", (string)report[1]);
            int clientLine = report.IndexOf("Key: red shoes || Page: 2 || Position: 3");
            // The competitor's section opens with a line holding only its domain, and its key sits
            // two lines below.
            int compLine = report.IndexOf("www.bigshoes.com");
            Assert.True(clientLine > 0 && compLine > clientLine);
            Assert.Equal("Key: red shoes || Page: 1 || Position: 5", report[compLine + 2]);
            Assert.Equal(2 * report.Count, twice.Count);
            // The report begins with "Keys Match Result:", so the second copy starts at index
            // report.Count.
            Assert.Equal("Keys Match Result:", twice[report.Count]);
        }

        [Fact]
        public void Scan_setup_is_read_back_in_order_and_a_bad_line_gives_null()
        {
            file_manager files = new file_manager();
            string path = Path.Combine(here, "setup_test.dat");
            files.DeleteFile(path);
            // ReadDatFile returns the domain, keywords and competitors as strings in the order
            // CreateDatFile took them.
            files.CreateDatFile("www.shoeshop.co.il", "red shoes, blue hats", "www.bigshoes.com,www.shoeworld.net", path);
            ArrayList setup = files.ReadDatFile(path);
            // One more line that ReadDatFile cannot parse makes it return null for the whole file,
            // not the three good values.
            File.AppendAllText(path, "no separator here\n");
            ArrayList broken = files.ReadDatFile(path);
            files.DeleteFile(path);

            Assert.Equal(new object[] { "www.shoeshop.co.il", "red shoes, blue hats", "www.bigshoes.com,www.shoeworld.net" }, setup.ToArray());
            Assert.Null(broken);
        }

        [Fact]
        public void Files_folders_RemoveHttp_and_DeleteFile()
        {
            // Only Logs is removed: the second part's tests write into Scans in this folder at the same time.
            Directory.CreateDirectory(Path.Combine(here, "Logs"));
            // Logs is made first because Directory.Delete throws on a missing folder; the new
            // file_manager must then make it again.
            Directory.Delete(Path.Combine(here, "Logs"), true);
            file_manager files = new file_manager();
            Assert.True(Directory.Exists(Path.Combine(here, "Scans")));
            Assert.True(Directory.Exists(Path.Combine(here, "Logs")));

            // The scheme and everything from the first slash after the host are dropped, and a
            // bare host passes through.
            Assert.Equal("www.shoeshop.co.il", files.RemoveHttp("http://www.shoeshop.co.il"));
            Assert.Equal("www.shoeshop.co.il", files.RemoveHttp("www.shoeshop.co.il"));
            Assert.Equal("www.shoeshop.co.il", files.RemoveHttp("https://www.shoeshop.co.il/red"));

            string path = Path.Combine(here, "delete_test.txt");
            File.WriteAllText(path, "x");
            files.DeleteFile(path);
            Assert.False(File.Exists(path));
            // Deleting the now missing file again must not throw, or the test fails.
            files.DeleteFile(path);
        }
    }
}
