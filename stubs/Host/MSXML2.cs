// Stand-in for the MSXML2 COM type library: the node and document members that the plug-in
// calls, doing their work over System.Xml, so settings are read from and written to a real
// XML document. There is no COM here.
using System.Xml;

namespace MSXML2
{
  public enum DOMNodeType
  {
    NODE_ELEMENT = 1
  }

  public interface IXMLDOMNode
  {
    IXMLDOMNode firstChild { get; }
    IXMLDOMNode nextSibling { get; }
    string nodeName { get; }
    object nodeTypedValue { get; set; }
    string namespaceURI { get; }
    IXMLDOMDocument ownerDocument { get; }
    IXMLDOMNode appendChild(IXMLDOMNode newChild);
  }

  public interface IXMLDOMDocument : IXMLDOMNode
  {
    IXMLDOMNode createNode(object Type, string name, string namespaceURI);
  }

  /// <summary>
  /// An IXMLDOMNode (or, over an XmlDocument, an IXMLDOMDocument) over a System.Xml node.
  /// </summary>
  public class XMLDOMNode : IXMLDOMDocument
  {
    public XMLDOMNode(XmlNode ak_Node)
    {
      Node = ak_Node;
    }

    public readonly XmlNode Node;

    private static IXMLDOMNode Wrap(XmlNode ak_Node)
    {
      return ak_Node == null ? null : new XMLDOMNode(ak_Node);
    }

    public IXMLDOMNode firstChild { get { return Wrap(Node.FirstChild); } }
    public IXMLDOMNode nextSibling { get { return Wrap(Node.NextSibling); } }
    public string nodeName { get { return Node.Name; } }
    public string namespaceURI { get { return Node.NamespaceURI; } }
    public IXMLDOMDocument ownerDocument { get { return new XMLDOMNode(Node.OwnerDocument); } }

    public object nodeTypedValue
    {
      get { return Node.InnerText; }
      set { Node.InnerText = value.ToString(); }
    }

    public IXMLDOMNode appendChild(IXMLDOMNode newChild)
    {
      Node.AppendChild(((XMLDOMNode)newChild).Node);
      return newChild;
    }

    public IXMLDOMNode createNode(object Type, string name, string namespaceURI)
    {
      return new XMLDOMNode(((XmlDocument)Node).CreateNode(
        (XmlNodeType)(DOMNodeType)Type, name, namespaceURI));
    }
  }
}
