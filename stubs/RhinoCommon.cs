// Stand-in for Rhino's SDK, not Rhino itself: it holds only what the plug-in calls, so that the plug-in
// builds and runs outside Rhino. Python scripts are handed to IronPython.
namespace Rhino
{
  /// <summary>The active document.</summary>
  public class RhinoDoc
  {
  }

  /// <summary>The application; its command line is the console here.</summary>
  public static class RhinoApp
  {
    public static void WriteLine(string message)
    {
      System.Console.WriteLine(message);
    }

    public static void WriteLine(string format, params object[] args)
    {
      System.Console.WriteLine(format, args);
    }

    /// <summary>The Grasshopper player for "Grasshopper"; null for any other name.</summary>
    public static object GetPlugInObject(string name)
    {
      return name == "Grasshopper" ? new Grasshopper.GrasshopperPlayer() : null;
    }
  }
}

namespace Rhino.Commands
{
  [System.Flags]
  public enum Style
  {
    Hidden = 1,
    ScriptRunner = 2
  }

  [System.AttributeUsage(System.AttributeTargets.Class)]
  public sealed class CommandStyleAttribute : System.Attribute
  {
    public CommandStyleAttribute(Style styles)
    {
    }
  }

  public enum Result
  {
    Success,
    Failure
  }

  public enum RunMode
  {
    Interactive
  }

  /// <summary>A command that the user runs by its English name.</summary>
  public abstract class Command
  {
    public abstract string EnglishName { get; }

    protected abstract Result RunCommand(RhinoDoc doc, RunMode mode);
  }
}

namespace Rhino.PlugIns
{
  public enum LoadReturnCode
  {
    Success
  }

  public abstract class PlugIn
  {
    protected virtual LoadReturnCode OnLoad(ref string errorMessage)
    {
      return LoadReturnCode.Success;
    }
  }
}

namespace Rhino.Runtime
{
  /// <summary>A Python script: one IronPython engine and scope an instance.</summary>
  public class PythonScript
  {
    private readonly Microsoft.Scripting.Hosting.ScriptEngine _engine = IronPython.Hosting.Python.CreateEngine();

    internal Microsoft.Scripting.Hosting.ScriptScope Scope { get; }

    private PythonScript()
    {
      // Lets a script import Rhino.
      _engine.Runtime.LoadAssembly(typeof(PythonScript).Assembly);
      Scope = _engine.CreateScope();
    }

    public static PythonScript Create()
    {
      return new PythonScript();
    }

    /// <summary>
    /// Compiled as statements, so that IronPython leaves __name__ to the scope.
    /// </summary>
    public PythonCompiledCode Compile(string script)
    {
      var source = _engine.CreateScriptSourceFromString(script, Microsoft.Scripting.SourceCodeKind.Statements);
      return new PythonCompiledCode(source.Compile());
    }

    /// <summary>The document that the module scriptcontext publishes as doc.</summary>
    public object ScriptContextDoc
    {
      set { IronPython.Hosting.Python.CreateModule(_engine, "scriptcontext").SetVariable("doc", value); }
    }

    public void SetVariable(string name, object value)
    {
      Scope.SetVariable(name, value);
    }
  }

  public class PythonCompiledCode
  {
    private readonly Microsoft.Scripting.Hosting.CompiledCode _code;

    internal PythonCompiledCode(Microsoft.Scripting.Hosting.CompiledCode code)
    {
      _code = code;
    }

    /// <summary>Runs the code in the scope of that script.</summary>
    public void Execute(PythonScript script)
    {
      _code.Execute(script.Scope);
    }
  }
}
