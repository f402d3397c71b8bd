/*
 * Registers the plug-in singleton, reports its install directory, and loads a toolbar file from
 * that directory once Rhino first goes idle. The constructor stores Instance, which the command
 * reads to locate its script. InstallDirectory is derived from the executing assembly's location.
 * OnLoad only subscribes to the Idle event, and the handler unsubscribes itself before loading, so
 * the toolbar load is attempted a single time.
 */
using System;
using System.IO;
using System.Reflection;
using Rhino.PlugIns;

namespace DepthStudio
{
    public class DepthStudioPlugIn : PlugIn
    {
        public static DepthStudioPlugIn Instance { get; private set; }

        public DepthStudioPlugIn()
        {
            Instance = this;
        }

        /// <summary>
        /// Recomputed on every read. It yields an empty string when the location has no directory
        /// part or reading it throws, so callers always receive a non-null string.
        /// </summary>
        public string InstallDirectory
        {
            get
            {
                try
                {
                    return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? "";
                }
                catch
                {
                    return "";
                }
            }
        }

        protected override LoadReturnCode OnLoad(ref string errorMessage)
        {
            Rhino.RhinoApp.WriteLine("DepthStudio: plugin loaded from " + InstallDirectory);
            Rhino.RhinoApp.Idle += LoadToolbarOnce;
            return LoadReturnCode.Success;
        }

        private void LoadToolbarOnce(object sender, EventArgs e)
        {
            // Removing the handler before loading keeps it one-shot even though Idle fires
            // repeatedly.
            Rhino.RhinoApp.Idle -= LoadToolbarOnce;
            try
            {
                LoadToolbarByApi();
            }
            catch (Exception ex)
            {
                Rhino.RhinoApp.WriteLine("DepthStudio: toolbar load failed: " + ex.Message);
            }
        }

        private void LoadToolbarByApi()
        {
            string dir = InstallDirectory;
            string rui = Path.Combine(dir, "DepthStudio.rui");
            string fallback = Path.Combine(dir, "depth.rui");
            // DepthStudio.rui wins when it is present; otherwise depth.rui is tried, and both
            // paths are printed if neither exists.
            string chosen = File.Exists(rui) ? rui : fallback;

            if (!File.Exists(chosen))
            {
                Rhino.RhinoApp.WriteLine("DepthStudio: toolbar RUI not found.");
                Rhino.RhinoApp.WriteLine("Expected:");
                Rhino.RhinoApp.WriteLine(rui);
                Rhino.RhinoApp.WriteLine("or:");
                Rhino.RhinoApp.WriteLine(fallback);
                return;
            }

            var files = Rhino.RhinoApp.ToolbarFiles;
            if (files == null)
            {
                Rhino.RhinoApp.WriteLine("DepthStudio: RhinoApp.ToolbarFiles not available.");
                return;
            }

            // When the file is already open, Open is skipped so it is not loaded twice. An
            // exception from FindByPath falls through to Open.
            try
            {
                if (files.FindByPath(chosen) != null)
                {
                    Rhino.RhinoApp.WriteLine("DepthStudio: toolbar already loaded.");
                    return;
                }
            }
            catch
            {
                // Se FindByPath non è disponibile, proviamo direttamente Open.
            }

            // A null from Open is only reported on the command line, not raised as an error.
            if (files.Open(chosen) != null)
            {
                Rhino.RhinoApp.WriteLine("DepthStudio: toolbar loaded via RhinoCommon API.");
            }
            else
            {
                Rhino.RhinoApp.WriteLine("DepthStudio: toolbar API Open returned null.");
            }
        }
    }
}
