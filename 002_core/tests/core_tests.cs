/*
 * Tests scanning and the dated report against a local search server on port 18302, started once by
 * the static constructor with a fixed page list. Here Page is the runstep itself and each client
 * hit on a page is kept, as hits 3 and 7 show. The report file is named by the bare domain and
 * today's date, and a second write appends to it.
 */
using System;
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
        static core_tests()
        {
            // "red shoes": the client at hits 3, 7 and 13, the competitor at hit 5.
            StringBuilder pages = new StringBuilder();
            // Hits 3 and 7 fall on page 0 and hit 13 on page 1; no other line comes first, so hit
            // numbers equal i.
            for (int i = 0; i < 15; i++)
                pages.Append(i == 3 || i == 7 || i == 13 ? "http://www.shoeshop.co.il/" + i : i == 5 ? "http://www.bigshoes.com/5" : "http://www.other" + i + ".com/")
                     .Append("\tred shoes " + i + "\n");
            string pagesFile = Path.Combine(Path.GetTempPath(), "core_002_pages.txt");
            File.WriteAllText(pagesFile, pages.ToString());
            // A port apart from the other test set's 18301, since both servers may listen at once.
            search_server server = new search_server(18302, pagesFile);
            new Thread(server.Serve) { IsBackground = true }.Start();
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", 18302);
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
        public void Scan_pages_by_runstep_and_competitors_get_own_hits()
        {
            client_obj client = Client("www.shoeshop.co.il");
            competiters comp = (competiters)client.Competiters[0];
            dal_regex regex = new dal_regex();

            // The leading space is trimmed from the stored keyword; runstep 0 is page 0, and its
            // client hits 3 and 7 are added in hit order.
            regex.CatchValues(client, " red shoes", 0);
            Assert.Equal(2, client.KeyWord.Count);
            keyword_obj first = (keyword_obj)client.KeyWord[0];
            Assert.Equal("red shoes", first.KeyWord);
            Assert.Equal(0, first.Page);
            Assert.Equal(3, first.Position);
            Assert.Equal(7, ((keyword_obj)client.KeyWord[1]).Position);
            keyword_obj compKey = (keyword_obj)comp.KeyWord[0];
            // The competitor gets its own keyword_obj rather than sharing the client's, holding
            // its hit 5 as position 5 of page 0.
            Assert.NotSame(first, compKey);
            Assert.Equal(new object[] { "red shoes", 0, 5 }, new object[] { compKey.KeyWord, compKey.Page, compKey.Position });

            // Runstep 1 covers hits 10 to 19, so hit 13 becomes page 1 position 3 and is appended;
            // the competitor has no hit there and keeps one key.
            regex.CatchValues(client, "red shoes", 1);
            keyword_obj second = (keyword_obj)client.KeyWord[2];
            Assert.Equal(new object[] { 3, 1, 3 }, new object[] { client.KeyWord.Count, second.Page, second.Position });
            Assert.Single(comp.KeyWord);
        }

        [Fact]
        public void Report_goes_to_a_dated_file_in_Scans_and_appends()
        {
            client_obj client = Client("http://www.reportshop.co.il");
            client.KeyWord.Add(Key("red shoes", 1, 3));
            ((competiters)client.Competiters[0]).KeyWord.Add(Key("red shoes", 0, 5));
            DateTime now = DateTime.Now;
            // Day, month and year are joined without zero padding, after the domain without its
            // scheme.
            string path = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Scans",
                "www.reportshop.co.il_" + now.Day + "_" + now.Month + "_" + now.Year + ".txt");
            // File.Delete does nothing for a missing file; clearing it keeps an earlier run today
            // out of the counted lines.
            File.Delete(path);

            new file_manager().CreateLogFile(client);
            string[] report = File.ReadAllLines(path);
            // A different scheme and a path still map to the same file name, so the second write
            // appends to the same file.
            client.Domain = "https://www.reportshop.co.il/shoes";
            new file_manager().CreateLogFile(client);
            string[] twice = File.ReadAllLines(path);
            File.Delete(path);

            Assert.Equal("Domain - http://www.reportshop.co.il Date Result: " + now.Day + "-" + now.Month + "-" + now.Year, report[1]);
            int clientLine = Array.IndexOf(report, "Key: red shoes || Page: 1 || Position: 3");
            int compLine = Array.IndexOf(report, "www.bigshoes.com");
            Assert.True(clientLine > 0 && compLine > clientLine);
            Assert.Equal("Key: red shoes || Page: 0 || Position: 5", report[compLine + 2]);
            Assert.Equal(2 * report.Length, twice.Length);
            // The second copy starts right after the first, and its domain line shows the changed
            // domain.
            Assert.StartsWith("Domain - https://www.reportshop.co.il/shoes ", twice[report.Length + 1]);
        }
    }
}
