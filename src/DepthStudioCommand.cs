/*
 * Runs a Python script that sits beside the plug-in assembly when the DepthStudio command is
 * invoked. RunCommand asks the plug-in singleton for its install directory, and FindPythonScript
 * picks a script there. RhinoCommon's PythonScript engine then executes that file. Every failure
 * path writes a message to the Rhino command line and returns Result.Failure.
 */
using System;
using System.IO;
using Rhino.Commands;
using Rhino.Runtime;

namespace DepthStudio
{
    public class DepthStudioCommand : Command
    {
        public override string EnglishName => "DepthStudio";

        /// <summary>
        /// Returns the first listed candidate that exists, checked in array order. Failing that, it
        /// returns the first file matching the wildcard pattern as returned by Directory.GetFiles.
        /// Otherwise it returns an empty string, which the caller treats as not found.
        /// </summary>
        private string FindPythonScript(string dir)
        {
            // Prioritizza il package finale; se non lo trova, prova anche altri nomi storici.
            string[] candidates =
            {
                "depth_rhino_tool_studio_modern_v57_PACKAGE_FINAL.py",
                "depth_rhino_tool_studio_modern_v57_PACKAGE_FINAL_FIXED.py",
                "depth_rhino_tool_studio_modern_v56_PRO_definitivo.py",
                "depth_rhino_tool_studio_modern_v55_responsive_dragdrop_closed_nobase.py"
            };

            foreach (var name in candidates)
            {
                string p = Path.Combine(dir, name);
                if (File.Exists(p))
                    return p;
            }

            // A missing or unreadable directory, or an empty dir path, throws here. The exception
            // is swallowed so the caller can print the directory in its own message.
            try
            {
                var files = Directory.GetFiles(dir, "depth_rhino_tool_studio*.py");
                if (files.Length > 0)
                    return files[0];
            }
            catch
            {
                // Se la cartella non e leggibile, il controllo successivo dara il messaggio piu chiaro.
            }

            return "";
        }

        protected override Result RunCommand(Rhino.RhinoDoc doc, RunMode mode)
        {
            try
            {
                string dir = DepthStudioPlugIn.Instance.InstallDirectory;

                // L'utente non deve mai digitare _RunPythonScript: apriamo noi lo script.
                string script = FindPythonScript(dir);

                // The File.Exists recheck also catches the empty string that FindPythonScript
                // returns when nothing matched.
                if (string.IsNullOrWhiteSpace(script) || !File.Exists(script))
                {
                    Rhino.RhinoApp.WriteLine("DepthStudio: Python script not found.");
                    Rhino.RhinoApp.WriteLine("Put the Python script in:");
                    Rhino.RhinoApp.WriteLine(dir);
                    return Result.Failure;
                }

                Rhino.RhinoApp.WriteLine("DepthStudio: executing python directly:");
                Rhino.RhinoApp.WriteLine(script);

                // Create can yield null when no Python engine is available, so it is checked
                // before use.
                var py = PythonScript.Create();
                if (py == null)
                {
                    Rhino.RhinoApp.WriteLine("DepthStudio: Python engine not available.");
                    return Result.Failure;
                }

                // The boolean from ExecuteFile becomes the command result, and exceptions from any
                // earlier step land in the catch below.
                return py.ExecuteFile(script) ? Result.Success : Result.Failure;
            }
            catch (Exception ex)
            {
                Rhino.RhinoApp.WriteLine("DepthStudio error: " + ex.Message);
                return Result.Failure;
            }
        }
    }
}
