using System.Xml;

/// <summary>
/// Reads an XML text into XMLNodes. The node it returns holds the document element under its tag name,
/// so "root>0>action" is the list of action elements of the first root.
/// </summary>
public class XMLParser
{
	public XMLNode Parse(string text)
	{
		XmlDocument document = new XmlDocument();
		document.LoadXml(text);
		return new XMLNode(document);
	}
}
