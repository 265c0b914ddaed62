using System.Configuration;

namespace com.rendaria.lorroria.util {
    /// <summary>
    /// Holds the "presettempfolders" section that CleanTempFolder reads: the limits for the temp
    /// folder and, in a &lt;folders&gt; element, the preset folders that are cleaned inside only.
    /// </summary>
    public class TempFolderSection : ConfigurationSection {
        [ConfigurationProperty("maxFolders", DefaultValue = 0)]
        public int MaxFolders {
            get { return (int)base["maxFolders"]; }
        }

        [ConfigurationProperty("foldersLeft", DefaultValue = 0)]
        public int FoldersLeft {
            get { return (int)base["foldersLeft"]; }
        }

        [ConfigurationProperty("maxFiles", DefaultValue = 0)]
        public int MaxFiles {
            get { return (int)base["maxFiles"]; }
        }

        [ConfigurationProperty("filesLeft", DefaultValue = 0)]
        public int FilesLeft {
            get { return (int)base["filesLeft"]; }
        }

        [ConfigurationProperty("folders", IsDefaultCollection = false)]
        [ConfigurationCollection(typeof(FolderElement), AddItemName = "folder")]
        public FolderElementCollection Folders {
            get { return (FolderElementCollection)base["folders"]; }
        }
    }

    public class FolderElementCollection : ConfigurationElementCollection {
        protected override ConfigurationElement CreateNewElement() {
            return new FolderElement();
        }

        protected override object GetElementKey(ConfigurationElement element) {
            return ((FolderElement)element).Name;
        }
    }

    public class FolderElement : ConfigurationElement {
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name {
            get { return (string)base["name"]; }
        }
    }
}
