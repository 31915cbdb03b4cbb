/*
 * Holds lyrics as a list of timed text entries and converts between that list and two text forms.
 * ParseFromText reads bracketed minute:second stamps, and CreateFromTextAndKas pairs plain lyric
 * lines with a .kas time-code string. Each of these clears the shared list and rebuilds it, so one
 * call replaces whatever the other produced. ToString, WriteToLrcFile, DeleteTimeStamps and
 * HasTimeStamps all read that same list. ToString writes stamps only when HasTimeStamps reports
 * some, and it treats each time as seconds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows;
using System.Windows.Forms;


namespace HyperLyrics
{
    public class Lyrics3v2
    {
        private List<timedLyricsString> myData = new List<timedLyricsString>();

        /// <summary>
        /// The setter stores the caller's list itself, not a copy, so later Clear and Add calls
        /// here also change that list.
        /// </summary>
        public List<timedLyricsString> Data
        {
            set { myData = value; }
            get { return myData; }
        }

        /// <summary>
        /// Matches one or more digits, a colon, one or more digits and an optional dot with any
        /// digits, all inside square brackets, e.g. [1:23.45] or [12:05]; the search starts at pos,
        /// and a failed Match has Success false.
        /// </summary>
        public static Match FindNextTimestamp(string text, int pos)
        {
            Regex timestampRegex = new Regex(@"[\[][0-9][0-9]*[:][0-9][0-9]*([.][0-9]*)?[\]]", RegexOptions.Multiline);           


            return timestampRegex.Match(text, pos);
        }


        /// <summary>
        /// Strips the brackets, splits on the colon and adds minutes times 60 to the seconds, which
        /// are read with the invariant culture so the dot is the decimal separator; e.g. [1:23.5]
        /// gives 60 + 23.5 = 83.5.
        /// </summary>
        private double ConvertMatchToSeconds(Match timestampMatch)
        {

            string tstampWithBrackets = timestampMatch.Value;
            string tstamp = tstampWithBrackets.Substring(1, tstampWithBrackets.Length - 2);
            string[] minutesAndSeconds = tstamp.Split(new string[] { ":" }, StringSplitOptions.None);
            int min = Convert.ToInt32(minutesAndSeconds[0]);
            return (min * 60) + Convert.ToDouble(minutesAndSeconds[1], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Each pass takes the text after the current stamp run and gives it the time of the stamp
        /// found at parsePos; text before any stamp gets time 0. Stacked stamps copy the line:
        /// [0:01][0:02]Hello[0:03]World yields Hello at 1, Hello at 2 and World at 3. Returns the
        /// entry count.
        /// </summary>
        public int ParseFromText(string text)
        {           
           
                myData.Clear();

                int parsePos = 0;
                Match firstTimestampMatch = null;

                parsePos = 0;
                Match nextTimestampMatch = null;
                do
                {

                    int nextTextStart = parsePos;

                    if (parsePos != -1)
                    {
                        // Skips stamps sitting directly at nextTextStart so the slice begins after
                        // a stacked run; on the first pass (parsePos 0) it stops at the first
                        // stamp even at index 0.
                        do
                        {
                            nextTimestampMatch = FindNextTimestamp(text, nextTextStart);
                            if (nextTimestampMatch.Success)
                            {
                                if ((nextTimestampMatch.Index != nextTextStart) || (parsePos == 0))
                                    break;
                                else
                                    nextTextStart = nextTimestampMatch.Index + nextTimestampMatch.Length;
                            }
                            else
                            {
                                break;
                            }
                        }
                        while (nextTextStart != -1);
                    }

                    // The text starts after the timestamps skipped above, up to the next one or the end.
                    int startSubstring = nextTextStart;
                    int endSubstring;
                    if (nextTimestampMatch.Success)
                    {
                        endSubstring = nextTimestampMatch.Index;
                    }
                    else
                    {
                        endSubstring = text.Length;
                    }
                    string t = text.Substring(startSubstring, (endSubstring - startSubstring));
                    // Only one leading space is removed, matching the single space ToString writes
                    // after each stamp.
                    if ((t.Length > 0) && (t[0] == ' '))
                    {
                        t = t.Remove(0, 1);
                    }
                                        
                    // Empty slices, such as the gap before a stamp at index 0 or between stacked
                    // stamps, add no entry.
                    if (t.Length > 0)
                    {
                        double time = 0;
                        if (firstTimestampMatch != null)
                        {
                            time = ConvertMatchToSeconds(firstTimestampMatch);
                        }

                        myData.Add(new timedLyricsString(time, t));

                    }
                    // Searching again from parsePos picks the stamp just before the next slice,
                    // which inside a stacked run is the next stamp of that run.
                    firstTimestampMatch = FindNextTimestamp(text, parsePos);

                    if (firstTimestampMatch.Success)
                    {
                        parsePos = firstTimestampMatch.Index + firstTimestampMatch.Length;


                    }



                    else
                        parsePos = -1;


                }
                while (parsePos != -1);

                // List.Sort uses timedLyricsString's own comparison and is unstable, so entries
                // that compare equal may swap.
                myData.Sort();                             

                return myData.Count;
        }

        static string GetFirstTwoLetters(string str)
        {
            int i = 0;
            char[] c = new char[2];



            foreach (char s in str)
            {
                if (Char.IsLetter(s))
                {
                    c[i] = s;
                    i++;
                }

                if (i >= 2)
                    break;

            }

            return new string(c);
        }

        /// <summary>
        /// One .kas record: its time, the two start letters it expects and its matched lyric line,
        /// which is -1 until matched.
        /// </summary>
        struct KASNode
        {
            public double time;
            public string startChars;

            public int associatedLineNumber;

            public KASNode(double time, string startChars)
            {
                this.time = time;
                this.startChars = startChars;
                associatedLineNumber = -1;
            }
        }


        /// <summary>
        /// Decodes every 4-char record into a node, ties the nodes to lyric lines, then groups the
        /// lines into blocks that each start at a line owning a node. Leaves the list empty when
        /// there are no records or no node matches a line; kasData without a ';' throws at
        /// kasLines[1].
        /// </summary>
        public void CreateFromTextAndKas(string[] lyricsLines, string kasData)
        {

            // The .kas data is <title>;<timestamped_lyrics>;<style>, so field 1 holds the time codes.
            string[] kasLines = kasData.Split(new char[] { ';' });
            
            int numLinesKAS = kasLines[1].Length/4;
            int numTimestampsRead = 0;
            KASNode[] nodes = new KASNode[numLinesKAS];

            int wrapCount = 0;
            int parse = 0;
            int matchedLine = 0;
            double time = 0;
            double lastTime = 0;

            myData.Clear();


            while ((parse + 4) <= kasLines[1].Length)
            {
                string timeChars = kasLines[1].Substring(parse, 2);
                string startChars = kasLines[1].Substring(parse + 2, 2);
                // Each char counts as its code minus 64, and the value is the high char times 64
                // plus the low char, divided by 5; e.g. "AB" gives (1*64+2)/5 = 13.2.
                int highValue = timeChars[0] - 64;
                int lowValue = timeChars[1] - 64;
                time = ((highValue * 64) + lowValue) / 5.0;               
            
                // A decrease counts as a wrap, and each wrap adds (4096+64)/5, which integer
                // division makes 832, to every later node.
                if (time < lastTime)
                {
                    wrapCount++;
                }
                lastTime = time;
                double nodeTime = time + wrapCount * (4096 + 64) / 5;
                nodes[numTimestampsRead] = new KASNode(nodeTime, startChars);

                numTimestampsRead++;


                parse += 4;
            }

            if (numTimestampsRead == 0)
                return;

                matchedLine = -1;
                int j;
                // Anchor search: the first node whose start letters begin any line's first two
                // letters, compared case-insensitively; nodes before it keep line -1.
                for (j = 0; (matchedLine == -1) && (j < nodes.Length); j++)
                {
                    for (int i = 0; i < lyricsLines.Length; i++)
                    {
                        string lineStartLetters = GetFirstTwoLetters(lyricsLines[i]);

                        if (lineStartLetters.ToLower().StartsWith(nodes[j].startChars.ToLower()))
                        {
                            matchedLine = i;
                            nodes[j].associatedLineNumber = i;
                            break;
                        }


                    }
                }

                if (matchedLine == -1)
                    return;

           
            // The nodes after the anchor (j is one past it) are searched up to five lines ahead of
            // the last matched line, then one line back; when neither hits, the node is tied to the
            // same line as the previous node.
            for (int i = j; i < numTimestampsRead; i++)
            {
                int offset = 0;
                bool found = false;

                for (offset = 1; offset < 6; offset++)
                {
                    int lyricIndex = matchedLine + offset;

                    if (lyricIndex < lyricsLines.Length)
                    {
                        string lineStartLetters = GetFirstTwoLetters(lyricsLines[lyricIndex]);

                        if (lineStartLetters.ToLower().StartsWith(nodes[i].startChars.ToLower()))
                        {
                            matchedLine += offset;
                            found = true;
                            break;
                        }
                    }

                }
                if (!found)
                {
                    // This check uses the whole line with its spaces removed rather than its first
                    // two letters, so a line that opens with punctuation will not match.
                    for (offset = 1; offset < 2; offset++)
                    {
                        if ((matchedLine - offset) < 0)
                            break;

                        string lineWithoutSpaces = lyricsLines[matchedLine - offset].Replace(" ", null);
                        if (lineWithoutSpaces.ToLower().StartsWith(nodes[i].startChars.ToLower()))
                        {
                            matchedLine -= offset;
                            found = true;
                            break;
                        }
                    }
                }      

                // A node that is not found keeps the last matched line, so several nodes can share
                // one line.
                nodes[i].associatedLineNumber = matchedLine;
            }

            // When several nodes share a line, the later one overwrites the earlier, so the block
            // takes the last node's time.
            int[] nodeIndexByLyricLine = new int[lyricsLines.Length];
            for ( int i = 0; i < nodeIndexByLyricLine.Length; i++)
                nodeIndexByLyricLine[i] = -1;

            for (int i = 0; i < nodes.Length; i++)
            {
                int nlIndex = nodes[i].associatedLineNumber;
                if ( nlIndex >= 0 )
                    nodeIndexByLyricLine[nlIndex] = i;
            }

            // based on that, construct the new `myData'
            int curNodeIndex = -1;
            int lastFoundNodeIndex = -1;
           
                string curString = "";
                // Trace: L0 (no node), L1 (time 10), L2, L3 (time 20) give L0 at 0, L1+L2 at 10
                // and L3 at 20, and each line keeps a trailing newline.
                for (int i = 0; i < lyricsLines.Length; i++)
                {
                    curNodeIndex = nodeIndexByLyricLine[i];
                    // Line 0 never closes a block but opens the first one, taking its node's time
                    // if it has one; text before a first timed line further down takes time 0.
                    if (i == 0) lastFoundNodeIndex = curNodeIndex;
                    if ((i > 0) && (curNodeIndex >= 0))
                    {
                        double timeStamp;
                        if (lastFoundNodeIndex == -1)
                        {
                            timeStamp = 0;
                        }
                        else
                        {
                            timeStamp = nodes[lastFoundNodeIndex].time;
                        }
                        myData.Add(new timedLyricsString(timeStamp, curString));
                        curString = "";
                        lastFoundNodeIndex = curNodeIndex;
                    }

                    curString += lyricsLines[i] + Environment.NewLine;
                }
                double lastTimeStamp = (lastFoundNodeIndex == -1) ? 0 : nodes[lastFoundNodeIndex].time;
                myData.Add(new timedLyricsString(lastTimeStamp, curString));
         
        }


        /// <summary>
        /// Without stamps it returns only the first entry's text. With stamps it writes [m:ss.s]
        /// for each entry, plus a space unless the text starts with one, e.g. 83.5 gives [1:23.5].
        /// </summary>
        public override string ToString()
        {
            string result = "";
            if (!HasTimeStamps())
            {
 
                if (myData.Count != 0)
                {
                    result = myData[0].text;
                }
             
                 return result;

            }

            foreach (timedLyricsString tls in myData)
            {
                int minutes = (int)(tls.time / 60);
                double seconds = tls.time - (minutes * 60); // remaining seconds
                result += "[" + minutes + ":" + seconds.ToString("00.0", CultureInfo.InvariantCulture) + "]";
                if (tls.text[0] != ' ')
                    result += " ";
                result += tls.text;
            }
            return result;
        }

        /// <summary>
        /// Encoding.Unicode writes UTF-16 little-endian with a byte-order mark, and any existing
        /// file is replaced.
        /// </summary>
        public void WriteToLrcFile(string fileName)
        {
            File.WriteAllText(fileName, ToString(),Encoding.Unicode);
        }

        /// <summary>
        /// Joins the texts in list order with no separator, then keeps a single entry at time 0,
        /// which HasTimeStamps reports as untimed.
        /// </summary>
        public void DeleteTimeStamps()
        {
            string lyricsText = "";
            foreach (timedLyricsString tls in myData)
            {
                lyricsText += tls.text;
            }
            myData.Clear();
            myData.Add(new timedLyricsString(0, lyricsText));            
        }

		 
		public bool HasTimeStamps()
		{
			// if there is more than one entry, there certainly are timestamps
			if ( myData.Count > 1 ) 
				return true;
			
			// if there is one entry with a non-zero time, we are sure there are timestamps
			if ( myData.Count == 0 ) 
				return false;
			if ( myData[0].time != 0 ) 
				return true;
			
			// A single entry at time 0 counts as untimed, so text whose only stamp is [0:00] is
			// written back by ToString as plain text.
			return false;
		}

    }
}
