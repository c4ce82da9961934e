using System.Xml;

/// <summary>
/// An element of a parsed XML text. A path walks from it with steps joined by '>': a tag name gives the
/// list of child elements with that name, a number picks one of that list, and "@name" ends at an attribute.
/// GetValue gives the attribute's value, GetNodeList the list; either gives null where a step is missing.
/// </summary>
public class XMLNode
{
	readonly XmlNode element;
	
	public XMLNode(XmlNode element)
	{
		this.element = element;
	}
	
	public string GetValue(string path)
	{
		return Walk(path) as string;
	}
	
	public XMLNodeList GetNodeList(string path)
	{
		return Walk(path) as XMLNodeList;
	}
	
	object Walk(string path)
	{
		object current = this;
		foreach(string step in path.Split('>'))
		{
			int index;
			if(current is XMLNodeList && int.TryParse(step, out index))
				current = index >= 0 && index < ((XMLNodeList)current).length ? ((XMLNodeList)current)[index] : null;
			else if(current is XMLNode && step.StartsWith("@"))
			{
				XmlAttribute attribute = ((XMLNode)current).element.Attributes == null ? null : ((XMLNode)current).element.Attributes[step.Substring(1)];
				current = attribute == null ? null : attribute.Value;
			}
			else if(current is XMLNode)
				current = new XMLNodeList(((XMLNode)current).element.SelectNodes(step));
			else
				return null;
		}
		return current;
	}
}
