/*
 * Holds one competitor's domain and the keyword_obj hits appended whenever a scanned result link
 * contains that domain.
 */
using System.Collections;

namespace core
{
    public class competiters
    {

        private string domain;
        public string Domain
        {
            get { return domain; }
            set { domain = value; }
        }
        private ArrayList keyword = new ArrayList();
        public ArrayList KeyWord
        {
            get { return keyword; }
            set { keyword = value; }
        }
    }
}
