/*
 * The plugin entry point: OnLoad prints a fixed welcome line after base loading, and LoadLibraries
 * only sets a one-time flag that commands call first.
 */
namespace CompilerNamespace
{
  public class CompilerPlugin : Rhino.PlugIns.PlugIn
  {
    static bool librariesLoaded = false;

    internal static void LoadLibraries()
    {
      if (librariesLoaded)
        return;
      librariesLoaded = true;
    }

    protected override Rhino.PlugIns.LoadReturnCode OnLoad(ref string errorMessage)
    {
      var rc = base.OnLoad(ref errorMessage);
      string welcomeText = "Welcome to RalvoNix Basic";
      if (!string.IsNullOrWhiteSpace(welcomeText))
        Rhino.RhinoApp.WriteLine(welcomeText);
      return rc;
    }
  }
}
