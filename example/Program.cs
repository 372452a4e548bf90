// An example that does Rhino's part for this plug-in: it loads CompilerPlugin, then runs the commands named
// on its command line against one document. Like Rhino, it reaches the protected members by reflection.
using System.Linq;

namespace Example
{
  public static class Program
  {
    public static void Main(string[] args)
    {
      var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
      var plugInType = typeof(CompilerNamespace.CompilerPlugin);
      var loadArgs = new object[] { null };
      var rc = plugInType.GetMethod("OnLoad", flags).Invoke(new CompilerNamespace.CompilerPlugin(), loadArgs);
      System.Console.WriteLine("Load: {0}", rc);

      var commands = plugInType.Assembly.GetTypes()
        .Where(type => type.IsSubclassOf(typeof(Rhino.Commands.Command)))
        .Select(type => (Rhino.Commands.Command)System.Activator.CreateInstance(type))
        .ToDictionary(command => command.EnglishName);
      var runCommand = typeof(Rhino.Commands.Command).GetMethod("RunCommand", flags);
      var doc = new Rhino.RhinoDoc();
      foreach (var name in args)
      {
        if (commands.TryGetValue(name, out var command))
          System.Console.WriteLine("{0}: {1}", name, runCommand.Invoke(command, new object[] { doc, Rhino.Commands.RunMode.Interactive }));
        else
          System.Console.WriteLine("Unknown command: {0}", name);
      }
    }
  }
}
