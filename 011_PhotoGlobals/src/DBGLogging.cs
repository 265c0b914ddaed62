using System;
using System.IO;

namespace PhotoGlobals
{
    public class DBGLogging
    {
        //--------------
        // Private Globals 
        //--------------
        static bool m_bLoggerOn=false;
        static bool m_bInitialized=false;
        static string m_strLogFileLocation = string.Empty;

        //--------------
        // Private Class methods 
        //--------------
        private DBGLogging()
        {
        }
        
        /// <summary>
        /// Reads both settings only once. Log never calls Init again, so later changes are not
        /// picked up for the life of the process.
        /// </summary>
        static void Init()
        {
            //-- get setting to see if logging is on (off by default)
            m_bLoggerOn=SettingsDBConnection.LoggerOn;
            m_bInitialized=true;

            //-- get log file folder setting (assign default if not supplied
            m_strLogFileLocation=SettingsDBConnection.LogFileLocation;
            // An empty setting falls back to LorroRia\LogDBG.txt under the user's temp folder.
            if (m_strLogFileLocation == "")
                m_strLogFileLocation = System.IO.Path.Combine(System.IO.Path.GetTempPath() , @"LorroRia\LogDBG.txt");
            
        }

        //--------------
        // Public Static methods  (wrappers to control flow)
        //--------------
        static DateTime m_dt;

        //-- Used when managed user triggers function
        //-- only active if a special setting is turned on in the config file
        public static int Log(string strLog)
        {
            if (! m_bInitialized)
                Init();

            if (m_bLoggerOn)
            {
                // AppendAllText creates the file but not its folder. Any failure is swallowed so
                // that logging never disturbs the caller.
                try
                {
                    m_dt = DateTime.Now;
                    // Milliseconds are not zero-padded, so 5 ms prints as .5 and 50 ms as .50.
                    strLog = m_dt.ToShortDateString() + " " + m_dt.ToLongTimeString() + "." + m_dt.Millisecond + ":" + "[" + strLog + "]\r\n" ;

                    // appends to existing or creates new
                    System.IO.File.AppendAllText (m_strLogFileLocation, strLog) ;
                }
                catch
                {
                    //-- eat any errors, do not corrupt anything
                }
             }
            
            // Always returns 1, whether or not anything was written.
            return 1;
        }

        public static int ForceLog(string strLog)
        {
            return 2 ;
        }

    } //-- close class
}
