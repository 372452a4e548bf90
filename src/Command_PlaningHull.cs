namespace CompilerNamespace
{
  /// <summary>
  /// ScriptRunner style lets the script run other commands through the command line.
  /// </summary>
  [Rhino.Commands.CommandStyle(Rhino.Commands.Style.ScriptRunner)]
  public class Command_PlaningHull : Rhino.Commands.Command
  {
    public override string EnglishName { get { return "PlaningHull"; } }
    /// <summary>
    /// Script and compiled code are kept per command instance, so decryption and compilation happen
    /// only on the first run.
    /// </summary>
    private Rhino.Runtime.PythonScript m_script = null;
    private Rhino.Runtime.PythonCompiledCode m_compiledCode = null;

    /// <summary>This method is called when the user runs the command.</summary>
    protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
    {
      CompilerPlugin.LoadLibraries();

      // Compile the script code if it has not been previously done.
      if (m_compiledCode == null)
      {
        // Get the encrypted source from the embedded resource.
        var resourceManager = new System.Resources.ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
        // Null here makes DecryptString throw; an empty string decrypts to empty text.
        var text = resourceManager.GetString("PlaningHull");

        // Decrypt the script code
        text = DecryptString(text);

        m_script = Rhino.Runtime.PythonScript.Create();
        m_compiledCode = m_script.Compile(text);
      }

      if (m_compiledCode == null)
      {
        // If the compiler is null (which would be highly unusual), then the
        // script code could not be retrieved or compiled.
        Rhino.RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", this.EnglishName);
        return Rhino.Commands.Result.Failure;
      }

      // Binds the active document and sets __name__ so code guarded by a main check runs.
      m_script.ScriptContextDoc = doc;
      m_script.SetVariable("__name__", "__main__");

      // Execute the script code.
      m_compiledCode.Execute(m_script);

      return Rhino.Commands.Result.Success;
    }

    /// <summary>
    /// Base64 input, AES-128 in CBC mode with PKCS7 padding, UTF-8 output; the same 16 GUID bytes
    /// serve as key and IV.
    /// </summary>
    private string DecryptString(string text)
    {
      // Check arguments.
      if (text == null)
        throw new System.ArgumentNullException("text");
      if (text.Length == 0)
        return string.Empty;

      // Throws FormatException on text that is not valid Base64.
      byte[] textBytes = System.Convert.FromBase64String(text);

      // Create a RijndaelManaged object. 
      var aes = new System.Security.Cryptography.RijndaelManaged();
      aes.KeySize = 128;
      aes.BlockSize = 128;

      System.Guid guid = new System.Guid("ad9dc3f1-6081-4aec-a70f-a974fcc84c30");
      aes.Key = guid.ToByteArray();
      aes.IV = guid.ToByteArray();

      aes.Mode = System.Security.Cryptography.CipherMode.CBC;
      aes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

      System.Security.Cryptography.ICryptoTransform decryptor = aes.CreateDecryptor();
      // Throws CryptographicException when padding or key do not match.
      byte[] decryptedBytes = decryptor.TransformFinalBlock(textBytes, 0, textBytes.Length);

      // Convert the decrypted bytes to a string.
      return System.Text.Encoding.UTF8.GetString(decryptedBytes);
    }
  }
}
