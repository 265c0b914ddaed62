/*
 * Chooses the metadata reader for an uploaded file from its extension.
 */
using com.rendaria.lorroria.dao;
using System;
using System.IO;
using System.Linq;

namespace com.rendaria.lorroria.service
{
    public class DBGReaderFactory
    {
        public DBGReaderFactory()
        {

        }

        public static DBGReader GetReader(string temppath, string filename)
        {
            string ext = Path.GetExtension(filename);
            // The extension includes the dot and is lowercased, so "A.PDF" is tested as ".pdf". A
            // name with no extension gets a PicReader.
            if (!string.IsNullOrWhiteSpace(ext) && Constants.UploadVectorExtensions.Contains(ext.ToLower()))
            {
                return new VectorReader(temppath);
            }
            else
                return new PicReader(temppath);
        }

    }
}
