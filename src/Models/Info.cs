/*
 * XML-serializer shapes for the traffic service's reply. Deserializing one gives the region's
 * level at Info.Traffic.Region.Level as a raw, unparsed string.
 */
using System.Xml.Serialization;

namespace KransdarTransport.Models
{
    /// <summary>
    /// Root of the traffic service's XML: &lt;info&gt;&lt;traffic&gt;&lt;region&gt;&lt;level&gt;.
    /// </summary>
    [XmlRoot("info")]
    public class Info
    {
        [XmlElement("traffic")]
        public Traffic Traffic { get; set; }
    }

    public class Traffic
    {
        [XmlElement("region")]
        public Region Region { get; set; }
    }

    public class Region
    {
        [XmlElement("level")]
        public string Level { get; set; }
    }
}
