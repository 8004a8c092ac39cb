/*
 * Declares XML-serializable types for an ad configuration: an AdConfiguration root holding a list
 * of AdProvider entries, each with a name and an integer priority.
 */
using System.Xml.Serialization;

namespace Ice
{
    public class AdConfigurationManager
    {

        [XmlRoot("AdConfiguration")]
        public class AdConfiguration
        {
            public System.Collections.Generic.List<AdProvider> AdProviders;
        }

        [XmlRoot("AdProvider")]
        public class AdProvider
        {
            public string Name;
            public int Priority;
        }

        public void Initialize()
        {

        }
    }
}
