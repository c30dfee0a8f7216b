/*
 * Holds a tracked site's domain with two untyped lists that other code fills: the site's keyword
 * hits and its competitor records.
 */
using System.Collections;

namespace core
{
    public class client_obj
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
        /// <summary>
        /// Elements are cast to competiters when read, so any other type stored here causes an
        /// InvalidCastException.
        /// </summary>
        private ArrayList competiters = new ArrayList();
        public ArrayList Competiters
        {
            get { return competiters; }
            set { competiters = value; }
        }      
      
    }
}
