/*
 * Maps the review_screenshot element for XmlSerializer: the image's size and file name as text,
 * plus a nested checksum element.
 */
namespace Xml2CSharp
{
    [System.Xml.Serialization.XmlRootAttribute(ElementName="review_screenshot", Namespace="http://apple.com/itunes/importer")]
    public class Review_screenshot
    {
        /// <summary>
        /// Size is kept as raw element text, not parsed into a number.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="size", Namespace="http://apple.com/itunes/importer")]
        public string Size { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="file_name", Namespace="http://apple.com/itunes/importer")]
        public string File_name { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="checksum", Namespace="http://apple.com/itunes/importer")]
        public Checksum Checksum { get; set; }
    }
}
