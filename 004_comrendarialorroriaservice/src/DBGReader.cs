/*
 * Contract for reading metadata and thumbnails from an image file into the dao objects of an
 * ImageDBG record, given the file path and that record.
 */
using com.rendaria.lorroria.dao;

namespace com.rendaria.lorroria.service
{
    public interface DBGReader
    {
        ImageInfo ReadInfo(string fileName, ImageDBG img);
        ImageDBG UpdateDimenInfo(string fileName, ImageDBG img);

        ImageGPS ReadGPS(string fileName, ImageDBG img);
        ImageIPTC ReadIPTC(string fileName, ImageDBG img);

        ImageAttributes ReadAttributes(string fileName, ImageDBG img);
        ImageKeywords ReadKeywords(string fileName, ImageDBG img);
        ImageThumb ReadThumbs(string filename, ImageDBG img);
    }
}
