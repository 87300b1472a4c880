/*
 * Maps one in_app_purchase element of a package metadata XML document for
 * System.Xml.Serialization. Each property binds to the child element named in its attribute. The
 * ID, reference name, type and review notes stay plain strings, while products, locales and the
 * review screenshot bind to nested types.
 */
namespace Xml2CSharp
{
    /// <summary>
    /// The root attribute applies only when this type is serialized on its own; inside the list,
    /// the parent's element attribute names it.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(ElementName="in_app_purchase", Namespace="http://apple.com/itunes/importer")]
    public class In_app_purchase
    {
        [System.Xml.Serialization.XmlElementAttribute(ElementName="product_id", Namespace="http://apple.com/itunes/importer")]
        public string Product_id { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="reference_name", Namespace="http://apple.com/itunes/importer")]
        public string Reference_name { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="type", Namespace="http://apple.com/itunes/importer")]
        public string Type { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="products", Namespace="http://apple.com/itunes/importer")]
        public Products Products { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="locales", Namespace="http://apple.com/itunes/importer")]
        public Locales Locales { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="review_screenshot", Namespace="http://apple.com/itunes/importer")]
        public Review_screenshot Review_screenshot { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="review_notes", Namespace="http://apple.com/itunes/importer")]
        public string Review_notes { get; set; }
    }
}
