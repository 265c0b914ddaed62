/*
 * Configuration section that ApplyMappings reads from drivemappings; its Mappings property returns
 * the child mappings collection. It has no access modifier, so it is internal to its assembly.
 */
using System.Configuration;

namespace com.rendaria.lorroria.util {
    class MappingSection : ConfigurationSection {
        // members
        static private ConfigurationProperty s_propElement;

        static private ConfigurationPropertyCollection s_properties;
        // ctor
        //
        static MappingSection() {

            // create property
            s_propElement = new ConfigurationProperty(
                "nestedElement",
                typeof(MappingElement),
                null, // no default value
                ConfigurationPropertyOptions.IsRequired);

            // init collection
            s_properties = new ConfigurationPropertyCollection();
            s_properties.Add(s_propElement);
        }

        // props
        //
        [ConfigurationProperty("mappings", IsDefaultCollection = false)]
        public MappingElementCollection Mappings {
            get {
                // Reads the child by the name mappings, matching the ConfigurationProperty
                // attribute above.
                MappingElementCollection mappings =
                    (MappingElementCollection)base["mappings"];
                return mappings;
            }
        }
    }
}
