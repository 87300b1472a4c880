/*
 * Maps one product element for XmlSerializer, covering territory, sale clearance, sales start
 * date, pricing intervals and volume discount.
 */
namespace Xml2CSharp
{
    [System.Xml.Serialization.XmlRootAttribute(ElementName="product", Namespace="http://apple.com/itunes/importer")]
    public class Product
    {
        [System.Xml.Serialization.XmlElementAttribute(ElementName="territory", Namespace="http://apple.com/itunes/importer")]
        public string Territory { get; set; }
        
        /// <summary>
        /// Flags and dates are kept as raw element text; nothing here parses them into bool or date
        /// types, so callers must convert the strings themselves.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="cleared_for_sale", Namespace="http://apple.com/itunes/importer")]
        public string Cleared_for_sale { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="sales_start_date", Namespace="http://apple.com/itunes/importer")]
        public string Sales_start_date { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="intervals", Namespace="http://apple.com/itunes/importer")]
        public Intervals Intervals { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="allow_volume_discount", Namespace="http://apple.com/itunes/importer")]
        public string Allow_volume_discount { get; set; }
    }
}
