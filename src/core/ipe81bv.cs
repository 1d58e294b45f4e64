using System;
using System.Xml;

namespace nsoftware.core {
  // XML reader: parses a file or a text into a document, then selects elements with simple paths
  // such as "/Root/Child", "/Root/[2]" (the second child element) or "/[1]" (the root element).
  internal class ipe81bv : ipe81cg {
    private ipe81j8 listener = null;
    private bool buildDom = true;
    private XmlDocument document = null;
    private XmlElement selected = null;

    public ipe81bv(object listener, object context) : base(context) {
      this.listener = listener as ipe81j8;
    }

    // Clears the parsed document and the selection.
    public void ax() {
      document = null;
      selected = null;
    }

    public void g(bool value) {
      buildDom = value;
    }

    // Parses a file.
    public void ap(string fileName) {
      XmlDocument parsed = new XmlDocument();
      try {
        parsed.Load(fileName);
      }
      catch (Exception ex) {
        throw new ipe81dd(ex, 101, "Could not parse XML file " + fileName + ": " + ex.Message);
      }
      Parsed(parsed);
    }

    // Parses a text.
    public void ao(string text) {
      XmlDocument parsed = new XmlDocument();
      try {
        parsed.LoadXml(text);
      }
      catch (Exception ex) {
        throw new ipe81dd(ex, 101, "Could not parse XML: " + ex.Message);
      }
      Parsed(parsed);
    }

    private void Parsed(XmlDocument parsed) {
      document = buildDom ? parsed : null;
      selected = buildDom ? parsed.DocumentElement : null;
    }

    // Selects the element at the path.
    public void al(string path) {
      if (document == null) {
        throw new ipe81dd(102, "No XML document has been parsed.");
      }
      XmlNode current = document;
      foreach (string step in path.Split('/')) {
        if (step.Length == 0) continue;
        string name = step;
        int position = 1;
        int open = step.IndexOf('[');
        if (open >= 0 && step.EndsWith("]")) {
          name = step.Substring(0, open);
          position = int.Parse(step.Substring(open + 1, step.Length - open - 2));
        }
        XmlNode found = null;
        int seen = 0;
        foreach (XmlNode child in current.ChildNodes) {
          if (child.NodeType == XmlNodeType.Element && (name.Length == 0 || child.Name == name) && ++seen == position) {
            found = child;
            break;
          }
        }
        if (found == null) {
          throw new ipe81dd(103, "XPath not found: " + path + ".");
        }
        current = found;
      }
      if (!(current is XmlElement)) {
        throw new ipe81dd(103, "XPath not found: " + path + ".");
      }
      selected = (XmlElement)current;
    }

    // Name of the selected element.
    public string ap() {
      return selected == null ? ipe81cg.d : selected.Name;
    }

    // Text of the selected element.
    public string au() {
      return selected == null ? ipe81cg.d : selected.InnerText;
    }

    // The attributes of the selected element.
    public nsoftware.core.j2cs.ipe81g av() {
      nsoftware.core.j2cs.ipe81g attributes = new nsoftware.core.j2cs.ipe81g();
      if (selected != null) {
        foreach (XmlAttribute attribute in selected.Attributes) {
          attributes.a(new ipe81o(attribute.Name, attribute.Value));
        }
      }
      return attributes;
    }

    // The child elements of the selected element.
    public nsoftware.core.j2cs.ipe81g ao() {
      nsoftware.core.j2cs.ipe81g children = new nsoftware.core.j2cs.ipe81g();
      if (selected != null) {
        foreach (XmlNode child in selected.ChildNodes) {
          if (child.NodeType == XmlNodeType.Element) {
            children.a(new ipe81hn(child.Name, child.InnerText));
          }
        }
      }
      return children;
    }
  }
}
