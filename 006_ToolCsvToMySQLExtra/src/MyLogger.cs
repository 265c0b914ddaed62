/*
 * Appends numbered, timestamped lines to a text log file. Each constructor empties the target file
 * and resets the counter. Each Write then reopens the file in append mode and adds one line: the
 * sequence number, a "yyyy-MM-dd HH:mm:ss" local time, a tab and the message.
 */
using System.IO;
using System;

namespace ToolCsvToMySQL_Extra
{
    class MyLogger
    {
        string filePath;
        int seqNum;

        public MyLogger()
        {
            filePath = @"C:\log.txt";
            // Erase file contents before opening
            using (TextWriter writer = new StreamWriter(filePath)) { }
            seqNum = 0;
        }

        public MyLogger(string file)
        {
            filePath = file;
            // Erase file contents before opening
            using (TextWriter writer = new StreamWriter(filePath)) { }
            seqNum = 0;
        }

        public void Write(String info)
        {
            // The counter starts at 0, so the first line written is numbered 1; it lives per
            // instance, so two loggers on one file number independently.
            seqNum += 1;

            using (TextWriter writer = new StreamWriter(filePath, true))
            {
                writer.Write(seqNum + " " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                writer.WriteLine('\t' + info);
            }
        }

    }
}
