/*
 * Defines one drivemappings entry with two string attributes, source and target, both registered
 * as required. The static constructor builds the property objects once, Properties hands them to
 * the configuration system, and the getters read the parsed values through those same objects.
 */
using System.Configuration;

namespace com.rendaria.lorroria.util {
    public class MappingElement : ConfigurationElement {
        // members
        static private ConfigurationProperty s_propSource;
        static private ConfigurationProperty s_propTarget;
        static private ConfigurationPropertyCollection s_properties;

        // ctor
        //
        static MappingElement() {

            // create properties
            s_propSource = new ConfigurationProperty("source", typeof(string), null, ConfigurationPropertyOptions.IsRequired);
            s_propTarget = new ConfigurationProperty("target", typeof(string), null, ConfigurationPropertyOptions.IsRequired);

            // init properties collection
            s_properties = new ConfigurationPropertyCollection();
            s_properties.Add(s_propSource);
            s_properties.Add(s_propTarget);

        }

        // props
        //
        [ConfigurationProperty("source", IsRequired = true)]
        public string Source {
            // Reads by the static property object rather than by name, so the value matches what
            // s_properties registers.
            get { return (string)base[s_propSource]; }
        }

        [ConfigurationProperty("target")]
        public string Target {
            get { return (string)base[s_propTarget]; }
        }

        protected override ConfigurationPropertyCollection Properties {
            get { return s_properties; }
        }
    }
}
