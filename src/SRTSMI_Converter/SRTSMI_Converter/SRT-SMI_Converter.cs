/*
 * Converts subtitle files between SubRip (SRT) and SAMI (SMI) text. RunConverting works out the
 * format from the file's first non-empty line through ValidExtension, makes sure the output folder
 * exists, then calls SRTtoSMI or SMItoSRT. Each converter parses its input line by line with a
 * small state machine into the shared SubData list, which it clears first, and then writes the
 * other format into the chosen folder as UTF-8 under the same base file name. Times are held as
 * whole milliseconds from the start of the video.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;


namespace SRTSMI_Converter
{
    /// <summary>
    /// Format found by ValidExtension; None makes RunConverting throw.
    /// </summary>
    enum SubType
    {
        SMI =1,
        SRT =2,
        None =3
    }

    /// <summary>
    /// Parser states for SRTtoSMI: InitialPosition waits for the first cue number, Time expects the
    /// arrow line, Text gathers caption lines until the next number.
    /// </summary>
    enum SRTconvState
    {
        InitialPosition =0,
        Number = 1,
        Time = 2,
        Text = 3
    }

    /// <summary>
    /// Parser states for SMItoSRT: FindSync looks for a SYNC tag and its start time, FindP skips
    /// the P tag that follows, FindContent collects caption text up to the next SYNC.
    /// </summary>
    enum SMIConvState
    {
        FindSync =0,
        FindP =1,
        FindContent =2
    }
    /// <summary>
    /// One cue: StartTime and EndTime in milliseconds, Num the cue number, Text the caption with
    /// line breaks in the notation of the format being written.
    /// </summary>
    struct SubtitleData
    {
        public Int32 StartTime;
        public Int32 EndTime;
        public Int32 Num;
        public String Text;
        public String Class;
    }
    class SRTSMIConverter
    {

        /// <summary>
        /// Cues of the current conversion; as a field it lets one converter instance serve many
        /// files, which is why each converter clears it before parsing.
        /// </summary>
        List<SubtitleData> SubData = new List<SubtitleData>();

        public SRTSMIConverter()
        {
        }
        /// <summary>
        /// Returns whatever the chosen converter returns; the converters shown return true when
        /// they finish, so problems reach the caller as exceptions.
        /// </summary>
        public Boolean RunConverting(String fpath,String dpath)
        {
            Boolean _result;
            SubType subExt = this.ValidExtension(fpath);

            // Creating the folder here gives the writers in both converters a directory to write
            // into.
            if (!Directory.Exists(dpath))
            {
                Directory.CreateDirectory(dpath);
            }

            if (subExt == SubType.SRT)
            {
                _result = this.SRTtoSMI(fpath, dpath);
            }
            else if (subExt == SubType.SMI)
            {
                _result = this.SMItoSRT(fpath, dpath);
            }
            else
            {
                // Files of neither format end here; Window1 catches this and shows the message for
                // that file.
                throw new Exception("this is not SMI or SRT");
            }

            return _result;
        }

        /// <summary>
        /// Parses the SRT cues into SubData, then writes them as a SAMI document with one caption
        /// class.
        /// </summary>
        public Boolean SRTtoSMI(String fpath,String folder)
        {
            SubData.Clear();
            

            // Input is read with the system default code page while output is written as UTF-8.
            using (StreamReader sr = new StreamReader(fpath, Encoding.Default))
            {
                String line;
                SubtitleData sd = new SubtitleData() ;
                SRTconvState SRTState = SRTconvState.InitialPosition;
                Int32 _num;

                String[] colonArray;
                String[] _time;
                String timevalue;
                int i, j;
                do
                {
                    line = sr.ReadLine();


                    // Blank lines only separate cues; continue jumps to the loop condition, so
                    // they never change the state.
                    if (line.Length == 0)
                        continue;

                    switch (SRTState)
                    {
                        case SRTconvState.InitialPosition:
                            {
                                // Lines before a cue number of exactly 1 are ignored; parsing
                                // starts there.
                                if (Int32.TryParse(line, out _num) && _num == 1)
                                {
                                    sd.Num = 1;
                                    SRTState = SRTconvState.Time;
                                }
                                break;
                            }
                        case SRTconvState.Time:
                            {
                                if (line.Contains("-->"))
                                {
                                    _time = line.Split(new String[] { "-->"}, StringSplitOptions.RemoveEmptyEntries);
                                    if (_time.Length == 2)
                                    {


                                        // A count of 4 keeps at most four fields: "00:01:23,456 "
                                        // gives 00, 01, 23 and "456 ", Int32.Parse accepts the
                                        // surrounding spaces, and the sum is 0 + 60000 + 23000 +
                                        // 456 = 83456 ms.
                                        colonArray = _time[0].Split(new Char[] { ':', ',' }, 4, StringSplitOptions.RemoveEmptyEntries);
                                        for (i = 0; i < colonArray.Length; i++)
                                        {
                                            timevalue = colonArray[i];

                                            if (i == 0)
                                            {
                                                // Times accumulate with +=, which depends on sd
                                                // being a fresh struct with zero times for each cue.
                                                sd.StartTime += (Int32.Parse(timevalue) * 60 * 60 * 1000); //hour
                                            }
                                            else if (i == 1)
                                            {
                                                sd.StartTime += (Int32.Parse(timevalue) * 60 * 1000); //min
                                            }
                                            else if (i == 2)
                                            {
                                                sd.StartTime += (Int32.Parse(timevalue) * 1000); //sec
                                            }
                                            else if (i == 3)
                                            {
                                                sd.StartTime += Int32.Parse(timevalue); //ms
                                            }

                                        }

                                        // The end time has the same layout; the space after the
                                        // arrow is tolerated in the same way.
                                        colonArray = _time[1].Split(new Char[] { ':', ',' }, 4, StringSplitOptions.RemoveEmptyEntries);
                                        for (j = 0; j < colonArray.Length; j++)
                                        {
                                            timevalue = colonArray[j];

                                            if (j == 0)
                                            {
                                                sd.EndTime += (Int32.Parse(timevalue) * 60 * 60 * 1000); //hour
                                            }
                                            else if (j == 1)
                                            {
                                                sd.EndTime += (Int32.Parse(timevalue) * 60 * 1000); //min
                                            }
                                            else if (j == 2)
                                            {
                                                sd.EndTime += (Int32.Parse(timevalue) * 1000); //sec
                                            }
                                            else if (j == 3)
                                            {
                                                sd.EndTime += Int32.Parse(timevalue); //ms
                                            }

                                        }

                                        SRTState = SRTconvState.Text;
                                    }
                                    else
                                    {
                                        SRTState = SRTconvState.Number;
                                    }
                                }
                                break;
                            }

                        case SRTconvState.Text:
                            {
                                // Any line that parses as an integer is taken as the next cue's
                                // number: the finished cue is stored, a new one started, and a
                                // time line is expected next.
                                if (Int32.TryParse(line, out _num))
                                {
                                    SubData.Add(sd);
                                    sd = new SubtitleData();
                                    sd.Num = _num;
                                    SRTState = SRTconvState.Time;
                                }
                                else
                                {
                                    // Caption lines are joined with the SAMI line break <br>, with
                                    // nothing in front of the first line.
                                    sd.Text += (sd.Text == null) ? line : "<br>" + line;
                                }
                                break;
                            }
                    }


                } while (sr.EndOfStream == false);

                // The last cue has no following number to store it, so it is added after the loop.
                SubData.Add(sd);

                StringBuilder sb = new StringBuilder();
                // The header defines the P style and the ENCC class that every SYNC block below
                // refers to.
                sb.Append("<SAMI>\r\n<HEAD>\r\n<TITLE>http://subtitle-tools.example Misalor SRT converter</TITLE>\r\n<STYLE TYPE=\"text/css\">\r\n<!--\r\nP { margin-left:2pt; margin-right:2pt; margin-bottom:1pt;\r\n    margin-top:1pt; font-size:20pt; text-align:center;\r\n    font-family:Arial, Sans-serif; font-weight:bold; color:white;\r\n    }\r\n.ENCC {Name: English; lang:en-US; SAMI_TYPE: CC;}-->\r\n</STYLE>\r\n</HEAD>\r\n<BODY>");
                sb.AppendLine();
                foreach (SubtitleData d in SubData)
                {
                    // Cues whose text is exactly one space are left out.
                    if (d.Text != " ")
                    {
                        // Each cue becomes two SYNC blocks: one at StartTime showing the text and
                        // one at EndTime with &nbsp; to blank the caption, e.g. 83456 and 85000
                        // for a cue timed 00:01:23,456 --> 00:01:25,000.
                        sb.Append("<SYNC Start=" + d.StartTime + "><P Class=ENCC>\r\n" + d.Text);
                        sb.AppendLine();

                        sb.Append("<SYNC Start=" + d.EndTime + "><P Class=ENCC>&nbsp;");
                        sb.AppendLine();
                    }
                }
                sb.Append("</BODY>\r\n</SAMI>");

                // The output keeps the input's base name with .smi and overwrites an existing file
                // of that name.
                String savepath = folder + "\\" + Path.GetFileNameWithoutExtension(fpath) + ".smi";
                using (StreamWriter sw = new StreamWriter(savepath, false, Encoding.UTF8))
                {
                    sw.Write(sb.ToString());
                    sw.Close();
                }
            }

            return true;
        }

        /// <summary>
        /// Parses SAMI markup whose tags may share or span lines by keeping unconsumed text in a
        /// buffer and consuming it state by state, then writes numbered SRT cues.
        /// </summary>
        public Boolean SMItoSRT(String fpath, String folder)
        {
            SubData.Clear();

            using (StreamReader sr = new StreamReader(fpath, Encoding.Default))
            {
                String line = "";
                // Holds the not yet consumed text of the current line; a new line is read only
                // when it is empty, so a line with several tags is worked through over several
                // passes.
                StringBuilder sb = new StringBuilder();
                SubtitleData subd = new SubtitleData();
                SubtitleData subd_prev = new SubtitleData();
                SMIConvState SMIState = SMIConvState.FindSync;

                do
                {
                    if (sb.Length == 0)
                    {
                        line = sr.ReadLine();
                        sb.Append(line);
                    }
                    
                    else
                    {
                        Int32 _startpoint, _endpoint;
                        String timevalue;
                        Int32 _tv;
                        switch (SMIState)
                        {
                            case SMIConvState.FindSync:
                                {
                                    // Only the start time is read; the text between start= and the
                                    // closing > goes through \d+, so a quoted value such as "1500"
                                    // still gives 1500, and no digits leave _tv at 0.
                                    if (sb.ToString().ToLower().Contains("<sync"))
                                    {
                                        _startpoint = sb.ToString().ToLower().IndexOf("start=", StringComparison.CurrentCultureIgnoreCase);
                                        _endpoint = sb.ToString().IndexOf(">", _startpoint, StringComparison.CurrentCultureIgnoreCase);

                                        // The offset 6 is the length of "start=".
                                        timevalue = sb.ToString().Substring(_startpoint + 6, _endpoint - (_startpoint + 6));
                                        Int32.TryParse(Regex.Match(timevalue, @"\d+").Value, out _tv);

                                        subd.StartTime = _tv;

                                        _startpoint = sb.ToString().ToLower().IndexOf("<sync");
                                        // Deletes from <sync through its >, leaving whatever
                                        // follows, such as the P tag, in the buffer for FindP.
                                        sb.Remove(_startpoint, _endpoint + 1 - _startpoint);

                                        // Each SYNC ends the previous cue 10 ms before its own
                                        // start: a SYNC at 5000 gives the previous cue EndTime
                                        // 4990. SubtitleData is a struct, so the changed copy must
                                        // be written back, here by removing and reinserting at the
                                        // same index.
                                        if (SubData.Count > 0)
                                        {
                                            Int32 _count = SubData.Count;
                                            subd_prev = SubData[_count - 1];
                                            subd_prev.EndTime = (subd.StartTime - 10);
                                            SubData.RemoveAt(_count - 1);
                                            SubData.Insert(_count - 1, subd_prev);
                                        }
                                        SMIState = SMIConvState.FindP;
                                    }
                                    else
                                    {
                                        // A buffer without a SYNC tag is dropped whole, so text
                                        // before the first SYNC, such as the header, never reaches
                                        // a cue.
                                        sb.Remove(0, sb.Length);
                                    }
                                    break;
                                }
                            case SMIConvState.FindP:
                                {
                                    // The P tag is removed up to its >, so what follows on the
                                    // line is left as caption text.
                                    if (sb.ToString().ToLower().Contains("<p"))
                                    {
                                        _startpoint = sb.ToString().ToLower().IndexOf("<p", StringComparison.CurrentCultureIgnoreCase);
                                        _endpoint = sb.ToString().IndexOf(">", _startpoint, StringComparison.CurrentCultureIgnoreCase);

                                        sb.Remove(_startpoint, _endpoint + 1 - _startpoint);
                                        SMIState = SMIConvState.FindContent;
                                    }
                                    else
                                    {
                                        sb.Remove(0, sb.Length);
                                    }
                                    break;
                                }
                            case SMIConvState.FindContent:
                                {
                                    if (sb.ToString().ToLower().Contains("<sync"))
                                    {
                                        _startpoint = sb.ToString().ToLower().IndexOf("<sync");
                                        // Text before the next SYNC finishes the cue; the SYNC
                                        // stays in the buffer for FindSync on the next pass.
                                        subd.Text += sb.ToString(0, _startpoint);
                                        sb.Remove(0, _startpoint);
                                        // Numbers follow list position, so the source's own
                                        // numbering plays no part.
                                        subd.Num = SubData.Count + 1;

                                        // The four spellings of the SAMI break become CRLF, the
                                        // line break SRT captions use.
                                        if ( (subd.Text.ToLower().Contains("<br>")) || (subd.Text.ToLower().Contains("<br/>")) )
                                        {
                                            subd.Text = subd.Text.Replace("<br>", "\r\n");
                                            subd.Text = subd.Text.Replace("<BR>", "\r\n");
                                            subd.Text = subd.Text.Replace("<br/>", "\r\n");
                                            subd.Text = subd.Text.Replace("<BR/>", "\r\n");
                                        }


                                        // &nbsp; becomes a space, so a blanking SYNC block holding
                                        // only &nbsp; turns into a cue whose text is one space,
                                        // the same text SRTtoSMI leaves out.
                                        subd.Text = subd.Text.Replace("&nbsp;", " ");
                                        SubData.Add(subd);
         
                                        subd = new SubtitleData();
                                        SMIState = SMIConvState.FindSync;
                                    }
                                    else
                                    {
                                        // Buffers are appended with no separator, so a caption
                                        // spread over source lines is joined directly.
                                        subd.Text += sb.ToString();                                        
                                        sb.Remove(0, sb.Length);
                                    }
                                    break;
                                }
                        }
                    }

                } while (sr.EndOfStream == false);

                // The cue still open at end of file has no later SYNC, so it ends 5000 ms after
                // its start.
                subd.Num = SubData.Count + 1;
                subd.EndTime = 5000 + subd.StartTime;

                // The closing </BODY> and </SAMI> tags, matched in upper case, were collected into
                // this text and become spaces; ?? covers a cue that got no text.
                subd.Text = Regex.Replace(subd.Text ?? String.Empty, "</BODY>", " ");
                subd.Text = Regex.Replace(subd.Text, "</SAMI>", " ");
                subd.Text = subd.Text.Replace("&nbsp;", " ");

                SubData.Add(subd);

            }
            StringBuilder sbsrt = new StringBuilder();

            foreach (SubtitleData d in SubData)
            {
                sbsrt.AppendLine(d.Num.ToString());
                TimeSpan t = TimeSpan.FromMilliseconds(d.StartTime);
                // The format prints seven fraction digits and dropping the last four keeps
                // milliseconds: 83456 ms gives 00:01:23.4560000, then 00:01:23.456, and the dot
                // becomes the SRT comma.
                String _time = t.ToString(@"hh\:mm\:ss\.fffffff");
                _time = _time.Remove(_time.Length - 4);

                TimeSpan t2 = TimeSpan.FromMilliseconds(d.EndTime);
                String _time2 = t2.ToString(@"hh\:mm\:ss\.fffffff");
                _time2 = _time2.Remove(_time2.Length - 4);

                sbsrt.AppendLine(_time.Replace('.',',') + " --> " + _time2.Replace('.', ',') );

                sbsrt.AppendLine(d.Text);
                sbsrt.AppendLine("");
            }

            // The output keeps the input's base name with .srt and overwrites an existing file of
            // that name.
            String savepath = folder + "\\" + Path.GetFileNameWithoutExtension(fpath) + ".srt";
            using (StreamWriter sw = new StreamWriter(savepath, false, Encoding.UTF8))
            {
                sw.Write(sbsrt.ToString());
                sw.Close();
            }

            return true;
        }

        /// <summary>
        /// Decides the format by content, not file extension: after skipping empty lines, a line
        /// starting with &lt;Sami in any case means SMI and one starting with 1, the first SRT cue
        /// number, means SRT.
        /// </summary>
        public SubType ValidExtension(String fpath)
        {
            using (StreamReader sr = new StreamReader(fpath))
            {
                String line;
                do
                {
                    line = sr.ReadLine();
                } while (line.Length == 0 && sr.EndOfStream == false);

                if (line.StartsWith("<Sami", StringComparison.CurrentCultureIgnoreCase))
                {
                    return SubType.SMI;
                }
                else if (line.StartsWith("1"))
                {
                    return SubType.SRT;
                }
                
                return SubType.None;
            }
        }


    }//class SRTSMIConverter
}
