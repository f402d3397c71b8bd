// Does Rhino's part for the plug-in: creates its PlugIn and commands, loads it, raises Idle once,
// then runs the command named on each line of standard input.
using System.Reflection;
using Rhino;
using Rhino.Commands;
using Rhino.PlugIns;

var types = Assembly.Load("DepthStudio").GetTypes();
var plugIn = (PlugIn)Activator.CreateInstance(types.Single(t => t.IsSubclassOf(typeof(PlugIn))))!;
var commands = types.Where(t => t.IsSubclassOf(typeof(Command))).Select(t => (Command)Activator.CreateInstance(t)!).ToList();

string errorMessage = "";
plugIn.Load(ref errorMessage);
RhinoApp.RaiseIdle();

while (Console.ReadLine() is string line)
{
    string name = line.Trim().TrimStart('_');
    var command = commands.Find(c => string.Equals(c.EnglishName, name, StringComparison.OrdinalIgnoreCase));
    Console.WriteLine(command == null ? "Unknown command: " + name : command.EnglishName + ": " + command.Run(new RhinoDoc(), RunMode.Interactive));
}
