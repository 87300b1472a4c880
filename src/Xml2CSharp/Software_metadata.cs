/*
 * Maps the software_metadata element for XmlSerializer, linking its versions, its products element
 * and its list of in-app purchases.
 */
namespace Xml2CSharp
{
    [System.Xml.Serialization.XmlRootAttribute(ElementName="software_metadata", Namespace="http://apple.com/itunes/importer")]
    public class Software_metadata
    {
        [System.Xml.Serialization.XmlElementAttribute(ElementName="versions", Namespace="http://apple.com/itunes/importer")]
        public Versions Versions { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="products", Namespace="http://apple.com/itunes/importer")]
        public Products Products { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="in_app_purchases", Namespace="http://apple.com/itunes/importer")]
        public In_app_purchases In_app_purchases { get; set; }
        
        /// <summary>
        /// App_platform is read from an attribute on the element, not from a child element.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="app_platform")]
        public string App_platform { get; set; }
    }
}
