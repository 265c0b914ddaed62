/*
 * Pulls photo metadata out of an image file by scanning its raw text for an embedded XMP packet
 * and parsing that packet as XML. GetMetaInfo calls FindStringInFile to cut out the text from the
 * opening xmp:xmpmeta tag through its closing tag. It then queries the parsed document with XPath
 * for tags, title, description, user comment and two ratings. Failures are logged rather than
 * thrown, so callers see null or a partly filled result.
 */
using System;
using PhotoDataAccess;
using PhotoHelpers;
using PhotoGlobals;
using System.IO;

namespace PhotoMidTier
{
    public class VistaMetaExtractor
    {
        /// <summary>
        /// Returns null when no XMP block is found or parsing fails before the result object is
        /// created. If an error happens after that point, such as a non-numeric rating, the partly
        /// filled object is returned.
        /// </summary>
        public static VistaMetaInfo GetMetaInfo(string filename)
        {
            PhotoGlobals.DBGLogging.Log("In VistaMetaInfo.GetMetaInfo() for file: " + filename);
            VistaMetaInfo vmi = null;
            string metaString = FindStringInFile(filename, "<xmp:xmpmeta", "</xmp:xmpmeta>");

            // An empty string from the scan means no start tag was found or the read failed, so
            // there is nothing to parse.
            if (metaString != string.Empty)
            {
                try
                {
                    // The XML parser rejects any prefix bound to the reserved xmlns namespace URI.
                    // Declarations such as xmlns:prefix12 that use it are rebound to an ordinary
                    // URI, keeping the one to three digit suffix through $1, so LoadXml does not
                    // throw.
                    metaString = System.Text.RegularExpressions.Regex.Replace(metaString, @"xmlns:prefix(?:(\d{1,3}))=""http://www.w3.org/2000/xmlns/""", "xmlns:prefix$1=\"http://randomurl.org\"");
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    // With no resolver, loading does not fetch external DTDs or entities
                    // referenced by the packet.
                    doc.XmlResolver = null;
                    doc.LoadXml("<?xml version=\"1.0\"?>" + metaString);

                    // The prefixes registered here are the ones the XPath queries below use; each
                    // query needs its prefixes declared in this manager.
                    System.Xml.XmlNamespaceManager nsManager = new System.Xml.XmlNamespaceManager(doc.NameTable);
                    nsManager.AddNamespace("xmp", "http://ns.adobe.com/xap/1.0/");
                    nsManager.AddNamespace("rdf", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
                    nsManager.AddNamespace("MicrosoftPhoto", "http://ns.microsoft.com/photo/1.0");
                    nsManager.AddNamespace("dc", "http://purl.org/dc/elements/1.1/");
                    nsManager.AddNamespace("tiff", "http://ns.adobe.com/tiff/1.0/");
                    nsManager.AddNamespace("exif", "http://ns.adobe.com/exif/1.0/");
                    vmi = new VistaMetaInfo();
                    vmi.FileInfo = new System.IO.FileInfo(filename);
                    // Every list item in the subject bag becomes one tag, in document order; no
                    // matches gives an empty array rather than null.
                    System.Xml.XmlNodeList tagNodes = doc.SelectNodes("//rdf:RDF/rdf:Description/dc:subject/rdf:Bag/rdf:li",nsManager);
                    vmi.Tags = new string[tagNodes.Count];
                    for (int i = 0; i < tagNodes.Count; i++)
                    {
                        vmi.Tags[i] = tagNodes[i].InnerText;
                    }

                    // Title, description and comment are language alternatives, and only the first
                    // entry is kept; an absent element becomes an empty string.
                    System.Xml.XmlNodeList titleNode = doc.SelectNodes("//rdf:RDF/rdf:Description/dc:title/rdf:Alt/rdf:li",nsManager);
                    if (titleNode.Count > 0)
                        vmi.Title = titleNode[0].InnerText;
                    else
                        vmi.Title = "";
                    
                    System.Xml.XmlNodeList subjectNode = doc.SelectNodes("//rdf:RDF/rdf:Description/dc:description/rdf:Alt/rdf:li",nsManager);
                    if (subjectNode.Count > 0)
                        vmi.Subject = subjectNode[0].InnerText;
                    else
                        vmi.Subject = "";
                    
                    System.Xml.XmlNodeList commentsNode = doc.SelectNodes("//rdf:RDF/rdf:Description/exif:UserComment/rdf:Alt/rdf:li",nsManager);
                    if (commentsNode.Count > 0)
                        vmi.Comments = commentsNode[0].InnerText;
                    else
                        vmi.Comments = "";
                    
                    System.Xml.XmlNodeList vRatingNode = doc.SelectNodes("//rdf:RDF/rdf:Description/MicrosoftPhoto:Rating", nsManager);
                    // Convert.ToInt32 throws on non-numeric text, which ends the parse in the
                    // catch below with the remaining fields unset.
                    if (vRatingNode.Count > 0)
                        vmi.VistaRating = Convert.ToInt32(vRatingNode[0].InnerText);
                    else
                        vmi.VistaRating = 0;
                    
                    System.Xml.XmlNodeList ratingNode = doc.SelectNodes("//rdf:RDF/rdf:Description/xmp:Rating", nsManager);
                    if (ratingNode.Count > 0)
                        vmi.Rating = Convert.ToInt32(ratingNode[0].InnerText);
                    else
                        vmi.Rating = 0;
                }
                catch (Exception e)
                {
                    PhotoGlobals.DBGLogging.Log("Exception in VistaMetaInfo.GetMetaInfo() for " + filename + ". Message: " + e.Message);
                }
            }

                 return vmi;
    
        }


        /// <summary>
        /// Reads the file line by line and returns the text from the first startString through the
        /// end of endString. Line breaks are dropped because ReadLine strips them. Returns an empty
        /// string if startString never appears.
        /// </summary>
        private static string FindStringInFile(string filename, string startString, string endString)
        {
            PhotoGlobals.DBGLogging.Log("In VistaMetaInfo.FindStringInFile() for file: " + filename);
            string keepString = String.Empty;
            int startIndex = 0;
            int endIndex = 0;
            int length = 0;
            bool firstPass = false;
            bool metaCleanupRequired = false;

            try
            {
                // Open the file for reading
                StreamReader SourceFileReader = new StreamReader(filename);

                // metaCleanupRequired turns true once the end tag has been copied, which stops
                // reading the rest of the file.
                while (SourceFileReader.Peek() >= 0 && !metaCleanupRequired)
                {
                    string Line = SourceFileReader.ReadLine();

                    startIndex = Line.IndexOf(startString);
                    if (startIndex > -1)
                    {
                        firstPass = true;
                        endIndex = Line.IndexOf(endString);
                        if (endIndex > -1)
                        {
                            // Calculate the portion of the string to keep
                            length = endIndex - startIndex + endString.Length;
                            keepString += Line.Substring(startIndex, length);
                            metaCleanupRequired = true;
                        }
                        else
                            keepString += Line.Substring(startIndex);
                    }
                    else if (firstPass)   // Look for the end string on subsequent lines
                    {
                        endIndex = Line.IndexOf(endString);

                        if (endIndex > -1)
                        {
                            length = endIndex + endString.Length;
                            keepString += Line.Substring(0, length);
                            metaCleanupRequired = true;
                        }
                        else
                            keepString += Line.ToString();
                    }
                }

                // close the file
                SourceFileReader.Close();
            }
            catch
            {
                // An exception while reading is logged and swallowed, so whatever text was
                // gathered before it is still returned.
                PhotoGlobals.DBGLogging.Log("Exception in VistaMetaExtractor.FindStringInFile() for " + filename + ".\r\nMessage: ");
            }
            return keepString;

        }
    }
}
