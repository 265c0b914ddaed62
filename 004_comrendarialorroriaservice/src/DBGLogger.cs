/*
 * Builds the first ImageLog for a newly added image, timestamped now with a zero view count.
 */
using com.rendaria.lorroria.dao;
using System;

namespace com.rendaria.lorroria.service
{
    public class DBGLogger
    {
        public DBGLogger()
        {
        }

        public static ImageLog LogCreate(ImageDBG img)
        {
            var imageLog = new ImageLog(img);
            // The pattern is unpadded 24-hour time, so 09:05:03 is written as 9:5:3.
            imageLog.AddedToLorroRia = DateTime.Now.ToString("yyyy-M-d H:m:s");
            imageLog.LastDataUpdate = DateTime.Now;
            imageLog.LastFileModification = DateTime.Now;
            imageLog.ViewCount = 0;

            return imageLog;
        }
    }
}
