namespace PhotoGlobals
{
    public enum DatePeriods
    {
        Day = 0,
        Week = 1,
        Month = 2,
        Year = 3
    }

    public enum Direction
    {
        Back = 0,
        Forward = 1
    }

    /// <summary>
    /// Use by the form to deterimine what kind of license manager to use and how to import the text from a text file to 
    /// the form.
    /// </summary>
    public enum LicenseMgrType
    {
        /// <summary>
        /// Numbering starts at 1, so a default zero value is not a valid type.
        /// </summary>
        Administrator = 1,
        ReadOnly = 2,
        Trial = 3
    };

    /// <summary>
    /// Used to determine what kind of form to open in the permissions form.
    /// </summary>
    public enum PermissionsUIType
    {
        UsersAndRoles = 0,
        FolderPermissions = 1,
        ForgottenPassword = 2,
        SMTPSettings = 3,
        LicenseManager = 4,
        SetsPermissions = 5
    }
    /// <summary>
    /// Off is -1, so the default zero value is DBG, not Off. Code that tests for "no data type"
    /// must check Off explicitly.
    /// </summary>
    public enum DataType
    {
        Off = -1,
        DBG = 0,
        IPTC = 1,
        FileAndExif = 2,
        Custom = 3,
        GPS = 4
    };

    /// <summary>
    /// Used to determine the sort when doing a miscellanous search such as last viewed, last updated etc.
    /// </summary>
    public enum MiscSearchTypes
    {
        LastViewed = 0,
        LastUpdated = 1,
        WhenAddedToDBG = 2
    }

    /// <summary>
    /// Values may be persisted, so existing numbers must not change.
    /// </summary>
    public enum enumThumbType
    {
        Image = 0,
        Folder = 1,
        SetGroup = 2,
        Set = 3
    }

    /// <summary>
    /// Numbering starts at 1, so a zero value matches no member.
    /// </summary>
    public enum ConvSizeType
    {
        NoChange = 1,
        Std = 2,
        Custom = 3,
        Original = 4
    }

    /// <summary>
    /// Used to keep track of what user is doing in the DataEdits textboxes so that the undo is easy to 
    /// take care of.
    /// </summary>
    public enum DataEditTextBoxButtons
    {
        /// <summary>
        /// Values may be persisted, so existing numbers must not change.
        /// </summary>
        PrevList = 0,
        Diffs = 1
    }
}
