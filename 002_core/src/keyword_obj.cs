/*
 * Holds one search term, its zero-based Position in a page's parsed link list, and the Page index
 * that was scanned.
 */
namespace core
{
    public class keyword_obj
    {
        public keyword_obj()
		{
		}
	
		private string keyword;
		public string KeyWord
		{
			get {return keyword;	}
			set {keyword = value;		}
		}
		
        private int position;
		public int Position
		{
			get {return position;	}
			set {position = value;		}
		}
		
		private int page;
		public int Page
		{
			get {return page;	}
			set {page = value;	}
		}
		

    }
}
