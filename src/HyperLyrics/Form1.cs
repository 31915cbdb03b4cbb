/*
 * Main window that follows the title a detected media player is playing and shows lyrics for it,
 * synced to play time when timestamps exist. A 25 ms timer polls the player, and a title change
 * runs TitleHasChanged. That method loads saved .lrc or .txt lyrics from the per-user data folder,
 * or else runs a web search and loads the first hit. Downloaded pages pass through LoadPage, are
 * cut down by a per-host start/stop filter kept sorted by host name, and are stripped of HTML;
 * timestamps come from a local .kas file or a karaoke lookup. Edits in the lyrics box are saved
 * one second after typing stops, and WriteToTextBox changes the box without triggering that save.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Net;
using System.Threading;
using System.Web;

namespace HyperLyrics
{
	public class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Result URLs gathered from search pages; nextUrlNum is the index of the next one
        /// GoToNextHit_Click loads, and resetSeachParameters resets both together.
        /// </summary>
        ArrayList urlList = new ArrayList();
        /// <summary>
        /// Per-host filter entries kept sorted by domainName so FindFilterByDNS can binary-search
        /// them; index 0 serves as the fallback filter when no host matches.
        /// </summary>
        ArrayList lyricsSimpleFilterList = new ArrayList();
        /// <summary>
        /// Cap on page size. It is compared against the reported ContentLength and against the
        /// count of decoded characters read, and it also sets the progress bar scale at one step
        /// per 1000 characters.
        /// </summary>
        const int maxWebpageLength = 100000;
        int nextUrlNum;
        /// <summary>
        /// Wall-clock start used as the play time when the player control cannot report its own
        /// position; reset on every title change.
        /// </summary>
        DateTime startSystemTime;

        PlayerControl myPlayControl;
        /// <summary>
        /// Last cleaned title seen by the timer; a tick whose title differs from it counts as a
        /// title change.
        /// </summary>
        string lastTitlePlayed = "";
        double currentTimestamp;
        /// <summary>
        /// Starts at -1 so the first tick can never look like a change from status 0 to status 1.
        /// </summary>
        int lastPlayerStatus = -1;

        private string lyricsSearchPrefix = "lyrics";
        private Uri currentLyricsUri;
        /// <summary>
        /// Result offset sent as the start parameter; it grows by 10 after each results page, so
        /// the next search fetches the following page.
        /// </summary>
        private int searchEngineStartIndex;

        /// <summary>
        /// Decoded, whitespace-collapsed text of the last loaded lyrics page;
        /// LyricsTextUpdateFromWeb filters it and the filter editor receives it.
        /// </summary>
        private string currentLyricsSourceHtml = "";
        /// <summary>
        /// Set when lyrics come from a saved file, a host-specific filter or a user edit; together
        /// with a timestamp it selects the playback view in TitleHasChanged.
        /// </summary>
        private bool isCleanLyrics;

        /// <summary>
        /// Per-user application data folder, ending in a backslash; lyrics files below it are named
        /// after the cleaned title.
        /// </summary>
        private string pathDataStorage = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\HyperLyrics\\";
        private string lyricsCurrentTitel = "";
        private Lyrics3v2 myLyrics = new Lyrics3v2();
        /// <summary>
        /// Created on the first text change and restarted on every change, so it fires only after
        /// one second without edits.
        /// </summary>
        private System.Windows.Forms.Timer lyricsChangeTimer = null;
        /// <summary>
        /// Kept in a field so WriteToTextBox can detach and reattach the exact same delegate.
        /// </summary>
        private EventHandler textChangedEventHandler = null;

        private bool showDebugOutput = false;
        DebugText mDbg = new DebugText();
        private System.Threading.Thread m_WorkerThread = null;
        private System.Threading.ManualResetEvent m_EventStopThread = null;
        private System.Threading.ManualResetEvent m_EventThreadStopped = null;

        private object lockWebAccess = new object();
        /// <summary>
        /// Starts signalled. LoadPage resets it while a download runs and sets it again afterwards,
        /// so a nested call made while messages are pumped finds it unsignalled and returns at
        /// once.
        /// </summary>
        private ManualResetEvent m_EnteredLoadPage = new ManualResetEvent(true);


        public DelegateAddString m_DelegateAddString = null;
        public DelegateThreadFinished m_DelegateThreadFinished = null;




        private class PageLoaderThread
        {
            public void TestGo()
            {
                Console.WriteLine("Test");
            }
        }

        /// <summary>
        /// Orders filter entries by domainName with string.CompareTo. The same comparer must be
        /// used for Sort and for BinarySearch, or the search walks a different order than the list
        /// holds.
        /// </summary>
        public class mySimpleFilterEntryDNSComparer : IComparer
        {

            int IComparer.Compare(Object x, Object y)
            {

                SimpleFilterEntry p1 = (SimpleFilterEntry)x;
                string y1;

                // When sorting, both arguments are entries; when FindFilterByDNS searches, the
                // searched value is a plain host name string, so y is checked before any cast.
                if (y.GetType() == typeof(SimpleFilterEntry))
                    y1 = ((SimpleFilterEntry)y).domainName;
                else

                    y1 = (string)y;

                return (p1.domainName.CompareTo(y1));

            }
        }

        /// <summary>
        /// Filters are loaded and the player is looked up before the 25 ms title timer starts, so
        /// the first tick already has a filter list and a player to poll.
        /// </summary>
        public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            Directory.CreateDirectory(pathDataStorage + @"Lyrics Unicode\");
            LoadFiltersFromXML_Click(this,EventArgs.Empty);
            FindMediaPlayer();
            startSystemTime = DateTime.Now;

            lyricsCurrentTitel = "";
            timerFast.Interval = 25;
            timerFast.Tick += new EventHandler(TimerEventProcessor);
            timerFast.Start();

            InitializePlayback();
            // The TextChanged handler is attached last, so text set during setup does not start
            // the save timer.
            textChangedEventHandler = new System.EventHandler(lyricsTextBox_TextChanged);
            lyricsTextBox.TextChanged += textChangedEventHandler;
        }

        /// <summary>
        /// Keeps the current player control while it still reports running. Otherwise it tries the
        /// two known controls in a fixed order through their static checks and keeps the first
        /// running one, or null if none is running, which the timer reads as no title.
        /// </summary>
        private void FindMediaPlayer()
        {
            if (myPlayControl != null)
            {
                if (myPlayControl.IsPlayerRunning())
                    return;
            }
            if (WinampControl.IsPlayerRunningStatic())
            {
                myPlayControl = new WinampControl();
                return;
            }
            if (WMPRemoteControl.IsPlayerRunningStatic())
            {
                myPlayControl = new WMPRemoteControl();
                return;
            }
            myPlayControl = null;
        }


        private void AddString(string s)
        {
            // Prepends, so the newest text is at the top; assigning Text directly raises
            // TextChanged and so starts the save timer.
            lyricsTextBox.Text = s + lyricsTextBox.Text;
        }

        private void ThreadFinished()
        {
        }

        /// <summary>
        /// Runs a WebPageProcess worker on a background thread and blocks the caller until the
        /// worker ends or signals m_EventThreadStopped. It wakes every 100 ms to pump window
        /// messages so the worker's calls through the two delegates can reach the form. The events
        /// and delegates are created fresh on each call, and the returned text is a fixed string.
        /// </summary>
        private string LoadPage3(string url)
        {
            m_DelegateAddString = new DelegateAddString(AddString);
            m_DelegateThreadFinished = new DelegateThreadFinished(ThreadFinished);

            m_EventStopThread = new ManualResetEvent(false);
            m_EventThreadStopped = new ManualResetEvent(false);
            m_EventStopThread.Reset();
            m_EventThreadStopped.Reset();

            // The worker receives both events and the form, which is how it signals completion and
            // reaches the delegates.
            WebPageProcess webProc = new WebPageProcess(m_EventStopThread, m_EventThreadStopped, this);

            m_WorkerThread = new Thread(new ThreadStart(webProc.DoWork));
            m_WorkerThread.Name = "WebPageProcess Thread";
            m_WorkerThread.IsBackground = true;
            m_WorkerThread.Start();

            // The loop exits on whichever comes first, the stop event or the thread ending;
            // DoEvents runs only after a wait times out.
            if (m_WorkerThread != null && m_WorkerThread.IsAlive == true)
            {
                while (m_WorkerThread.IsAlive == true)
                {
                    // Threads to wait for
                    ManualResetEvent[] threadResetEvents = new ManualResetEvent[] { this.m_EventThreadStopped };

                    if (WaitHandle.WaitAll(threadResetEvents,
                        100,// give thread 100ms to check for stop
                        true) == true)
                        break;
                    // Wait for threads will return false every 100ms
                    // this gives the message loop a chance to run.

                    Application.DoEvents();
                }
            }
            return "Testing threading...";
        }

        private void AddToDebugOutput(string s)
        {
            // Does nothing unless the debug menu item is checked; otherwise it shows the debug
            // window, appends the text and pumps messages so the text appears while a download is
            // still running.
            if(!showDebugOutput) return;
            mDbg.Show();
            mDbg.textBox1.Text += s;
            Application.DoEvents();
        }

        /// <summary>
        /// Non-blocking gate: WaitOne with a zero timeout only tests m_EnteredLoadPage. A nested
        /// call is possible because LoadPageCore pumps messages; if a download is already running,
        /// it returns an empty string at once instead of starting a second one. Any exception from
        /// LoadPageCore is swallowed and also yields an empty string, so callers only test for
        /// length 0.
        /// </summary>
        private string LoadPage(string url)
        {
            AddToDebugOutput("Entering LoadPage ---- " + Environment.NewLine);

            string webpageText = "";
            bool tmpCtrlstatus = false;

            tmpCtrlstatus = m_EnteredLoadPage.WaitOne(TimeSpan.Zero, false);

            if (tmpCtrlstatus)
            {
                m_EnteredLoadPage.Reset();
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                try
                {
                    webpageText = LoadPageCore(url);
                }
                catch
                {
                }


                // The cursor and the gate are restored after the try block, so a failed download
                // still reopens the gate.
                this.Cursor = System.Windows.Forms.Cursors.Default;
                m_EnteredLoadPage.Set();
                AddToDebugOutput("done<<<<< " + Environment.NewLine);
            }
            return webpageText;
        }

        /// <summary>
        /// Downloads url with a 15 second timeout and a fresh cookie container, and decodes it with
        /// the response charset. It stops after about maxWebpageLength characters, then
        /// HTML-decodes the text and flattens its whitespace. A failed request, or a reported size
        /// over the limit, gives an empty string.
        /// </summary>
        private string LoadPageCore(string url)
        {
            AddToDebugOutput("Entering LoadPage ======= (inside lock) === " + Environment.NewLine);

            StringBuilder webpageData = new StringBuilder();
            byte[] buffer = new byte[8192];
            string webpageText;
            {
                //Returns a HttpWebRequest that can be used to download the requested file
                HttpWebRequest WebRequestObject = (HttpWebRequest)HttpWebRequest.Create(url);
                WebRequestObject.UserAgent = Application.ProductName + " " + Application.ProductVersion.Substring(0, 3);

                //Timeout after 15 seconds
                WebRequestObject.Timeout = 15000;

                WebRequestObject.CookieContainer = new CookieContainer();

                AddToDebugOutput("Loading " + url + Environment.NewLine);

                HttpWebResponse WebResponseObject;

                try
                {
                    WebResponseObject = (HttpWebResponse)WebRequestObject.GetResponse();
                }

                catch
                {
                        AddToDebugOutput("Timeout" + Environment.NewLine);
                        return "";
                }
                // ContentLength is -1 when the server sends no length, so such responses pass this
                // check and only the read loop below caps them.
                if (WebResponseObject.ContentLength > maxWebpageLength)
                {
                    WebResponseObject.Close();
                    AddToDebugOutput("Huge site. Aborted." + Environment.NewLine);
                    return "";
                }

                // Integer division truncates, so a ContentLength of 45678 shows as 45 Kb.
                toolStripStatusLabel1.Text = "Loading " + (WebResponseObject.ContentLength / 1000).ToString("0.") + " Kb";
                AddToDebugOutput("Site reported size as" + (WebResponseObject.ContentLength / 1000).ToString("0.") + " Kb" + Environment.NewLine);

                Stream ResponseData = WebResponseObject.GetResponseStream();

                // This utf-8 default is always replaced below. A known charset from the response
                // wins, and an empty or unknown one falls back to iso-8859-1.
                Encoding encoding = Encoding.GetEncoding("utf-8");
                //Grab the charset (encoding) used
                if (WebResponseObject.CharacterSet.Length > 0)
                    try
                    {
                        encoding = Encoding.GetEncoding(WebResponseObject.CharacterSet);
                    }
                    catch
                    {
                        encoding = Encoding.GetEncoding("iso-8859-1");
                    }
                else
                    encoding = Encoding.GetEncoding("iso-8859-1");

                //Process the data until it's over (EoF)
                string BufferString = null;
                // The decoder keeps the first bytes of a character split between two reads.
                Decoder decoder = encoding.GetDecoder();
                // Sized with GetMaxCharCount for a full buffer, so one decode call can never
                // overflow it.
                char[] chars = new char[encoding.GetMaxCharCount(buffer.Length)];
                int bytes;
                // Reads in 8192-byte chunks until the stream ends or the decoded text reaches
                // maxWebpageLength characters, so the text can exceed the cap by up to one chunk.
                // The progress value is set before each append, while the length is still under
                // the cap, which keeps it below 100.
                do
                {
                    //Read from the response stream
                    bytes = ResponseData.Read(buffer, 0, buffer.Length);

                    //Update progress bar
                    toolStripProgressBar1.Value = webpageData.Length / 1000;
                    //Update the page
                    Application.DoEvents(); //Make it sreeeem snappy!

                    //If we actually got something back (it wasn't 0 bytes)...
                    if (bytes != 0)
                    {
                        //Convert it into a string using the encoding we spoke of
                        BufferString = new string(chars, 0, decoder.GetChars(buffer, 0, bytes, chars, 0));

                        //Save the web page data to a string buffer
                        webpageData.Append(BufferString);
                    }
                } while (bytes > 0 && webpageData.Length < maxWebpageLength); //Loop until no more read or we exceed the limit

                AddToDebugOutput("Finished reading data stream: " + ((int)(webpageData.Length / 1000.0)).ToString() + " Kb" + Environment.NewLine);

                // Past the cap only the status text changes; the text read so far is still decoded
                // and returned below.
                if (webpageData.Length >= maxWebpageLength)
                {
                    //bail out if we exceeded the limit
                    BufferString = "";
                    toolStripInfoText.Text = "Webpage too large.";
                    AddToDebugOutput("Webpage too large.");
                }

                //Close the response and streams
                WebResponseObject.Close();

                // Entities are decoded on the whole page, so filter start and stop strings must
                // match decoded text, and an encoded &lt; reaches FilterWebpage as a real tag
                // opener.
                webpageText = HttpUtility.HtmlDecode(webpageData.ToString());


                // Line breaks are removed, not turned into spaces: \n becomes \r and then every \r
                // vanishes, so "a\r\nb" becomes "ab". Line structure survives only through br
                // tags, which FilterWebpage turns back into newlines.
                webpageText = webpageText.Replace("\n", "\r");
                webpageText = webpageText.Replace("\r", "");
                webpageText = webpageText.Replace("  ", " ");
                webpageText = webpageText.Replace("\t", " ");
                // Repeats until no double space is left; for example, five spaces become three,
                // then two, then one.
                for (; webpageText.IndexOf("  ") != -1; webpageText = webpageText.Replace("  ", " ")) { ; }


                return webpageText;
            }
        } //func LoadPageCore

        /// <summary>
        /// Clears the found URLs and rewinds to the first results page; called on a manual search
        /// and on each title change.
        /// </summary>
        private void resetSeachParameters()
        {
            urlList.Clear();
            nextUrlNum = 0;
            searchEngineStartIndex = 0;
        }

		private void searchForLyrics_Click(object sender, System.EventArgs e)
		{    //clear
            resetSeachParameters();
            WebSearchForLyrics();
		}

		/// <summary>
		/// Clears the lyrics box, parses the now-empty box into myLyrics, and fetches one results
		/// page for the title box plus the extra words. Each qualifying result link is appended to
		/// urlList, and nextUrlNum keeps its value. The title and extra words are joined with no
		/// space between them before URL-encoding.
		/// </summary>
		private void WebSearchForLyrics()
		{
            WriteToTextBox("");
            myLyrics.ParseFromText(lyricsTextBox.Text);
            //sets up lyrics searching
            string googleQuery = "http://www.google.com/search?q=" + lyricsSearchPrefix + "+(" + HttpUtility.UrlEncode(LyricsTitleText.Text +
                textAdditionalSearchString.Text) +")" + "&start=" + searchEngineStartIndex.ToString();
            // If LoadPage refuses or fails, WebPage is empty, no links are found and only the
            // offset advances.
            string WebPage = LoadPage(googleQuery); 


            searchEngineStartIndex += 10;

            //resets the parser
            int classIndex = 0, hrefIndex = 0;
            int start = 0;
            // Each hit is located by the marker class=r> and the first href=" after it, and the
            // link runs to the next double quote. start moves past each marker so every hit is
            // visited once, and the loop ends when no marker is left.
            do
            {
                const string ClassDiv = "class=r>"; const string HrefDiv = "href=\"";

                classIndex = WebPage.IndexOf(ClassDiv,start);
                if (classIndex >= 0)
                {
                    start = classIndex + ClassDiv.Length;
                    hrefIndex = WebPage.IndexOf(HrefDiv,start);   //finds section that google scripts page location dump

                    //gets the actual url
                    int EndUrlIndex = WebPage.IndexOf("\"",hrefIndex + HrefDiv.Length);   //finds ending on script location dump
                    string Url = WebPage.Substring(hrefIndex + HrefDiv.Length,EndUrlIndex - (hrefIndex + HrefDiv.Length));
                    // Relative links, https links and links back to the search site are skipped.
                    if (Url.StartsWith("http://") && !Url.Contains("google.com"))
                        urlList.Add(Url); 
                }
            } 
            while (classIndex >= 0);

            // enable next URL button
            GoToNextHit.Enabled = true;
		}

        /// <summary>
        /// Cuts htmlcode to the part after startString and before the first stopString that follows
        /// it, then strips tags and turns each tag whose text begins with br into a newline. A
        /// start string that is null or not found means the page start; a missing stop string means
        /// the page end. Example: "x&lt;div&gt;Hello&lt;br/&gt;World&lt;/div&gt;" with start
        /// "&lt;div&gt;" and stop "&lt;/div&gt;" gives content "Hello&lt;br/&gt;World", then
        /// "Hello", a newline and "World".
        /// </summary>
        public static string FilterWebpage(string htmlcode, SimpleFilterEntry filterToUse)
        {
            int pos_start, pos_end, content_start;
            if (filterToUse.startString == null) pos_start = -1;
            else pos_start = htmlcode.IndexOf(filterToUse.startString);

            if (pos_start < 0)
            {
                pos_start = 0;
                content_start = 0;
             }
            else
                content_start = pos_start + filterToUse.startString.Length;

            if (filterToUse.stopString == null) pos_end = -1;
            else pos_end = htmlcode.IndexOf(filterToUse.stopString, content_start);
            if (pos_end < 0)
                pos_end =  htmlcode.Length;

            // A stop string found right at the content start gives length 0, which is widened to
            // the rest of the page.
            int contentLength = pos_end - content_start;
            if (contentLength <= 0)
                contentLength = htmlcode.Length - content_start;
            string content = htmlcode.Substring(content_start, contentLength);

            StringBuilder cleanText = new StringBuilder();

            pos_start = 0;
            if (content.Length > 0)
            {
                // Each pass copies the text up to the next '<' and then jumps past the matching
                // '>'. An unclosed '<' swallows the rest of the content. With no '<' left,
                // tagStart is set to the end, so the remaining text is copied and the loop exits.
                while (pos_start < content.Length)
                {
                    //find clean tag
                    int tagStart = content.IndexOf("<", pos_start);
                    int tagEnd;
                    if (tagStart < 0)
                    {
                        tagStart = content.Length;
                        tagEnd = tagStart;
                    }
                    else
                    {
                        tagEnd = content.IndexOf(">", tagStart + 1);
                        if (tagEnd < 0)
                            tagEnd = content.Length;
                    }
                    string tagString = "";
                    int tagStrLen = tagEnd - tagStart - 1;
                    if (tagStrLen > 0) tagString = content.Substring(tagStart + 1, tagStrLen);
                    cleanText.Append(content.Substring(pos_start, tagStart - pos_start));  //append data before HTML tag

                    // Case-insensitive prefix test on the tag text, so br, BR/ and br class=x all
                    // match; any other tag adds nothing.
                    if (tagString.ToLower().StartsWith("br"))                  // append new line for </br>
                        cleanText.Append(Environment.NewLine);

                    pos_start = tagEnd + 1;
                }
            }
            return cleanText.ToString().Trim();	//get rid of spaces at the start & end
        }   //func FilterWebpage

		/// <summary>
		/// Loads the page at urlList[nextUrlNum], advances the index and filters the page into the
		/// lyrics box. TitleHasChanged also calls it right after a search, so the first hit loads
		/// without a click. Once the index has run past the list it does nothing.
		/// </summary>
		public void GoToNextHit_Click(object sender, System.EventArgs e)
		{
			//base case, exit function if you walk off the end
			if (nextUrlNum >= urlList.Count) 
					return;

			//sets up uri
            currentLyricsUri = new Uri(urlList[nextUrlNum].ToString());
            if (nextUrlNum < urlList.Count)
                currentLyricsSourceHtml = LoadPage(currentLyricsUri.AbsoluteUri);

            //setup the next URL
            nextUrlNum++;
            // When the list runs out, the button is disabled and the search adds the next ten
            // results to it. The search leaves currentLyricsSourceHtml and currentLyricsUri alone,
            // so the page loaded above is still filtered below.
            if (nextUrlNum >= urlList.Count)
            {
                GoToNextHit.Enabled = false;
              WebSearchForLyrics();
            }

            // An empty page, from a refused, failed or oversized download, stops here without
            // writing the lyrics box.
            if (currentLyricsSourceHtml.Length == 0) return;

            LyricsTextUpdateFromWeb();
        }

        /// <summary>
        /// Chooses the filter for the page's host, or the entry at index 0 when the host has none,
        /// writes the filtered text to the box and parses it into myLyrics. Only a match at an
        /// index above 0 is saved as a UTF-16 .txt file and followed by a timestamp lookup. Text
        /// from the fallback filter stays unsaved until the user edits it.
        /// </summary>
        private void LyricsTextUpdateFromWeb()
        {
            // Uri.Authority includes a non-default port, so a filter must be keyed with the port
            // for such hosts.
            int filterIndex = FindFilterByDNS(currentLyricsUri.Authority);
            if (filterIndex < 0) filterIndex = 0;
            SimpleFilterEntry currentFilter = (SimpleFilterEntry)lyricsSimpleFilterList[filterIndex];
            WriteToTextBox(FilterWebpage(currentLyricsSourceHtml, currentFilter));
            myLyrics.ParseFromText(lyricsTextBox.Text);
            if (filterIndex > 0)
            {
                // consider as clean lyrics source, save text file and load timestamps
                string fileName = pathDataStorage + @"Lyrics Unicode\" + RemoveInvalidFilenameChars(lyricsCurrentTitel) + @".txt";
                File.WriteAllText(fileName, lyricsTextBox.Text, Encoding.Unicode);
                isCleanLyrics = true;
                LoadTimeStamps();
            }
         }

        private int FindFilterByDNS(string DnsName)
        {
            // BinarySearch returns the entry's index on a match and a negative number otherwise;
            // the result is only meaningful while the list stays sorted with this same comparer.
            return lyricsSimpleFilterList.BinarySearch(DnsName, new mySimpleFilterEntryDNSComparer());
        }

        private void Form1_Load(object sender, System.EventArgs e)
        {
            ToolTip toolTip1 = new ToolTip();
            toolTip1.SetToolTip(this.textAdditionalSearchString, "Include some words from the lyrics that you heard.");
        }


        /// <summary>
        /// Rebuilds the filter list from filters.xml in the data folder, taking host, start and
        /// stop strings from each row of the Filter table. A missing or unreadable file is ignored,
        /// and an empty result gets a single whole-body filter. Sorting at the end is required
        /// before FindFilterByDNS may search the list.
        /// </summary>
        private void LoadFiltersFromXML_Click(object sender, System.EventArgs e)
        {
            lyricsSimpleFilterList.Clear();
            string myFilterFile = pathDataStorage + @"\filters.xml";
            System.Data.DataSet filterxmlDs = new DataSet();
            try
            {
                filterxmlDs.ReadXml(myFilterFile);
            }
            catch
            {
            }

            DataTable tb = filterxmlDs.Tables["Filter"];
            SimpleFilterEntry temp = new SimpleFilterEntry();
            if (tb != null)
            {
                foreach (DataRow row in tb.Rows)
                {
                    temp.domainName = (string)row["Hostname"];
                    temp.startString = (string)row["StartString"];
                    temp.stopString = (string)row["StopString"];
                    lyricsSimpleFilterList.Add(temp);
                }
            }

            if (lyricsSimpleFilterList.Count == 0) //append default filter
            {
                temp.domainName = "";
                temp.startString = "<body";
                temp.stopString = "</body>";
                lyricsSimpleFilterList.Add(temp);
            }

            lyricsSimpleFilterList.Sort(new mySimpleFilterEntryDNSComparer());

            return;
        }

        /// <summary>
        /// Writes every filter, in list order, as a Filter table with its schema included, so
        /// LoadFiltersFromXML_Click reads the same three string columns back. The data folder is
        /// created first if needed.
        /// </summary>
        private void SaveFiltersToXML_Click(object sender, System.EventArgs e)
        {
            string myFilterFile = pathDataStorage + @"\filters.xml";
            System.Data.DataSet filterxmlDs = new DataSet();
            // Table[0]
            DataTable tablefiltersettings = filterxmlDs.Tables.Add("Filter");
            DataColumn column;
            column = new System.Data.DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.AllowDBNull = false;
            column.ColumnName = "Hostname";
            tablefiltersettings.Columns.Add(column);

            column = new System.Data.DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.AllowDBNull = false;
            column.ColumnName = "StartString";
            tablefiltersettings.Columns.Add(column);

            column = new System.Data.DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.AllowDBNull = false;
            column.ColumnName = "StopString";
            tablefiltersettings.Columns.Add(column);

            foreach (SimpleFilterEntry lsfl in lyricsSimpleFilterList)
            {
                tablefiltersettings.Rows.Add(new object[] { lsfl.domainName, lsfl.startString, lsfl.stopString });
            }

            Directory.CreateDirectory(Path.GetDirectoryName(myFilterFile));
            filterxmlDs.WriteXml(myFilterFile, XmlWriteMode.WriteSchema);
            return;
        }

        /// <summary>
        /// Turns a raw player title into the name used for searching and for file names. It
        /// URL-decodes the title, so + becomes a space, turns underscores into spaces and collapses
        /// runs of spaces. It then removes every (...), [...], {...} and &lt;...&gt; part and
        /// spaces out the first dash. Example: "Artist_-_Song_(Live)" becomes "Artist - Song
        /// (Live)", then "Artist - Song ", then "Artist - Song".
        /// </summary>
        private string GetCleanedTitel(string titel)
        {
            titel = HttpUtility.UrlDecode(titel);
            titel = titel.Replace("_", " ");
            for (; titel.IndexOf("  ") != -1; titel = titel.Replace("  ", " ")) { ; }

            //remove ( ...
            //remove [ ...
            //remove { ...
            //remove < ...
            string[,] delItems = {{"(",")"},
                 {"[","]"},
                 {"{","}"},
                 {"<",">"}};
            for (int i = 0; i <= delItems.GetUpperBound(0); i++)
            {
                // Removes everything from each opener through the first matching closer after it,
                // and an unclosed opener cuts everything to the end, so "Song [Remix" becomes
                // "Song ". The loop repeats until that opener no longer occurs.
                while (true)
                {
                    int match_idx1, delPos, delLen;
                    match_idx1 = titel.IndexOf(delItems[i, 0]);
                    if (match_idx1 < 0) break;
                    delPos = titel.IndexOf(delItems[i, 1], match_idx1 + 1);
                    delLen = delPos - match_idx1 + delItems[i, 1].Length;
                    if (delPos == -1)
                    {
                        delPos = titel.Length;
                        delLen = delPos - match_idx1;
                    }
                    titel = titel.Remove(match_idx1, delLen);
                }
            }
            int pos1 = -1;
            if (titel.Length == 0) return ""; // no letters after cleaning
            // A lone dash is treated as no title.
            if (titel.Length == 1 && (titel[0] == '-') ) return ""; // same match. 

            // Only the first dash is handled. A leading one is dropped; otherwise a space is added
            // on each side where missing, so "Artist-Song" becomes "Artist - Song". A dash at the
            // end is removed, so "Song-" ends up as "Song".
            pos1 = titel.IndexOf('-', pos1 + 1);
            if (pos1 >= 0)
            {
                if (pos1 == 0)
                    titel = titel.Remove(0, 1);              // Delete '-'
                else
                {
                    char charBeforeDash;
                    charBeforeDash = titel[pos1 - 1];
                    if (charBeforeDash.Equals(' ') == false)
                    {
                        titel = titel.Insert(pos1, " ");
                        pos1++;
                    }
                    if (pos1 + 1 == titel.Length)
                        titel = titel.Remove(pos1, 1);              // Delete a trailing '-'
                    else if (titel[pos1 + 1].Equals(' ') == false)
                        titel = titel.Insert(pos1 + 1, " ");
                }
            }
            titel = titel.Trim(); // remove extra whitespaces at beginning and end of string
            return titel;
        }//func GetCleanedTitel


        /// <summary>
        /// Runs every 25 ms. It reads and cleans the player title and reports a change through
        /// TitleHasChanged. While a title is present, it works out the current play time and passes
        /// it to the lyrics view and the status bar.
        /// </summary>
        private void TimerEventProcessor(Object myObject,
                                                EventArgs myEventArgs)
        {
            if (myPlayControl != null)
            {
                lyricsCurrentTitel = GetCleanedTitel(myPlayControl.GetTitle());
            }

            else
            {
                lyricsCurrentTitel = "";
            }
            if (lyricsCurrentTitel != lastTitlePlayed)
            {
                lastTitlePlayed = lyricsCurrentTitel;
                LyricsTitleText.Text = lyricsCurrentTitel;
                TitleHasChanged();
            }

            // A nonempty title means myPlayControl was non-null at the top of this tick, which the
            // calls below rely on.
            if (lyricsCurrentTitel.Length == 0)
            {
                return;
            }

            // Status 1 counts as playing, and a change from 0 to 1 goes through
            // InitializePlayback.
            int PlayStatusNew = myPlayControl.GetPlayStatus();
            if (lastPlayerStatus == 0 && PlayStatusNew == 1) // Play
            {
                InitializePlayback();
            }
            lastPlayerStatus = PlayStatusNew;

            // Players that report a status get no time update while not playing. Players that do
            // not report one are treated as always playing and use the wall clock since the last
            // title change.
            if (myPlayControl.supportsPlayStatus && myPlayControl.GetPlayStatus() != 1)
            {
                return;
            }
            double TimeNow;

            if (myPlayControl.supportsPlayStatus)
            {
                TimeNow = myPlayControl.GetPlayTime();
            }
            else
            {
                TimeNow = (DateTime.Now - startSystemTime).TotalSeconds;
            }
            // A time earlier than currentTimestamp is treated as a jump backwards and also goes
            // through InitializePlayback.
            if (currentTimestamp > TimeNow)
            {
                InitializePlayback();
            }

            // Shows seconds with three decimals; 83.5 shows as 83.500.
            toolStripStatusLabel1.Text = TimeNow.ToString("0.000");
            lyricsViewControl1.SetTime(TimeNow);
        }

        /// <summary>
        /// Adds timestamps to the plain lyrics in the box, using a saved .kas file for the current
        /// title if one exists. Otherwise it asks the karaoke lookup, with artist and song split
        /// from the title. When the box ends up with at least one timestamp, myLyrics is written as
        /// the title's .lrc file, which TitleHasChanged prefers next time.
        /// </summary>
        private void LoadTimeStamps()
        {
            string LyricsTimestampedFile = pathDataStorage + @"Lyrics Unicode\" + RemoveInvalidFilenameChars(lyricsCurrentTitel) + @".kas";

            if (File.Exists(LyricsTimestampedFile))
            {
                // Timestamped File found
                string LyricsTimestampData = File.ReadAllText(LyricsTimestampedFile, Encoding.UTF8);
                myLyrics.CreateFromTextAndKas(lyricsTextBox.Lines, LyricsTimestampData);
                WriteToTextBox(myLyrics.ToString());
            }
            else
            {
                //artist.title
                int pos1 = -1;
                // Splits at the first " - " after position 0, so "Artist - Song" gives "Artist"
                // and "Song". Without a separator the whole title becomes the artist and the song
                // is empty.
                pos1 = lyricsCurrentTitel.IndexOf(" - ");
                string sArtist, sTitle;
                if (pos1 > 0)
                {
                    sArtist = lyricsCurrentTitel.Substring(0, pos1);
                    sTitle = lyricsCurrentTitel.Substring(pos1 + 3, lyricsCurrentTitel.Length - pos1 - 3);
                }
                else
                {
                    sArtist = lyricsCurrentTitel;
                    sTitle = "";
                }

                // The lookup also saves its result as a .kas file named artist - song, which for a
                // title split this way is the same file name this method checks first.
                string LyricsTimestampData = GetKASFilesFromWeb(sArtist.Trim(), sTitle.Trim());
                if (LyricsTimestampData.Length > 0)
                {
                    myLyrics.CreateFromTextAndKas(lyricsTextBox.Lines, LyricsTimestampData);
                    WriteToTextBox(myLyrics.ToString());
                }
            }
            if (Lyrics3v2.FindNextTimestamp(lyricsTextBox.Text, 0).Success)
            {
           
                  string LyricsSavefile = pathDataStorage + @"Lyrics Unicode\" + RemoveInvalidFilenameChars(lyricsCurrentTitel) + @".lrc";
                  myLyrics.WriteToLrcFile(LyricsSavefile);
            }
        }


        private void SwitchToPlaybackView()
        {
            // Shows the top panel, which holds the timed lyrics view.
            splitContainer2.Panel1Collapsed = false;
        }

        private void SwitchToEditView()
        {
            splitContainer2.Panel1Collapsed = false;
        }

        /// <summary>
        /// Loads lyrics for the new title in order of preference: the saved .lrc file, then the
        /// saved .txt file, then a web search whose first hit loads at once. A .txt file without
        /// timestamps first gets them through LoadTimeStamps. An empty title skips loading but
        /// still resets the play clock and refreshes the view. The view then gets myLyrics, and the
        /// playback view is chosen only for clean lyrics that contain a timestamp.
        /// </summary>
        private void TitleHasChanged()
        {
            string myLyricsSaveFilename;
            string myLyricsOpenFilename;
            startSystemTime = DateTime.Now;
            if (lyricsCurrentTitel.Length > 0)
            { 
              resetSeachParameters();

              myLyricsSaveFilename = pathDataStorage + @"Lyrics Unicode\" + RemoveInvalidFilenameChars(lyricsCurrentTitel) + @".lrc";
              if (File.Exists(myLyricsSaveFilename))
                  {
                      //load from file
                      string myContent;
                      // ReadAllText without an encoding detects a byte order mark, so the file's
                      // encoding need not be known here.
                      myContent = File.ReadAllText(myLyricsSaveFilename);
                      myLyrics.ParseFromText(myContent);
                      WriteToTextBox(myLyrics.ToString());
                      isCleanLyrics = true;
                  }
                  else
                  {
                      myLyricsOpenFilename = pathDataStorage + @"Lyrics Unicode\" + RemoveInvalidFilenameChars(lyricsCurrentTitel) + @".txt";
                      if (File.Exists(myLyricsOpenFilename))
                      {
                          //load from file
                          string myContent;
                          myContent = File.ReadAllText(myLyricsOpenFilename);
                          WriteToTextBox(myContent);
                          myLyrics.ParseFromText(myContent);
                          isCleanLyrics = true;
                          // A .txt file that already holds timestamps is copied to the .lrc name,
                          // so the next change to this title loads it from the first branch; this
                          // branch only runs after the .lrc file was found missing, so the copy
                          // has no existing target.
                          if (!Lyrics3v2.FindNextTimestamp(lyricsTextBox.Text, 0).Success)
                          {
                              LoadTimeStamps();
                          }
                          else
                          {
                              // contains timestamps
                              File.Copy(myLyricsOpenFilename, myLyricsSaveFilename);
                          }
                      }
                      else
                      {
                          // The reset above leaves urlList empty, so GoToNextHit_Click loads the
                          // first result of this fresh search.
                          searchForLyrics_Click(this, System.EventArgs.Empty);

                          GoToNextHit_Click(this, System.EventArgs.Empty);
                      }
                  }
            }
            lyricsViewControl1.lyricsData = myLyrics;
            if (Lyrics3v2.FindNextTimestamp(lyricsTextBox.Text, 0).Success && isCleanLyrics == true)
            {
                SwitchToPlaybackView();
            }
             else
            {
                SwitchToEditView();
            }
        }

        private void InitializePlayback()
        {
        }

        /// <summary>
        /// Opens the filter editor on the current page, prefilled with the host's existing filter
        /// or with a new entry for the host. On OK the entry replaces the old one, or is added and
        /// the list re-sorted, which FindFilterByDNS needs. The list is then saved to disk and the
        /// page is filtered again.
        /// </summary>
        private void openFilterEditor_Click(object sender, System.EventArgs e)
        {
            FilterEditorForm fefrm = new FilterEditorForm();
            fefrm.htmlSrc = currentLyricsSourceHtml;

            SimpleFilterEntry newFilter; newFilter = new SimpleFilterEntry();
            if (currentLyricsUri == null)
            {
                MessageBox.Show("Please load a lyrics page first");
                return;
            }

            int filterIndex;
            filterIndex = FindFilterByDNS(currentLyricsUri.Authority);
            // Index 0 is the fallback slot, so a host matching there is edited as a new entry
            // instead of overwriting it.
            if (filterIndex > 0)
                newFilter = (SimpleFilterEntry)lyricsSimpleFilterList[filterIndex];
            newFilter.domainName = currentLyricsUri.Authority;

            fefrm.Filter = newFilter;
            fefrm.fullSrcUrl = currentLyricsUri.AbsoluteUri;

            DialogResult dr = fefrm.ShowDialog();
            if (dr == DialogResult.OK)
            {
                newFilter = fefrm.Filter; 

                if (filterIndex > 0)
                    lyricsSimpleFilterList[filterIndex] = newFilter;
                else
                {
                    lyricsSimpleFilterList.Add(newFilter);
                    lyricsSimpleFilterList.Sort(new mySimpleFilterEntryDNSComparer());        // stupid re-sorting
                }
                SaveFiltersToXML_Click(this, System.EventArgs.Empty);
                // Now go over to LyricsUpdateFromWeb
                LyricsTextUpdateFromWeb();
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutForm dlgAbout = new AboutForm();
            dlgAbout.ShowDialog();
        }

		/// <summary>
		/// Removes every character the file system rejects in names, plus '*', so "AC/DC - Song?"
		/// becomes "ACDC - Song".
		/// </summary>
		private string RemoveInvalidFilenameChars(string filename)
		{
            //remove invalid filename chars
            char[] invalidChars = Path.GetInvalidFileNameChars();
            foreach (char b in invalidChars)
                filename = filename.Replace(b.ToString(), "");

            //remove additional chars
            char[] removeChars = { '*' };
			foreach (char r in removeChars)
                filename = filename.Replace(r.ToString(), "");

			return filename;
		}

        private string GetKASFilesFromWeb(string artist, string titel)
        {
            const string elkasPrefix = @"elkas://";
            string lyricsKaraokeQuery = @"http://www.evillabs.sk/evillyrics/getkaraoke.php?artist=" +
                                         HttpUtility.UrlEncode(artist) + @"&song=" + HttpUtility.UrlEncode(titel);
            string pageContent = LoadPage(lyricsKaraokeQuery);

            int new_idx, new_end_idx;
            new_idx = pageContent.IndexOf("Evil Lyrics - no karaoke file for", StringComparison.InvariantCultureIgnoreCase);
            new_end_idx = pageContent.IndexOf("</HEAD>", StringComparison.InvariantCultureIgnoreCase);
            // A page without a closing HEAD tag counts as no match; this includes the empty string
            // LoadPage returns on failure.
            if (new_end_idx == -1) return "";
            // The no-file message only counts when it appears before the end of the head section.
            if (new_idx != -1 && new_end_idx > new_idx) return ""; // no match

            string elKaraokeData = "";
            int matchIdx, otherArtistsIdx;
            matchIdx = pageContent.IndexOf(elkasPrefix, 0, StringComparison.InvariantCultureIgnoreCase);
            otherArtistsIdx = pageContent.IndexOf("other by the same artist", StringComparison.InvariantCultureIgnoreCase);
            if (matchIdx == -1) return ""; // no match
            bool createKASFile = false;
            if (otherArtistsIdx != -1)
            {   // "other artists found"
                if (matchIdx < otherArtistsIdx)
                    createKASFile = true;
            }
            else
            {
                createKASFile = true;
            }
            if (createKASFile)
            {
                new_idx = pageContent.IndexOf('\"', matchIdx) - matchIdx - elkasPrefix.Length;
                if (new_idx < 0) return "";
                elKaraokeData = elkasToKas(pageContent.Substring(matchIdx + elkasPrefix.Length, new_idx));

                if (elKaraokeData.Length > 0)
                {
                    string fileName = pathDataStorage + @"\Lyrics Unicode\" + RemoveInvalidFilenameChars(artist + " - " + titel) + ".kas";

                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                    // The file is created or overwritten, and FileShare.Read lets others read it
                    // while it is being written.
                    FileStream lyrFs = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read);
                    StreamWriter lyrSW = new StreamWriter(lyrFs);
                    lyrSW.Write(elKaraokeData);
                    lyrSW.Close();
                    lyrFs.Close();

                }

            }

            //----------------- If more artists 
            int linkIdx = 0;
            new_end_idx = otherArtistsIdx;                  // start searching behind the "other artists" marker
            if (otherArtistsIdx != -1)
            {
                const string matchArtist = @"&artist=";     // begin search flags
                const string matchSong = @"&song=";
                const string matchSong2 = @"&song=";
                const string matchurlEnd = "\"";
                do
                {
                    linkIdx = pageContent.IndexOf(@"getkaraoke.php?", new_end_idx);
                    if (linkIdx <= 0) break;
                    int index_artist, index_song;
                    int index_song2, index_urlend;
                    int match_idx3;

                    index_artist = pageContent.IndexOf(matchArtist, linkIdx, StringComparison.InvariantCultureIgnoreCase);
                    if (index_artist == -1) break;
                    index_song = pageContent.IndexOf(matchSong, index_artist, StringComparison.InvariantCultureIgnoreCase);
                    if (index_song == -1) break;

                    index_song2 = pageContent.IndexOf(matchSong2, linkIdx, StringComparison.InvariantCultureIgnoreCase);
                    if (index_song2 == -1) break;
                    index_urlend = pageContent.IndexOf(matchurlEnd, index_song2, StringComparison.InvariantCultureIgnoreCase);
                    if (index_urlend == -1) break;
                    string artist2 = pageContent.Substring(index_artist + matchArtist.Length, index_song - index_artist - matchArtist.Length);
                    string title2 = pageContent.Substring(index_song2 + matchSong2.Length, index_urlend - index_song2 - matchSong2.Length);

                    matchIdx = pageContent.IndexOf(elkasPrefix, index_urlend, StringComparison.InvariantCultureIgnoreCase);
                    if (matchIdx == -1) break;
                    match_idx3 = pageContent.IndexOf("\"", matchIdx);
                    new_idx = match_idx3 - matchIdx - elkasPrefix.Length;
                    if (new_idx < 0) break;
                    new_end_idx = match_idx3;

                    string elKaraokeData2 = elkasToKas(pageContent.Substring(matchIdx + elkasPrefix.Length, new_idx));
                    if (elKaraokeData2.Length != 0)
                    {
                        string fileName = pathDataStorage + @"\Lyrics Unicode\" + RemoveInvalidFilenameChars(artist2 + " - " + title2) + ".kas";
                        // Existing .kas files are kept, so this section never replaces data saved
                        // earlier.
                        if (File.Exists(fileName) == false)
                        {
                            FileStream lyrFs = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read);
                            StreamWriter lyrSW = new StreamWriter(lyrFs);
                            lyrSW.Write(elKaraokeData2);
                            lyrSW.Close();
                            lyrFs.Close();
                        }
                    }

                } while (linkIdx != -1 && new_end_idx < pageContent.Length);
            }

            // Empty when only other songs were found, although their files are still written.
            return elKaraokeData;
        }

        /// <summary>
        /// Keeps fields 0, 2 and 3 of a semicolon-separated record and drops field 1, so "T;A;L;S"
        /// becomes "T;L;S". A record that does not split into exactly four fields gives an empty
        /// string, and that includes one whose lyrics contain a semicolon.
        /// </summary>
        private string elkasToKas(string elkasData)
        {
            //parse karaoke data which is in form <title>;<artist>;<timestamped_lyrics>;<style>
            string[] dat = elkasData.Split(';');
            if (dat.Length != 4) return "";
            return dat[0] + ";" + dat[2] + ";" + dat[3];
        }

        private void configToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ConfigForm frmConfig = new ConfigForm();
            frmConfig.Show();
        }

        private void tableLayoutPanel1Inner_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Debounces edits: the timer is made on the first change and restarted on each later one,
        /// so lyricsChangeTimer_Tick runs once, one second after the last change.
        /// </summary>
        private void lyricsTextBox_TextChanged(object sender, EventArgs e)
        {
            if (lyricsChangeTimer == null)
            {
                lyricsChangeTimer = new System.Windows.Forms.Timer();
                lyricsChangeTimer.Interval = 1000;
                lyricsChangeTimer.Tick += new System.EventHandler(this.lyricsChangeTimer_Tick);
            }
            lyricsChangeTimer.Stop();
            lyricsChangeTimer.Start();
        }

        private void lyricsChangeTimer_Tick(object sender, EventArgs e)
        {
            // Stops the timer so it acts once, then re-parses the box into myLyrics. The result is
            // written back through WriteToTextBox, so this does not restart the timer, and then
            // saved.
            lyricsChangeTimer.Stop();
            toolStripInfoText.Text = "Text changed " + DateTime.Now;
            isCleanLyrics = true;
            myLyrics.ParseFromText(lyricsTextBox.Text);
            WriteToTextBox(myLyrics.ToString());
            SaveLyrics();

        }

        /// <summary>
        /// Sets the box text with the TextChanged handler detached, so code-driven updates neither
        /// start the save timer nor count as a user edit; the handler is reattached afterwards.
        /// </summary>
        private void WriteToTextBox(string str)
        {
            lyricsTextBox.TextChanged -= textChangedEventHandler;
            lyricsTextBox.Text = str;
            lyricsTextBox.SelectionLength = 0;
            lyricsTextBox.TextChanged += textChangedEventHandler;
        }
        /// <summary>
        /// Saves to the title's .lrc file through myLyrics when the box contains a timestamp, or
        /// else saves the box text as a UTF-16 .txt file; TitleHasChanged looks for these names in
        /// the same order.
        /// </summary>
        private void SaveLyrics()
        {
            if (Lyrics3v2.FindNextTimestamp(lyricsTextBox.Text, 0).Success)
            {
                string LyricsSaveFilename = pathDataStorage + @"Lyrics Unicode\" + RemoveInvalidFilenameChars(lyricsCurrentTitel) + @".lrc";

                myLyrics.WriteToLrcFile(LyricsSaveFilename);
            }
            else
            {
                string LyricsSaveFilename = pathDataStorage + @"Lyrics Unicode\" + RemoveInvalidFilenameChars(lyricsCurrentTitel) + @".txt";

                File.WriteAllText(LyricsSaveFilename, lyricsTextBox.Text, Encoding.Unicode);
            }
        }

        /// <summary>
        /// Disposing the designer's component container also disposes the three timers created with
        /// it, before the base form cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void clearTimestampsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult r = MessageBox.Show("Do you really want to delete the timestamps in the current lyrics?","HyperLyrics",MessageBoxButtons.YesNo,MessageBoxIcon.Question);
            if (r == DialogResult.No) return;
            myLyrics.DeleteTimeStamps();
            // Assigns Text directly instead of using WriteToTextBox, so TextChanged fires and the
            // debounce timer saves the lyrics without timestamps one second later.
            lyricsTextBox.Text = myLyrics.ToString();
        }

        /// <summary>
        /// Runs every second, as set in the designer code, so a player that starts or stops later
        /// is picked up.
        /// </summary>
        private void timerBackgroundSrv_Tick(object sender, EventArgs e)
        {
            FindMediaPlayer();
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Compares the exact type, so only a WMPRemoteControl instance is detached before the
            // form closes.
            if (myPlayControl != null)
                if (myPlayControl.GetType().Equals(typeof(WMPRemoteControl)))
                    ((WMPRemoteControl)myPlayControl).DetachFromWMP();

        }

        private void debugOutputToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The menu item toggles its own Checked state on click, so the flag follows the menu.
            showDebugOutput = debugOutputToolStripMenuItem.Checked;
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripInfoText = new System.Windows.Forms.ToolStripStatusLabel();
            this.searchForLyrics = new System.Windows.Forms.Button();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearTimestampsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.debugOutputToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.GoToNextHit = new System.Windows.Forms.Button();
            this.tableLayoutPanel1Inner = new System.Windows.Forms.TableLayoutPanel();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.lyricsViewControl1 = new HyperLyrics.LyricsViewControl();
            this.lyricsTextBox = new System.Windows.Forms.TextBox();
            this.tableLayoutPanelOuter = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.openFilterEditor = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.LyricsTitleText = new System.Windows.Forms.TextBox();
            this.textAdditionalSearchString = new System.Windows.Forms.TextBox();
            this.AuthorsDataSet = new System.Data.DataSet();
            this.timerFast = new System.Windows.Forms.Timer(this.components);
            this.timerBackgroundService = new System.Windows.Forms.Timer(this.components);
            this.timerBackgroundSrv = new System.Windows.Forms.Timer(this.components);
            this.statusStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.tableLayoutPanel1Inner.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.tableLayoutPanelOuter.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AuthorsDataSet)).BeginInit();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripProgressBar1,
            this.toolStripInfoText});
            this.statusStrip1.Location = new System.Drawing.Point(0, 688);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(510, 22);
            this.statusStrip1.TabIndex = 1;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(55, 17);
            this.toolStripStatusLabel1.Text = "Waiting...";
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(100, 16);
            // 
            // toolStripInfoText
            // 
            this.toolStripInfoText.Name = "toolStripInfoText";
            this.toolStripInfoText.Size = new System.Drawing.Size(19, 17);
            this.toolStripInfoText.Text = "...";
            // 
            // searchForLyrics
            // 
            this.searchForLyrics.Location = new System.Drawing.Point(3, 3);
            this.searchForLyrics.Name = "searchForLyrics";
            this.searchForLyrics.Size = new System.Drawing.Size(75, 23);
            this.searchForLyrics.TabIndex = 2;
            this.searchForLyrics.Text = "Search";
            this.searchForLyrics.UseVisualStyleBackColor = true;
            this.searchForLyrics.Click += new System.EventHandler(this.searchForLyrics_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(510, 24);
            this.menuStrip1.TabIndex = 5;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.configToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // configToolStripMenuItem
            // 
            this.configToolStripMenuItem.Enabled = false;
            this.configToolStripMenuItem.Name = "configToolStripMenuItem";
            this.configToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
            this.configToolStripMenuItem.Text = "&Config";
            this.configToolStripMenuItem.Click += new System.EventHandler(this.configToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
            this.exitToolStripMenuItem.Text = "&Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.clearTimestampsToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.editToolStripMenuItem.Text = "Edit";
            // 
            // clearTimestampsToolStripMenuItem
            // 
            this.clearTimestampsToolStripMenuItem.Name = "clearTimestampsToolStripMenuItem";
            this.clearTimestampsToolStripMenuItem.Size = new System.Drawing.Size(167, 22);
            this.clearTimestampsToolStripMenuItem.Text = "Clear timestamps";
            this.clearTimestampsToolStripMenuItem.Click += new System.EventHandler(this.clearTimestampsToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem,
            this.debugOutputToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
            this.aboutToolStripMenuItem.Text = "&About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // debugOutputToolStripMenuItem
            // 
            this.debugOutputToolStripMenuItem.CheckOnClick = true;
            this.debugOutputToolStripMenuItem.Name = "debugOutputToolStripMenuItem";
            this.debugOutputToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
            this.debugOutputToolStripMenuItem.Text = "Debug-Output";
            this.debugOutputToolStripMenuItem.Click += new System.EventHandler(this.debugOutputToolStripMenuItem_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Location = new System.Drawing.Point(0, 24);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(510, 25);
            this.toolStrip1.TabIndex = 6;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // GoToNextHit
            // 
            this.GoToNextHit.Enabled = false;
            this.GoToNextHit.Location = new System.Drawing.Point(84, 3);
            this.GoToNextHit.Name = "GoToNextHit";
            this.GoToNextHit.Size = new System.Drawing.Size(75, 23);
            this.GoToNextHit.TabIndex = 8;
            this.GoToNextHit.Text = "Next Result";
            this.GoToNextHit.UseVisualStyleBackColor = true;
            this.GoToNextHit.Click += new System.EventHandler(this.GoToNextHit_Click);
            // 
            // tableLayoutPanel1Inner
            // 
            this.tableLayoutPanel1Inner.ColumnCount = 1;
            this.tableLayoutPanel1Inner.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1Inner.Controls.Add(this.splitContainer2, 0, 0);
            this.tableLayoutPanel1Inner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1Inner.Location = new System.Drawing.Point(3, 68);
            this.tableLayoutPanel1Inner.Name = "tableLayoutPanel1Inner";
            this.tableLayoutPanel1Inner.RowCount = 1;
            this.tableLayoutPanel1Inner.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1Inner.Size = new System.Drawing.Size(504, 568);
            this.tableLayoutPanel1Inner.TabIndex = 9;
            this.tableLayoutPanel1Inner.Paint += new System.Windows.Forms.PaintEventHandler(this.tableLayoutPanel1Inner_Paint);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(3, 3);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.lyricsViewControl1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.lyricsTextBox);
            this.splitContainer2.Size = new System.Drawing.Size(498, 562);
            this.splitContainer2.SplitterDistance = 176;
            this.splitContainer2.TabIndex = 0;
            // 
            // lyricsViewControl1
            // 
            this.lyricsViewControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lyricsViewControl1.Location = new System.Drawing.Point(0, 0);
            this.lyricsViewControl1.Name = "lyricsViewControl1";
            this.lyricsViewControl1.Size = new System.Drawing.Size(498, 176);
            this.lyricsViewControl1.TabIndex = 18;
            this.lyricsViewControl1.Text = "lyricsViewControl1";
            // 
            // lyricsTextBox
            // 
            this.lyricsTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lyricsTextBox.Location = new System.Drawing.Point(0, 0);
            this.lyricsTextBox.Multiline = true;
            this.lyricsTextBox.Name = "lyricsTextBox";
            this.lyricsTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.lyricsTextBox.Size = new System.Drawing.Size(498, 382);
            this.lyricsTextBox.TabIndex = 4;
            // 
            // tableLayoutPanelOuter
            // 
            this.tableLayoutPanelOuter.ColumnCount = 1;
            this.tableLayoutPanelOuter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelOuter.Controls.Add(this.flowLayoutPanel1, 0, 1);
            this.tableLayoutPanelOuter.Controls.Add(this.tableLayoutPanel1Inner, 0, 2);
            this.tableLayoutPanelOuter.Controls.Add(this.splitContainer1, 0, 0);
            this.tableLayoutPanelOuter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelOuter.Location = new System.Drawing.Point(0, 49);
            this.tableLayoutPanelOuter.Name = "tableLayoutPanelOuter";
            this.tableLayoutPanelOuter.RowCount = 3;
            this.tableLayoutPanelOuter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanelOuter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.tableLayoutPanelOuter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelOuter.Size = new System.Drawing.Size(510, 639);
            this.tableLayoutPanelOuter.TabIndex = 10;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.searchForLyrics);
            this.flowLayoutPanel1.Controls.Add(this.GoToNextHit);
            this.flowLayoutPanel1.Controls.Add(this.openFilterEditor);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 32);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(504, 30);
            this.flowLayoutPanel1.TabIndex = 8;
            // 
            // openFilterEditor
            // 
            this.openFilterEditor.Location = new System.Drawing.Point(165, 3);
            this.openFilterEditor.Name = "openFilterEditor";
            this.openFilterEditor.Size = new System.Drawing.Size(75, 23);
            this.openFilterEditor.TabIndex = 17;
            this.openFilterEditor.Text = "Filter Editor";
            this.openFilterEditor.UseVisualStyleBackColor = true;
            this.openFilterEditor.Click += new System.EventHandler(this.openFilterEditor_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(3, 3);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.LyricsTitleText);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.textAdditionalSearchString);
            this.splitContainer1.Size = new System.Drawing.Size(504, 23);
            this.splitContainer1.SplitterDistance = 373;
            this.splitContainer1.TabIndex = 10;
            // 
            // LyricsTitleText
            // 
            this.LyricsTitleText.Dock = System.Windows.Forms.DockStyle.Top;
            this.LyricsTitleText.Location = new System.Drawing.Point(0, 0);
            this.LyricsTitleText.Name = "LyricsTitleText";
            this.LyricsTitleText.Size = new System.Drawing.Size(373, 20);
            this.LyricsTitleText.TabIndex = 8;
            // 
            // textAdditionalSearchString
            // 
            this.textAdditionalSearchString.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textAdditionalSearchString.Location = new System.Drawing.Point(0, 0);
            this.textAdditionalSearchString.Name = "textAdditionalSearchString";
            this.textAdditionalSearchString.Size = new System.Drawing.Size(127, 20);
            this.textAdditionalSearchString.TabIndex = 0;
            // 
            // AuthorsDataSet
            // 
            this.AuthorsDataSet.DataSetName = "NewDataSet";
            // 
            // timerBackgroundSrv
            // 
            this.timerBackgroundSrv.Enabled = true;
            this.timerBackgroundSrv.Interval = 1000;
            this.timerBackgroundSrv.Tick += new System.EventHandler(this.timerBackgroundSrv_Tick);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(510, 710);
            this.Controls.Add(this.tableLayoutPanelOuter);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.Text = "HyperLyrics";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.tableLayoutPanel1Inner.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.Panel2.PerformLayout();
            this.splitContainer2.ResumeLayout(false);
            this.tableLayoutPanelOuter.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.AuthorsDataSet)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.Button searchForLyrics;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.Button GoToNextHit;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1Inner;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelOuter;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Data.DataSet AuthorsDataSet;
        /// <summary>
        /// Its interval and Tick handler are set in the constructor rather than in the designer
        /// code.
        /// </summary>
        private System.Windows.Forms.Timer timerFast;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.SplitContainer splitContainer1;
       /// <summary>
       /// Shows the cleaned title and is read as the search text, so editing it changes the next
       /// search until the next title change overwrites it.
       /// </summary>
       private System.Windows.Forms.TextBox LyricsTitleText;
        private System.Windows.Forms.TextBox textAdditionalSearchString;
        private System.Windows.Forms.Button openFilterEditor;
        private System.Windows.Forms.TextBox lyricsTextBox;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private System.Windows.Forms.Timer timerBackgroundService;
        private System.Windows.Forms.ToolStripMenuItem configToolStripMenuItem;
        private LyricsViewControl lyricsViewControl1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.ToolStripStatusLabel toolStripInfoText;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearTimestampsToolStripMenuItem;
        private System.Windows.Forms.Timer timerBackgroundSrv;
        private System.Windows.Forms.ToolStripMenuItem debugOutputToolStripMenuItem;
}	
}
