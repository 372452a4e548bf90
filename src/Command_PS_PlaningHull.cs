/*
 * Runs an embedded Grasshopper definition as a Rhino command. On the first run, RunCommand reads a
 * resource string and passes it through DecryptString, which does Base64 decoding, then AES-128
 * CBC with PKCS7 padding, then UTF-8 decoding. The decoded text is parsed as binary or XML,
 * depending on the definition name, and the result is cached in _ghDoc. On every run, that
 * document's solution is expired and the document is handed to the Grasshopper player's
 * RunAsCommand through reflection, which supplies the command result.
 */
using System.Linq;

namespace CompilerNamespace
{
  [Rhino.Commands.CommandStyle(Rhino.Commands.Style.Hidden | Rhino.Commands.Style.ScriptRunner)]
  public class Command_PS_PlaningHull : Rhino.Commands.Command
  {
    public override string EnglishName { get { return "PS_PlaningHull"; } }
    private string _definitionName = "PS_PlaningHull.gh";
    /// <summary>
    /// Set on the first run and reused afterwards, so the resource is decoded only once per command
    /// instance.
    /// </summary>
    private Grasshopper.Kernel.GH_Document _ghDoc = null;

    /// <summary>This method is called when the user runs the command.</summary>
    protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
    {
      if (_ghDoc == null)
      {
        // Extract binary GH definition from resources.
        var deserializer = new GH_IO.Serialization.GH_Archive();

        var resourceManager = new System.Resources.ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
        var text = resourceManager.GetString("PS_PlaningHull");
        text = DecryptString(text);

        // A ".gh" name means the decrypted text is itself Base64 of a binary archive; any other
        // name means it is treated as XML.
        if (_definitionName.EndsWith(".gh", System.StringComparison.OrdinalIgnoreCase))
        {
          var bytes = System.Convert.FromBase64String(text);
          deserializer.Deserialize_Binary(bytes);
        }

        else
          deserializer.Deserialize_Xml(text);

        _ghDoc = new Grasshopper.Kernel.GH_Document();
        deserializer.ExtractObject(_ghDoc, "Definition");
      }

      // Use the runScript method on the GrasshopperPlayer PlugIn object.
      // Note: Calling GetPlugInObject will automatically load the GH player if it is not already loaded.
      var player = Rhino.RhinoApp.GetPlugInObject("Grasshopper");
      // The method is found by name at run time, so a player without RunAsCommand gives null here
      // instead of failing to build.
      var methodInfo = player.GetType().GetMethod("RunAsCommand");
      if (methodInfo == null)
      {
        Rhino.RhinoApp.WriteLine("GrasshopperPlayer functionality not found. Make sure you are runninng at least Rhino 7");
        return Rhino.Commands.Result.Failure;
      }

      // Expiring makes the cached definition recompute on this run instead of keeping the previous
      // solution.
      _ghDoc.ExpireSolution();
      return (Rhino.Commands.Result)methodInfo.Invoke(player, new object[] { _ghDoc, this, doc, mode });
    }

    private string DecryptString(string text)
    {
      // Check arguments.
      if (text == null)
        throw new System.ArgumentNullException("text");
      // An empty resource returns an empty string without reaching the cipher.
      if (text.Length == 0)
        return string.Empty;

      byte[] textBytes = System.Convert.FromBase64String(text);

      // Create a RijndaelManaged object. 
      var aes = new System.Security.Cryptography.RijndaelManaged();
      aes.KeySize = 128;
      aes.BlockSize = 128;

      System.Guid guid = new System.Guid("11a339a3-f7e0-0fc0-c3d5-680f602333ee");
      // A Guid gives exactly 16 bytes, matching the 128-bit key size, and the same bytes also
      // serve as the IV.
      aes.Key = guid.ToByteArray();
      aes.IV = guid.ToByteArray();

      aes.Mode = System.Security.Cryptography.CipherMode.CBC;
      aes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

      System.Security.Cryptography.ICryptoTransform decryptor = aes.CreateDecryptor();
      byte[] decryptedBytes = decryptor.TransformFinalBlock(textBytes, 0, textBytes.Length);

      // Convert the decrypted bytes to a string.
      return System.Text.Encoding.UTF8.GetString(decryptedBytes);
    }
  }
}
