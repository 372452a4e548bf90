namespace Tests
{
  /// <summary>
  /// One class, since the tests capture System.Console.Out and xunit runs classes in parallel.
  /// </summary>
  public class PlugInTests
  {
    private const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;

    /// <summary>Calls a protected or private method as Rhino does, and returns what it wrote.</summary>
    private static string Run(object target, System.Type type, string method, object[] args, out object result)
    {
      var output = new System.IO.StringWriter();
      var console = System.Console.Out;
      System.Console.SetOut(output);
      try
      {
        result = type.GetMethod(method, Flags).Invoke(target, args);
      }
      finally
      {
        System.Console.SetOut(console);
      }
      return output.ToString();
    }

    [Xunit.Fact]
    public void LoadingWelcomesAndSucceeds()
    {
      var text = Run(new CompilerNamespace.CompilerPlugin(), typeof(CompilerNamespace.CompilerPlugin), "OnLoad", new object[] { null }, out var rc);
      Xunit.Assert.Equal(Rhino.PlugIns.LoadReturnCode.Success, rc);
      Xunit.Assert.Equal("Welcome to RalvoNix Basic", text.Trim());
    }
  }
}
