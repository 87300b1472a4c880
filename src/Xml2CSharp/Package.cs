/*
 * Maps the root package element of the metadata XML document for XmlSerializer, holding the
 * metadata token, provider, team ID and the nested software element.
 */
namespace Xml2CSharp
{
    [System.Xml.Serialization.XmlRootAttribute(ElementName="package", Namespace="http://apple.com/itunes/importer")]
    public class Package
    {
        [System.Xml.Serialization.XmlElementAttribute(ElementName="metadata_token", Namespace="http://apple.com/itunes/importer")]
        public string Metadata_token { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="provider", Namespace="http://apple.com/itunes/importer")]
        public string Provider { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="team_id", Namespace="http://apple.com/itunes/importer")]
        public string Team_id { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="software", Namespace="http://apple.com/itunes/importer")]
        public Software Software { get; set; }
        
        /// <summary>
        /// Version and Xmlns bind to attributes on the package element instead of child elements,
        /// and unlike the element properties they carry no namespace.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="version")]
        public string Version { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="xmlns")]
        public string Xmlns { get; set; }
    }
}
