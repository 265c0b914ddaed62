namespace PhotoGlobals
{
    /// <summary>
    /// What action to do when an item is dropped in the SetThumbs area. It's used by SetDragDropParameters.
    /// </summary>
    public enum FileDataOperation
    {
        /// <summary>
        /// Values may be persisted, so existing numbers must not change.
        /// </summary>
        Copy = 0,
        Move = 1,
        Delete = 2
    }

    /// <summary>
    /// How to render convert will show the converted selected images in Explorer
    /// Normal shows them in the currently selected folder in Photoglobe.
    /// Off of current shows them in the same location as the images being converted from.
    /// Off of current append subfolders shows them in the same location as the images being converted adding subfolders by year/month/day.
    /// Current folder will show them in the folder shown in Windows Explorer in folder panel.
    /// </summary>
    public enum ConvLocType
    {
        /// <summary>
        /// Numbering starts at 1, so a zero value matches no member.
        /// </summary>
        Normal = 1,
        OffCurr = 2,
        OffCurrAppendSubFolders = 3,
        CurrFolder = 4
    }

    /// <summary>
    /// Values may be persisted, so existing numbers must not change.
    /// </summary>
    public enum FileType
    {
        Photo = 0,
        GhostConvToView = 1,
        PDF = 2,
        Video = 3,   
        Audio = 4,
        Other = 5
    }

    
    /// <summary>
    /// Each "Selected" variant directly follows its base view. The numbering must stay stable if
    /// the values are persisted.
    /// </summary>
    public enum enumViewTypes
    {
        Thumbs = 0,
        Grid = 1,
        Startup = 2,
        FullData = 3,
        FullDataSelected = 4,
        Map = 5,
        MapSelected = 6,
        ThreeDWall = 7,
        ThreeDWallSelected = 8,
        ThreeDTube = 9,
        ThreeDTubeSelected = 10,
        CustomMap = 11,
    }
}
