// Stand-in for the web search engine that dal_regex asks, for runs and tests on machines that
// cannot reach it. WebClient reaches it as an HTTP proxy (http_proxy or WebRequest.DefaultWebProxy),
// so the host names in dal_regex stay as they are. PAGES_FILE holds one page a line: URL<TAB>text.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;

namespace stubs
{
    public class search_server
    {
        private TcpListener listener;
        private string pagesFile;

        public search_server(int port, string pagesFile)
        {
            this.pagesFile = pagesFile;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
        }

        public void Serve()
        {
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    try { Answer(client.GetStream()); }
                    catch (IOException) { }
                }
            }
        }

        private void Answer(NetworkStream stream)
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string[] request = (reader.ReadLine() ?? "").Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            Uri uri = new Uri(new Uri("http://localhost"), request.Length > 1 ? request[1] : "/");
            string head = "HTTP/1.0 404 Not Found\r\n";
            byte[] body = new byte[0];
            if (uri.AbsolutePath == "/search")
            {
                Encoding encoding = Encoding.GetEncoding("windows-1255");
                body = encoding.GetBytes(Results(HttpUtility.ParseQueryString(uri.Query, Encoding.UTF8)));
                head = "HTTP/1.0 200 OK\r\nContent-Type: text/html; charset=windows-1255\r\n";
            }
            head += "Content-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(body, 0, body.Length);
        }

        private string Results(NameValueCollection query)
        {
            string q = query["q"] ?? "";
            int start = int.Parse(query["start"] ?? "0");
            int num = int.Parse(query["num"] ?? "10");
            string[] words = q.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            StringBuilder html = new StringBuilder("<html><head><title>" + HttpUtility.HtmlEncode(q) + "</title></head><body>\n");
            int hit = 0;
            // Hits are the pages whose text contains each query word, ignoring case, in file
            // order, and start and num only slice that list; unlike a real search engine, nothing
            // is ranked.
            foreach (string line in words.Length == 0 ? new string[0] : File.ReadAllLines(pagesFile, Encoding.UTF8))
            {
                string[] page = line.Split('\t');
                if (page.Length < 2 || !Array.TrueForAll(words, w => page[1].IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0))
                    continue;
                if (hit >= start && hit < start + num)
                    html.Append("<h3 class=r><a href=\"" + page[0] + "\">" + HttpUtility.HtmlEncode(page[1]) + "</a></h3>\n");
                hit++;
            }
            return html.Append("</body></html>\n").ToString();
        }

        static void Main(string[] args)
        {
            new search_server(int.Parse(args[0]), args[1]).Serve();
        }
    }
}
