/*
 * Wraps the products element, which this mapping reads as holding a single product child.
 */
namespace Xml2CSharp
{
    [System.Xml.Serialization.XmlRootAttribute(ElementName="products", Namespace="http://apple.com/itunes/importer")]
    public class Products
    {
        [System.Xml.Serialization.XmlElementAttribute(ElementName="product", Namespace="http://apple.com/itunes/importer")]
        public Product Product { get; set; }
    }
}
