using System;

namespace PhotoGlobals
{
    /// <summary>
    /// Stored as integers, so existing values must not be renumbered.
    /// </summary>
    public enum ExportType
    {
        Email = 0,
        PDFReport = 1,
        File = 2   
    }

    /// <summary>
    /// Used so when a FM operation is done, only the file, data or both need to be copied or moved.
    /// </summary>
    public enum WhatToMoveOrCopy
    {
        FileOnly = 0,
        DataOnly = 1,
        Both = 2
    }

    /// <summary>
    /// When a file is being deleted, the operaion may need to be canceled if the user doesn't have permission.
    /// </summary>
    public enum enumOverrideChoice
    {
        Yes = 0,
        YesToAll = 1,
        No = 2,
        NoToAll = 3,
        Cancel = 4
    }

    /// <summary>
    /// The tens digit gives the row (0 top, 1 center, 2 bottom) and the units digit gives the
    /// column (0 left, 1 center, 2 right). For example, BottomRight is 2*10+2 = 22.
    /// </summary>
    public enum BoxLocation
    {
        TopLeft = 0,
        TopCenter = 1,
        TopRight = 2,
        CenterLeft = 10,
        Center = 11,
        CenterRight = 12,
        BottomLeft = 20,
        BottomCenter = 21,
        BottomRight = 22
    }

    public enum GPSCoordinateType 
    {
        longitude = 0,
        latitude = 1
    }

    /// <summary>
    /// Values may be persisted, so keep the numbering stable when adding formats.
    /// </summary>
    public enum GPSFormat 
    {
        Decimal = 0,
        Degrees = 1,
        DegreesDisplay = 2,
    }
}
