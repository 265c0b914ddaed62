namespace PhotoGlobals
{
    /// <summary>
    /// Which panels to perform an operation.
    /// </summary>
    public enum Panels
    {
        /// <summary>
        /// Numbering is contiguous from 0, so the values can be used as indexes into a seven-slot
        /// collection.
        /// </summary>
        DBGBase			= 0,   //0 ("DBG Panel"),
        Content			= 1,	//1 ("Content Panel"),
        Image			= 2,	//2 ("Image Panel"),
        Contact		    = 3,	//3 ("Contact Panel"),
        Status			= 4,	//4 ("Status Panel"),
        Categories		= 5,	//5 ("Categories Panel"),
        GPS             = 6,   //6 ("GPS Panel")
    }
}
