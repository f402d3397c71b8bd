// Stand-in for Rhino's PythonScript: runs the script with IronPython, so a script that needs
// Rhino's own modules only runs in Rhino. A Python error is printed and ExecuteFile returns false.
using IronPython.Hosting;
using Microsoft.Scripting.Hosting;

namespace Rhino.Runtime
{
    public class PythonScript
    {
        private readonly ScriptEngine engine = Python.CreateEngine();

        public static PythonScript Create() => new PythonScript();

        public bool ExecuteFile(string path)
        {
            try
            {
                engine.ExecuteFile(path);
                return true;
            }
            catch (Exception ex)
            {
                RhinoApp.WriteLine(ex.Message);
                return false;
            }
        }
    }
}
