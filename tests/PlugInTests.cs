/*
 * Tests the plug-in by calling its protected members through reflection, as Rhino does, and checks
 * both each call's return value and what it wrote to the console. Run swaps Console.Out for a
 * StringWriter for the length of one call. RunTwice builds on Run to check that each command
 * succeeds twice on one instance.
 */
using System.Linq;

namespace Tests
{
  /// <summary>
  /// One class, since the tests capture System.Console.Out and xunit runs classes in parallel.
  /// </summary>
  public class PlugInTests
  {
    private const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;

    /// <summary>Calls a protected or private method as Rhino does, and returns what it wrote.</summary>
    private static string Run(object target, string method, object[] args, out object result)
    {
      var output = new System.IO.StringWriter();
      var console = System.Console.Out;
      // Console.Out is process-wide, so anything written during the call lands in this writer.
      System.Console.SetOut(output);
      try
      {
        result = target.GetType().GetMethod(method, Flags).Invoke(target, args);
      }
      finally
      {
        // Restored in finally, so a call that throws does not leave the console redirected for
        // later tests.
        System.Console.SetOut(console);
      }
      return output.ToString();
    }

    [Xunit.Fact]
    public void LoadingWelcomesAndSucceeds()
    {
      // OnLoad takes a ref string, so the one-element array carries the null error message in and
      // any value written back out.
      var text = Run(new CompilerNamespace.CompilerPlugin(), "OnLoad", new object[] { null }, out var rc);
      Xunit.Assert.Equal(Rhino.PlugIns.LoadReturnCode.Success, rc);
      Xunit.Assert.Equal("Welcome to RalvoNix Basic", text.Trim());
    }

    /// <summary>Runs the command twice on one instance, each run a success, and returns what each wrote.</summary>
    private static string[] RunTwice(Rhino.Commands.Command command)
    {
      var texts = new string[2];
      for (int run = 0; run < texts.Length; run++)
      {
        // Each run gets a fresh document but the same command instance, so the second run checks
        // that state left by the first does no harm.
        var args = new object[] { new Rhino.RhinoDoc(), Rhino.Commands.RunMode.Interactive };
        texts[run] = Run(command, "RunCommand", args, out var result);
        Xunit.Assert.Equal(Rhino.Commands.Result.Success, result);
      }
      return texts;
    }

    [Xunit.Fact]
    public void PlaningHullRunsItsScriptOnEachRun()
    {
      Xunit.Assert.All(RunTwice(new CompilerNamespace.Command_PlaningHull()),
        text => Xunit.Assert.StartsWith("PlaningHull: designing a planing hull in <Rhino.RhinoDoc object", text));
    }

    [Xunit.Fact]
    public void PS_PlaningHullSolvesItsDefinitionOnEachRun()
    {
      var lines = new[] { "Length: 8 m", "Beam: 2.6 m", "Deadrise: 18 deg", "Hull: planing hull surface" };
      // Each line is prefixed with the command's name and ended by Environment.NewLine, e.g.
      // "PS_PlaningHull: Length: 8 m" plus a newline, with all four lines in order.
      var expected = string.Concat(lines.Select(line => "PS_PlaningHull: " + line + System.Environment.NewLine));
      Xunit.Assert.All(RunTwice(new CompilerNamespace.Command_PS_PlaningHull()), text => Xunit.Assert.Equal(expected, text));
    }

    [Xunit.Fact]
    public void DecryptStringRefusesNullAndKeepsEmptyText()
    {
      var command = new CompilerNamespace.Command_PlaningHull();
      // Invoke wraps what the method throws, so the ArgumentNullException is read from
      // InnerException.
      var error = Xunit.Assert.Throws<System.Reflection.TargetInvocationException>(() => Run(command, "DecryptString", new object[] { null }, out _));
      Xunit.Assert.Equal("text", Xunit.Assert.IsType<System.ArgumentNullException>(error.InnerException).ParamName);
      Run(command, "DecryptString", new object[] { "" }, out var text);
      Xunit.Assert.Equal(string.Empty, text);
    }
  }
}
