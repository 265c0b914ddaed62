/*
 * Holds the mapping entries of the mappings collection, keyed by each entry's source. Entries are
 * read as elements named mapping in BasicMap form. CreateNewElement supplies a MappingElement for
 * each one, and GetElementKey makes source the key used by the string indexer. Its own property
 * collection is empty, so the collection carries no attributes of its own.
 */
using System.Configuration;

namespace com.rendaria.lorroria.util {
    [ConfigurationCollection(typeof(MappingElement),
        AddItemName = "mapping",
        CollectionType = ConfigurationElementCollectionType.BasicMap)]
    public class MappingElementCollection : ConfigurationElementCollection {
        static private ConfigurationPropertyCollection m_properties;

        // ctor
        //
        static MappingElementCollection() {
            m_properties = new ConfigurationPropertyCollection();
        }

        protected override ConfigurationPropertyCollection Properties {
            get {
                return m_properties;
            }
        }

        public override ConfigurationElementCollectionType CollectionType {
            get {
                return ConfigurationElementCollectionType.BasicMap;
            }
        }
        protected override string ElementName {
            get {
                return "mapping";
            }
        }

        /// <summary>
        /// Looks an entry up by its source value, the key GetElementKey returns.
        /// </summary>
        public new MappingElement this[string name] {
            get {
                return (MappingElement)BaseGet(name);
            }
        }


        // indexer getter
        //
        public MappingElement this[int index] {
            get {
                return (MappingElement)BaseGet(index);
            }
            // Removes any element at the index before inserting, so the new value replaces the old
            // one instead of shifting it.
            set {
                // check for existing
                if (BaseGet(index) != null) {
                    this.BaseRemoveAt(index);
                }
                this.BaseAdd(index, value);
            }
        }

        protected override ConfigurationElement CreateNewElement() {
            return new MappingElement();
        }

        // get element key
        //
        protected override object GetElementKey(ConfigurationElement element) {
            return ((MappingElement)element).Source;
        }
    }
}
