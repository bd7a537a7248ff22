/*
 * Writes the program's text logs and keeps a resume table, all in one folder on the Desktop. Error
 * and saving lines go through Append, which creates the folder first and turns any failure into a
 * false result. The info file maps a key to a message number, one tab-separated entry a line. Each
 * public info method takes the shared lock, makes sure the file exists, reads the whole file into
 * a dictionary and, after a change, writes it back whole.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MacMBoxExport
{
    /// <summary>
    /// The program's logs, under Desktop/PRODUCTROOTDIR/PRODUCTNAMEDIR: the error log, the saving
    /// log that "Show Report" opens, and the resume-info file of the IMAP-to-Exchange copy.
    /// </summary>
    public static class LogDll
    {
        /// <summary>
        /// One lock for every file operation here, so appends and the read-modify-write cycles of
        /// the info file from several threads of this process do not interleave.
        /// </summary>
        static readonly object sync = new object();

        /// <summary>
        /// Computed again on each use; SpecialFolderOption.Create asks the system to create the
        /// Desktop folder if it is missing.
        /// </summary>
        static string LogFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop, Environment.SpecialFolderOption.Create), ConstantsDll.PRODUCTROOTDIR, ConstantsDll.PRODUCTNAMEDIR); }
        }

        static string InfoFile
        {
            get { return Path.Combine(LogFolder, "ScanInfo.txt"); }
        }

        /// <summary>
        /// Returns false on any exception, such as an unwritable folder; WriteLog discards that
        /// result.
        /// </summary>
        static bool Append(string fileName, string text)
        {
            try
            {
                lock (sync)
                {
                    Directory.CreateDirectory(LogFolder);
                    File.AppendAllText(Path.Combine(LogFolder, fileName), text + Environment.NewLine);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool WriteErrorLog(string text)
        {
            // The timestamp is joined to the text with no separator, so callers such as
            // DropBoxImplDll start their text with a space.
            return Append("ErrorLog.txt", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + text);
        }

        public static void WriteLog(string text)
        {
            Append("SavingLog.txt", text);
        }

        /// <summary>
        /// An RFC 822 style date string built by MimeKit from the local time and its offset.
        /// </summary>
        public static string CreateCompatibleEmailDateTime()
        {
            return MimeKit.Utils.DateUtils.FormatDate(DateTimeOffset.Now);
        }

        // The info file holds one resume entry a line: the key, a tab, the message number to start from.
        static Dictionary<string, int> ReadInfoFile()
        {
            var entries = new Dictionary<string, int>();
            foreach (string line in File.ReadAllLines(InfoFile))
            {
                // LastIndexOf lets a key contain a tab: "a\tb\t7" gives key "a\tb" and 7. tab > 0
                // skips lines with no tab or with an empty key; a non-numeric value makes
                // int.Parse throw out of the caller, and a repeated key keeps its last line.
                int tab = line.LastIndexOf('\t');
                if (tab > 0)
                    entries[line.Substring(0, tab)] = int.Parse(line.Substring(tab + 1));
            }
            return entries;
        }

        static void WriteInfoFile(Dictionary<string, int> entries)
        {
            var lines = new List<string>();
            foreach (var entry in entries)
                lines.Add(entry.Key + "\t" + entry.Value);
            // Replaces the whole file, one line per entry, in the dictionary's enumeration order.
            File.WriteAllLines(InfoFile, lines);
        }

        public static void CreateInfoFile()
        {
            lock (sync)
            {
                Directory.CreateDirectory(LogFolder);
                // An existing file is left as it is; otherwise an empty one is created.
                if (!File.Exists(InfoFile))
                    File.WriteAllText(InfoFile, "");
            }
        }

        public static void FindEntryInInfoFile(string key, ref int startFromMessageNo, ref bool isDone)
        {
            lock (sync)
            {
                // CreateInfoFile takes sync again; C# locks are reentrant on the same thread, so
                // this nested lock does not deadlock.
                CreateInfoFile();
                // When the key is absent, both ref arguments keep the values the caller passed in.
                if (ReadInfoFile().TryGetValue(key, out int messageNo))
                {
                    startFromMessageNo = messageNo;
                    isDone = false;
                }
            }
        }

        public static void AddEntryToInfoFile(string key, int lastMessageNo)
        {
            lock (sync)
            {
                CreateInfoFile();
                var entries = ReadInfoFile();
                // Adds the key, or overwrites its earlier number.
                entries[key] = lastMessageNo;
                WriteInfoFile(entries);
            }
        }

        public static void RemoveEntryFromInfoFile(string key)
        {
            lock (sync)
            {
                CreateInfoFile();
                var entries = ReadInfoFile();
                // The file is rewritten only when the key was present.
                if (entries.Remove(key))
                    WriteInfoFile(entries);
            }
        }
    }
}
