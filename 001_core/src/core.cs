/*
 * Tracks where a client domain and its competitor domains appear in web search results for a set
 * of keywords, and stores inputs and reports as text files. dal_regex fetches one results page per
 * call, pulls the result links out of the HTML, and appends a keyword_obj to the client, or to
 * each competiters entry, whose domain occurs in a link. client_obj and competiters keep those
 * results in untyped ArrayLists, so readers must cast each entry to keyword_obj. file_manager
 * writes the three-line input file that ReadDatFile reads back, and renders the collected results
 * as a text log.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;


namespace core
{
	class net_manager
	{
		public net_manager()
		{
		}
	}

	
	public class file_manager
	{
		/// <summary>
		/// Creating any file_manager makes sure the Scans and Logs folders exist next to the
		/// executable, creating whichever is missing.
		/// </summary>
		public file_manager()
		{
			CheckScanDirectory();
			CheckLogsDirectory();
		}
		private const string folder_Scan="Scans";
		private const string folder_Logs="Logs";

		/// <summary>
		/// Each header ends with the 'Σ' separator that ReadDatFile splits on, so the text after it
		/// is the stored value.
		/// </summary>
		private string DomainHeader="[Domain]Σ";
		private string KeywordHeader="[Keywords]Σ";
		private string CompetitersHeader="[Competiters]Σ";


		/// <summary>
		/// The file is opened for append, not overwritten, so calling this twice on one file leaves
		/// six lines, and ReadDatFile then returns six values.
		/// </summary>
		public void CreateDatFile(string domain,string Keywords,string Competiters,string FileName)
		{
			FileStream file  = new FileStream(FileName, FileMode.Append,FileAccess.Write);
			StreamWriter sw = new StreamWriter(file);
			sw.WriteLine(DomainHeader+domain);
			sw.WriteLine(KeywordHeader+Keywords);
			sw.WriteLine(CompetitersHeader+Competiters);
			sw.Close();
			file.Dispose();
		}

		/// <summary>
		/// Returns the text after the first 'Σ' on each line, in file order, so a file written by
		/// CreateDatFile yields domain, keywords, competitors. A line without 'Σ' makes splitted[1]
		/// throw, and the method then returns null; a value that holds a further 'Σ' is cut off at
		/// it.
		/// </summary>
		public ArrayList ReadDatFile(string fileName)
		{
			FileStream file  = new FileStream(fileName, FileMode.Open,FileAccess.Read);
			StreamReader sr = new StreamReader(file);
			string lineRead;
			try
			{
				ArrayList result=new ArrayList();
				while((lineRead=sr.ReadLine())!=null) 
				{
					string[] splitted=lineRead.Split('Σ');
					result.Add(splitted[1]);
				}
				sr.Close();
				file.Dispose();
				return result;
			}
			catch(Exception)
			{
				return null;
			}
			finally
			{
				sr.Close();
				file.Dispose();
			}
		}

		/// <summary>
		/// Returns every line unchanged; any read error reaches the caller after the finally block
		/// closes the streams.
		/// </summary>
		public ArrayList ReadLogFile(string fileName)
		{
			FileStream file  = new FileStream(fileName, FileMode.Open,FileAccess.Read);
			StreamReader sr = new StreamReader(file);
			string lineRead;
			try
			{
				ArrayList result=new ArrayList();
				while((lineRead=sr.ReadLine())!=null) 
				{
					result.Add(lineRead);
				}
				
				return result;
			}
			catch(Exception)
			{
				throw;
			}
			finally
			{
				sr.Close();
				file.Dispose();
			}
		}

		/// <summary>
		/// Appends the report to the file, so earlier reports stay. Every entry in the KeyWord
		/// lists must be a keyword_obj, or the cast throws. The date is written as day-month-year
		/// without zero padding.
		/// </summary>
		public void CreateLogFile(client_obj incomingClient,string file_name)
		{
			FileStream file  = new FileStream(file_name, FileMode.Append,FileAccess.Write);
			StreamWriter sw = new StreamWriter(file);

			sw.WriteLine("Keys Match Result:");
			sw.WriteLine("Domain - "+incomingClient.Domain+" Date Result: "+DateTime.Now.Day+"-"+DateTime.Now.Month+"-"+DateTime.Now.Year);
			sw.WriteLine("------------------------------------------------------------------------------------");
			sw.WriteLine(" ");
			sw.WriteLine(" ");
			sw.WriteLine("Keywords Result:");
			sw.WriteLine("------------------------------------------------------------------------------------");
			for(int j=0;j<incomingClient.KeyWord.Count;j++)
			{
				keyword_obj key=(keyword_obj)incomingClient.KeyWord[j];
				sw.WriteLine("Key: "+key.KeyWord+" || Page: "+key.Page+" || Position: "+key.Position);
			}
			sw.WriteLine("------------------------------------------------------------------------------------");
			sw.WriteLine(" ");
			sw.WriteLine("Competiters Result:");
			sw.WriteLine(" ");
			for(int i=0;i<incomingClient.Competiters.Count;i++)
			{
				competiters comp=(competiters) incomingClient.Competiters[i];
				sw.WriteLine(comp.Domain);
				sw.WriteLine("-------------------------------------------");
				for(int k=0;k<comp.KeyWord.Count;k++)
				{
					keyword_obj key=(keyword_obj)comp.KeyWord[k];
					sw.WriteLine("Key: "+key.KeyWord+" || Page: "+key.Page+" || Position: "+key.Position);
				}
			}
			sw.Close();
			file.Dispose();
		}

		/// <summary>
		/// The scheme is stripped only when a scheme prefix is present: it is replaced with a
		/// space, and the space is then trimmed. In both branches everything from the first '/' on
		/// is dropped, which leaves the host part. Replace acts anywhere in the string, not only at
		/// its start.
		/// </summary>
		public string RemoveHttp(string Domain)
		{
			if(Domain.Contains("http://")||Domain.Contains("https://"))
			{
				Domain=Domain.Replace("http://"," ").Replace("https://"," ");
				Domain=Domain.Trim();
				return Domain.Split('/')[0];
			}
			else return Domain.Split('/')[0];
		}

		private void CheckScanDirectory()
		{
			// Application.ExecutablePath ties the folder to the executable's location rather than
			// to the current working directory.
			string dir=System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath)+"\\"+folder_Scan;
			if(!System.IO.Directory.Exists(dir))System.IO.Directory.CreateDirectory(dir);
		}

		private void CheckLogsDirectory()
		{
			string dir=System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath)+"\\"+folder_Logs;
			if(!System.IO.Directory.Exists(dir))System.IO.Directory.CreateDirectory(dir);
		}

		/// <summary>
		/// Every exception from the delete is swallowed, so the caller gets no signal when the file
		/// remains.
		/// </summary>
		public void DeleteFile(string file)
		{
			try
			{
				System.IO.File.Delete(file);
			}
			catch{}
		}

	}
	/// <summary>
	/// Results for the client's own domain go into KeyWord, and each competitor's results go into
	/// the KeyWord list of its own competiters entry.
	/// </summary>
	public class client_obj
	{
		private string domain;
		public string Domain
		{
			get
			{
				return domain;
			}
			set
			{
				domain=value;
			}
		}
		
		private ArrayList keyword=new ArrayList();
		public ArrayList KeyWord
		{
			get
			{
				return keyword;
			}
			set
			{
				keyword=value;
			}
		}

		private ArrayList competiters=new ArrayList();
		public ArrayList Competiters
		{
			get
			{
				return this.competiters;
			}
			set
			{
				this.competiters=value;
			}
		}
	}
	public class keyword_obj
	{
		private string keyword;
		/// <summary>
		/// Position is the zero-based index of the match among the links parsed from its page;
		/// CatchValues sets Page one-based.
		/// </summary>
		private int position;
		private int page;
		public string KeyWord
		{
			get
			{
				return keyword;
			}
			set
			{
				keyword=value;
			}
		}
		public int Position
		{
			get
			{
				return position;
			}
			set
			{
				position=value;
			}
		}
		public int Page
		{
			get
			{
				return page;
			}
			set
			{
				page=value;
			}
		}
	}
	public class competiters
	{
		private ArrayList keyword=new ArrayList();
		private string domain;
		public string Domain
		{
			get
			{
				return domain;
			}
			set
			{
				domain=value;
			}
		}
		public ArrayList KeyWord
		{
			get
			{
				return keyword;
			}
			set
			{
				keyword=value;
			}
		}
	}
	
	public class dal_regex
	{
		/// <summary>
		/// Searches one results page for the keyword, and runstep selects the page: runstep 0
		/// requests start=0 and records Page 1, while runstep 2 requests start=20 and records Page
		/// 3. The client is changed in place and also returned.
		/// </summary>
		public client_obj CatchValues(client_obj myClient,string keyword,int runstep)
		{
			keyword_obj myKeyword=new keyword_obj();
			myKeyword.Page=runstep;
			myKeyword.Position=0;
			myKeyword.KeyWord=keyword.Trim();
			string keyword_encoded=System.Web.HttpUtility.UrlEncode(myKeyword.KeyWord);
			string start=(runstep*10).ToString();
			string myhtml=RuunerGoogleHtml(keyword_encoded,start);
			ArrayList myUrls=HtmlParse(myhtml);

			for(int i=0;i<myUrls.Count;i++)
			{
				// One keyword_obj is built per link, and the same instance is added to every list
				// whose domain appears in that link.
				keyword_obj pageKeyword=new keyword_obj();
				pageKeyword.Page=runstep+1;
				// Matching is a case-sensitive substring test on the whole link.
				if(myUrls[i].ToString().Contains(myClient.Domain))
				{
					pageKeyword.Position=i;
					pageKeyword.KeyWord=keyword.Trim();
					myClient.KeyWord.Add(pageKeyword);
				}

				for(int j=0;j<myClient.Competiters.Count;j++)
				{
					competiters comp=(competiters) myClient.Competiters[j];
					if(myUrls[i].ToString().Contains(comp.Domain))
					{
						pageKeyword.Position=i;
						pageKeyword.KeyWord=keyword.Trim();
						comp.KeyWord.Add(pageKeyword);
					}

				}

			}
			return myClient;
		}


		/// <summary>
		/// Asks for ten results starting at offset start, and key must already be URL-encoded. The
		/// raw bytes are decoded with the windows-1255 code page, whatever charset the response
		/// declares.
		/// </summary>
		private string RuunerGoogleHtml(string key,string start)
		{
			WebClient client=new WebClient();
			client.Encoding=System.Text.Encoding.GetEncoding("windows-1255");
			string Uri="http://www.google.com/search?q="+key+"&hl=iw&as_qdr=all&num=10&start="+start+"&sa=N";
			string html=client.Encoding.GetString( client.DownloadData(Uri)); 
			client.Dispose();
			return html;
		}

		private ArrayList HtmlParse(string html)
		{
			Match m;
			ArrayList result=new ArrayList();
			// Both alternatives write to capture group 1, so Groups[1] holds the href whether it
			// was quoted or a bare run of non-space characters. Only anchors that directly follow
			// an <h3 class=r> tag written exactly this way are found.
			string xpr="<h3 class=r><a href\\s*=\\s*(?:\"(?<1>[^\"]*)\"|(?<1>\\S+))";
			

			m = Regex.Match(html, xpr, RegexOptions.IgnoreCase);    //match google href
			// Links are collected in page order, which makes the list index usable as a position.
			while (m.Success) 
			{
				result.Add(m.Groups[1].Value);
				m = m.NextMatch();
			}

			return result;
		}

		/// <summary>
		/// Pieces are not trimmed, so 'a, b' keeps a leading space on the second keyword. Empty
		/// pieces, such as the one in 'a,,b', still become keyword_obj entries.
		/// </summary>
		public ArrayList SplitKeyword(string Keyword)
		{
			ArrayList result=new ArrayList();
			string[] keys=Keyword.Split(',');
			for(int i=0;i<keys.Length;i++)
			{
				keyword_obj key=new keyword_obj();
				key.KeyWord=keys[i];
				result.Add(key);
			}
			return result;
		}
	}
}
