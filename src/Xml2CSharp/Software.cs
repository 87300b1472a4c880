/*
 * Maps the software element for XmlSerializer, pairing the vendor ID text with the nested
 * software_metadata element that holds versions, products and in-app purchases.
 */
namespace Xml2CSharp
{
    [System.Xml.Serialization.XmlRootAttribute(ElementName="software", Namespace="http://apple.com/itunes/importer")]
    public class Software
    {
        [System.Xml.Serialization.XmlElementAttribute(ElementName="vendor_id", Namespace="http://apple.com/itunes/importer")]
        public string Vendor_id { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="software_metadata", Namespace="http://apple.com/itunes/importer")]
        public Software_metadata Software_metadata { get; set; }
    }
}
