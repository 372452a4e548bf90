// Stand-in for Grasshopper and its archive library GH_IO, not Grasshopper itself: it holds only what the
// plug-in calls. The binary form of an archive is taken here as its XML text in UTF-8.
using System.Linq;

namespace GH_IO.Serialization
{
  /// <summary>An archive of named chunks, e.g. &lt;Archive&gt;&lt;chunk name="Definition"&gt;&lt;object&gt;...</summary>
  public class GH_Archive
  {
    private System.Xml.Linq.XElement _root;

    public void Deserialize_Binary(byte[] data)
    {
      Deserialize_Xml(System.Text.Encoding.UTF8.GetString(data));
    }

    public void Deserialize_Xml(string xml)
    {
      _root = System.Xml.Linq.XElement.Parse(xml);
    }

    /// <summary>Has the document read the objects of the chunk of that name.</summary>
    public void ExtractObject(Grasshopper.Kernel.GH_Document document, string name)
    {
      var chunks = _root.Elements("chunk").Where(chunk => (string)chunk.Attribute("name") == name);
      document.Objects.AddRange(chunks.SelectMany(chunk => chunk.Elements("object")).Select(item => item.Value));
    }
  }
}

namespace Grasshopper.Kernel
{
  /// <summary>A definition: the objects read from its archive.</summary>
  public class GH_Document
  {
    internal System.Collections.Generic.List<string> Objects { get; } = new System.Collections.Generic.List<string>();

    internal bool Expired { get; set; }

    /// <summary>Marks the document to be solved again.</summary>
    public void ExpireSolution()
    {
      Expired = true;
    }
  }
}

namespace Grasshopper
{
  /// <summary>The player that GetPlugInObject("Grasshopper") returns.</summary>
  public class GrasshopperPlayer
  {
    /// <summary>Solves an expired definition as the command: a line for each of its objects.</summary>
    public Rhino.Commands.Result RunAsCommand(Kernel.GH_Document definition, Rhino.Commands.Command command, Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
    {
      if (definition.Expired)
      {
        foreach (var item in definition.Objects)
          Rhino.RhinoApp.WriteLine("{0}: {1}", command.EnglishName, item);
        definition.Expired = false;
      }
      return Rhino.Commands.Result.Success;
    }
  }
}
