/*
 * Declares two callback delegate shapes, one passing a string and one taking nothing, and a
 * mutable struct of public fields with no behavior of its own.
 */
using System.Web;
using System.Windows;
using System.Windows.Forms;

namespace HyperLyrics
{
    public delegate void DelegateAddString(string s);
    public delegate void DelegateThreadFinished();

    public struct SimpleFilterEntry
    {
        public string domainName;
        public string absolutePath;
        public string startString;
        public string stopString;
        public string startOffset;
        public bool ignorePage;
        public string deleteStrings;
        public int flag1;
        public int param2;
    }
}
