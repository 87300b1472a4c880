/*
 * Maps a metadata XML document onto plain objects for System.Xml.Serialization.XmlSerializer, with
 * no logic of their own. Versions holds a Version whose Locales lists each Locale, and each Locale
 * carries its text fields, a Keywords list, app preview entries with their data files and preview
 * times, and screenshot entries with typed checksums; Intervals holds a single Interval. Every
 * element is bound in one shared namespace while attributes carry none, so both must match the
 * incoming document exactly.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Xml2CSharp
{
	/// <summary>
	/// XmlRoot only applies when a type is the document root; when nested, the element name and
	/// namespace come from the property's XmlElement.
	/// </summary>
	[XmlRoot(ElementName="keywords", Namespace="http://apple.com/itunes/importer")]
	public class Keywords {
		/// <summary>
		/// A list marked XmlElement reads repeated keyword elements directly inside keywords, each
		/// becoming a string entry, with no extra wrapper element.
		/// </summary>
		[XmlElement(ElementName="keyword", Namespace="http://apple.com/itunes/importer")]
		public List<string> Keyword { get; set; }
	}

	[XmlRoot(ElementName="locale", Namespace="http://apple.com/itunes/importer")]
	public class Locale {
		[XmlElement(ElementName="title", Namespace="http://apple.com/itunes/importer")]
		public string Title { get; set; }
		[XmlElement(ElementName="subtitle", Namespace="http://apple.com/itunes/importer")]
		public string Subtitle { get; set; }
		[XmlElement(ElementName="description", Namespace="http://apple.com/itunes/importer")]
		public string Description { get; set; }
		[XmlElement(ElementName="keywords", Namespace="http://apple.com/itunes/importer")]
		public Keywords Keywords { get; set; }
		[XmlElement(ElementName="version_whats_new", Namespace="http://apple.com/itunes/importer")]
		public string Version_whats_new { get; set; }
		[XmlElement(ElementName="privacy_url", Namespace="http://apple.com/itunes/importer")]
		public string Privacy_url { get; set; }
		[XmlElement(ElementName="support_url", Namespace="http://apple.com/itunes/importer")]
		public string Support_url { get; set; }
		/// <summary>
		/// Read from the locale element's attribute rather than a child element; an element absent
		/// from the input leaves its property null.
		/// </summary>
		[XmlAttribute(AttributeName="name")]
		public string Name { get; set; }
		[XmlElement(ElementName="promotional_text", Namespace="http://apple.com/itunes/importer")]
		public string Promotional_text { get; set; }
		[XmlElement(ElementName="app_previews", Namespace="http://apple.com/itunes/importer")]
		public App_previews App_previews { get; set; }
		[XmlElement(ElementName="software_screenshots", Namespace="http://apple.com/itunes/importer")]
		public Software_screenshots Software_screenshots { get; set; }
	}

	[XmlRoot(ElementName="data_file", Namespace="http://apple.com/itunes/importer")]
	public class Data_file {
		/// <summary>
		/// Size and every other value stay strings, so no numeric parsing or format check happens
		/// here.
		/// </summary>
		[XmlElement(ElementName="size", Namespace="http://apple.com/itunes/importer")]
		public string Size { get; set; }
		[XmlElement(ElementName="file_name", Namespace="http://apple.com/itunes/importer")]
		public string File_name { get; set; }
		/// <summary>
		/// Plain text here, while Software_screenshot binds its checksum to the Checksum class so
		/// it also reads the type attribute.
		/// </summary>
		[XmlElement(ElementName="checksum", Namespace="http://apple.com/itunes/importer")]
		public string Checksum { get; set; }
		[XmlAttribute(AttributeName="role")]
		public string Role { get; set; }
	}

	[XmlRoot(ElementName="preview_image_time", Namespace="http://apple.com/itunes/importer")]
	public class Preview_image_time {
		[XmlAttribute(AttributeName="format")]
		public string Format { get; set; }
		/// <summary>
		/// XmlText takes the element's inner text, alongside the format attribute.
		/// </summary>
		[XmlText]
		public string Text { get; set; }
	}

	[XmlRoot(ElementName="app_preview", Namespace="http://apple.com/itunes/importer")]
	public class App_preview {
		[XmlElement(ElementName="data_file", Namespace="http://apple.com/itunes/importer")]
		public Data_file Data_file { get; set; }
		[XmlElement(ElementName="preview_image_time", Namespace="http://apple.com/itunes/importer")]
		public Preview_image_time Preview_image_time { get; set; }
		/// <summary>
		/// Both attributes are read as raw strings.
		/// </summary>
		[XmlAttribute(AttributeName="display_target")]
		public string Display_target { get; set; }
		[XmlAttribute(AttributeName="position")]
		public string Position { get; set; }
	}

	[XmlRoot(ElementName="app_previews", Namespace="http://apple.com/itunes/importer")]
	public class App_previews {
		/// <summary>
		/// Each app_preview child becomes one entry in this list.
		/// </summary>
		[XmlElement(ElementName="app_preview", Namespace="http://apple.com/itunes/importer")]
		public List<App_preview> App_preview { get; set; }
	}

	[XmlRoot(ElementName="checksum", Namespace="http://apple.com/itunes/importer")]
	public class Checksum {
		[XmlAttribute(AttributeName="type")]
		public string Type { get; set; }
		[XmlText]
		public string Text { get; set; }
	}

	[XmlRoot(ElementName="software_screenshot", Namespace="http://apple.com/itunes/importer")]
	public class Software_screenshot {
		[XmlElement(ElementName="size", Namespace="http://apple.com/itunes/importer")]
		public string Size { get; set; }
		[XmlElement(ElementName="file_name", Namespace="http://apple.com/itunes/importer")]
		public string File_name { get; set; }
		[XmlElement(ElementName="checksum", Namespace="http://apple.com/itunes/importer")]
		public Checksum Checksum { get; set; }
		[XmlAttribute(AttributeName="display_target")]
		public string Display_target { get; set; }
		[XmlAttribute(AttributeName="position")]
		public string Position { get; set; }
	}

	[XmlRoot(ElementName="software_screenshots", Namespace="http://apple.com/itunes/importer")]
	public class Software_screenshots {
		/// <summary>
		/// Same pattern for screenshots: one entry per software_screenshot child.
		/// </summary>
		[XmlElement(ElementName="software_screenshot", Namespace="http://apple.com/itunes/importer")]
		public List<Software_screenshot> Software_screenshot { get; set; }
	}

	[XmlRoot(ElementName="locales", Namespace="http://apple.com/itunes/importer")]
	public class Locales {
		[XmlElement(ElementName="locale", Namespace="http://apple.com/itunes/importer")]
		public List<Locale> Locale { get; set; }
	}

	[XmlRoot(ElementName="version", Namespace="http://apple.com/itunes/importer")]
	public class Version {
		[XmlElement(ElementName="locales", Namespace="http://apple.com/itunes/importer")]
		public Locales Locales { get; set; }
		/// <summary>
		/// Bound to the attribute named string on the version element.
		/// </summary>
		[XmlAttribute(AttributeName="string")]
		public string String { get; set; }
	}

	[XmlRoot(ElementName="versions", Namespace="http://apple.com/itunes/importer")]
	public class Versions {
		/// <summary>
		/// A single Version rather than a list, so the mapping expects one version element.
		/// </summary>
		[XmlElement(ElementName="version", Namespace="http://apple.com/itunes/importer")]
		public Version Version { get; set; }
	}

	[XmlRoot(ElementName="interval", Namespace="http://apple.com/itunes/importer")]
	public class Interval {
		/// <summary>
		/// The date and the price tier are kept as strings, unparsed.
		/// </summary>
		[XmlElement(ElementName="start_date", Namespace="http://apple.com/itunes/importer")]
		public string Start_date { get; set; }
		[XmlElement(ElementName="wholesale_price_tier", Namespace="http://apple.com/itunes/importer")]
		public string Wholesale_price_tier { get; set; }
	}

	[XmlRoot(ElementName="intervals", Namespace="http://apple.com/itunes/importer")]
	public class Intervals {
		/// <summary>
		/// Also a single element, unlike the list-based wrappers such as Locales.
		/// </summary>
		[XmlElement(ElementName="interval", Namespace="http://apple.com/itunes/importer")]
		public Interval Interval { get; set; }
	}
}
