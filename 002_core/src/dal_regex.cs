/*
 * Fetches one page of web search results for a keyword, pulls the result links out with a regular
 * expression, and records a hit for the client and for each competitor whose domain appears in a
 * link. CatchValues drives the flow: it encodes the keyword, calls RuunerGoogleHtml to download
 * the page, hands the HTML to HtmlParse, then walks the links in order, adding to the lists on the
 * objects it was given. SplitKeyword separately turns a comma list into keyword_obj items.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections;
using System.Text.RegularExpressions;
using System.Net;
using System.Text;

namespace core
{
    public class dal_regex
    {

        /// <summary>
        /// Returns the same client instance it received, with hits added to its own list and to its
        /// competitors' lists.
        /// </summary>
        public client_obj CatchValues(client_obj myClient, string keyword, int runstep)
        {
            keyword_obj mykeywordobj = new keyword_obj();
            mykeywordobj.Page = runstep;
            mykeywordobj.Position = 0;
            mykeywordobj.KeyWord = keyword.Trim();
            string keywordescapeString = HttpUtility.UrlEncode(mykeywordobj.KeyWord);
            // The query asks for ten results per page, so runstep 2 gives start 20 and skips the
            // first twenty results; runstep itself is stored as Page.
            string start = (runstep * 10).ToString();
            string google_html = RuunerGoogleHtml(keywordescapeString, start);

            ArrayList myArr = HtmlParse(google_html);

            for (int i = 0; i < myArr.Count; i++)
            {

                // Position is the link's zero-based index in the parsed list, and one link can
                // count for the client and for several competitors at once.
                if (myArr[i].ToString().Contains(myClient.Domain))
                {
                    keyword_obj clientkeywordobj = new keyword_obj();
                    clientkeywordobj.Page = mykeywordobj.Page;
                    clientkeywordobj.KeyWord = mykeywordobj.KeyWord;
                    clientkeywordobj.Position = i;
                    myClient.KeyWord.Add(clientkeywordobj);

                }

                for (int u = 0; u < myClient.Competiters.Count; u++)
                {
                    competiters comp = (competiters)myClient.Competiters[u];
                    if (myArr[i].ToString().Contains(comp.Domain))
                    {
                        keyword_obj compkeywordobj = new keyword_obj();
                        compkeywordobj.Page = mykeywordobj.Page;
                        compkeywordobj.KeyWord = mykeywordobj.KeyWord;
                        compkeywordobj.Position = i;
                        comp.KeyWord.Add(compkeywordobj);

                    }
                }
            }


            return myClient;



        }


        private string RuunerGoogleHtml(string key, string start)
        {
            WebClient webClient = new WebClient();
            webClient.Encoding = System.Text.Encoding.GetEncoding("windows-1255");

            string pageurl = "http://www.google.co.il/search?q=" + key + "&hl=iw&as_qdr=all&num=10&start=" + start + "&sa=N";
            string pagehtml = webClient.Encoding.GetString(webClient.DownloadData(pageurl));
            webClient.Dispose();
            return pagehtml;

        }

        private ArrayList HtmlParse(string html)
        {


            Match myMatch;
            ArrayList myArr = new ArrayList();

            // Captures the href right after an h3 with class r, quoted or bare; both alternatives
            // write to group 1.
            string regexPattern = @"<h3 class=r><a href\s*=\s*(?:""(?<1>[^""]*)""|(?<1>\S+))";//Reqex - Patern Match
            myMatch = Regex.Match(html, regexPattern,
                                              RegexOptions.IgnoreCase);
            while (myMatch.Success)
            {
                string hrefvalue = myMatch.Groups[1].Value;
                myArr.Add(hrefvalue);

                myMatch = myMatch.NextMatch();
            }
            return myArr;
        }

        /// <summary>
        /// Pieces are not trimmed, and Page and Position stay at their default 0.
        /// </summary>
        public ArrayList SplitKeyword(string Keyword)
        {
            ArrayList myArr = new ArrayList();
            string[] sArray = Keyword.Split(',');

            for (int i = 0; i < sArray.Length; i++)
            {
                keyword_obj thiskeyword = new keyword_obj();
                thiskeyword.KeyWord = sArray[i];
                myArr.Add(thiskeyword);
            }
            return myArr;
        }




    }
}
