/*
 * Maps the in_app_purchases element for XmlSerializer.
 */
namespace Xml2CSharp
{
    [System.Xml.Serialization.XmlRootAttribute(ElementName="in_app_purchases", Namespace="http://apple.com/itunes/importer")]
    public class In_app_purchases
    {
        /// <summary>
        /// Because XmlElement is on a list, each in_app_purchase child sits directly under this
        /// element and becomes one entry, with no extra wrapper element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="in_app_purchase", Namespace="http://apple.com/itunes/importer")]
        public System.Collections.Generic.List<In_app_purchase> In_app_purchase { get; set; }
    }
}
