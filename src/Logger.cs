/*
 * Appends timestamped lines to a single static log path, writes nothing while that path is empty
 * and silently drops any I/O error.
 */
using System;
using System.IO;

namespace NapsterScrobbler
{
	public class Logger 
	{
		static string logfile = "";

        public static string Logfile
        {
            get { return Logger.logfile; }
            set 
            {
                if (logfile != value)
                {
                    // The notice goes to the old file, because the field still holds the previous
                    // path here; it is dropped when that path was empty.
                    writeToLog(logfile, "Logfile changed");
                }
                logfile = value;
            }
        }

        public static void writeToLog(string logLine)
        {
            writeToLog(logfile, logLine);
        }

		private static void writeToLog(string filename, string logLine)
		{
            if (logfile == "")
            {
                return;
            }
			try
			{
				FileStream f = new FileStream(filename, FileMode.OpenOrCreate, FileAccess.Write);
				StreamWriter s = new StreamWriter(f);
				// OpenOrCreate positions the stream at the start, so seeking to the end is what
				// makes each line an append.
				s.BaseStream.Seek(0,SeekOrigin.End);
				s.WriteLine(DateTime.Now.ToShortDateString() + ", " + DateTime.Now.ToLongTimeString() + " - " + logLine );
				s.Flush();
				s.Close();
				f.Close();
			}
			catch
			{
			}
		}
	}
}
