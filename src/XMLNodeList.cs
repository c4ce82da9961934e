using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The elements a path step names, in document order.
/// </summary>
public class XMLNodeList : IEnumerable
{
	readonly List<XMLNode> nodes = new List<XMLNode>();
	
	public XMLNodeList(XmlNodeList elements)
	{
		foreach(XmlNode element in elements)
			nodes.Add(new XMLNode(element));
	}
	
	public int length
	{
		get{return nodes.Count;}
	}
	
	public XMLNode this[int index]
	{
		get{return nodes[index];}
	}
	
	public IEnumerator GetEnumerator()
	{
		return nodes.GetEnumerator();
	}
}
