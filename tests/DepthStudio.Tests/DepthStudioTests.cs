/*
 * Drives the DepthStudio plug-in and command through the RhinoCommon stubs, capturing what they
 * print by swapping Console.Out. Each test stages toolbar or script files in the plug-in's install
 * directory, runs Load or the command, checks the captured text or the marker file, and restores
 * the directory in a finally block.
 */
using Rhino;
using Rhino.Commands;
using Xunit;

// The plug-in, RhinoApp and the plug-in's folder are shared, and output is read from Console.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DepthStudio.Tests
{
    public class DepthStudioTests
    {
        private static readonly string Dir = new DepthStudioPlugIn().InstallDirectory;
        private static readonly string Marker = Path.Combine(Dir, "script_ran.txt");

        /// <summary>
        /// Console.Out is put back in finally so that a throwing action does not leave later tests
        /// writing into this StringWriter.
        /// </summary>
        private static string Capture(Action action)
        {
            var previous = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(previous);
            }
            return output.ToString();
        }

        /// <summary>
        /// Loads the plug-in and raises Idle once, as the host does, capturing the output of both
        /// steps.
        /// </summary>
        private static string Load()
        {
            var plugIn = new DepthStudioPlugIn();
            string errorMessage = "";
            return Capture(() =>
            {
                plugIn.Load(ref errorMessage);
                RhinoApp.RaiseIdle();
            });
        }

        private static Result RunDepthStudio(out string output)
        {
            new DepthStudioPlugIn();
            // Failure is only the starting value, and the lambda replaces it with whatever Run
            // returns.
            var result = Result.Failure;
            output = Capture(() => result = new DepthStudioCommand().Run(new RhinoDoc(), RunMode.Interactive));
            return result;
        }

        // Each script writes its own tag into the marker file, so a test sees which one ran.
        private static void WriteScript(string name, string tag) =>
            File.WriteAllText(Path.Combine(Dir, name), $"with open(r'{Marker}', 'w') as f:\n    f.write('{tag}')\n");

        /// <summary>
        /// File.Delete does nothing for a missing file, so this works whether or not a test created
        /// the marker. The pattern also catches the broken script from the failure test.
        /// </summary>
        private static void RemoveScripts()
        {
            foreach (var file in Directory.GetFiles(Dir, "depth_rhino_tool_studio*.py"))
                File.Delete(file);
            File.Delete(Marker);
        }

        [Fact]
        public void LoadOpensToolbarOnFirstIdle()
        {
            string output = Load();

            Assert.Contains("DepthStudio: plugin loaded from " + Dir, output);
            Assert.Contains("DepthStudio: toolbar loaded via RhinoCommon API.", output);
            // The test expects a second Idle to print nothing, so the toolbar work must happen
            // only on the first Idle.
            Assert.Equal("", Capture(RhinoApp.RaiseIdle));
        }

        [Fact]
        public void LoadToolbarBranches()
        {
            string rui = Path.Combine(Dir, "DepthStudio.rui");
            string fallback = Path.Combine(Dir, "depth.rui");
            string saved = rui + ".saved";
            // With DepthStudio.rui moved aside, depth.rui is the only toolbar file left, and later
            // neither file exists.
            File.Move(rui, saved);
            try
            {
                File.Copy(saved, fallback);
                Assert.Contains("DepthStudio: toolbar loaded via RhinoCommon API.", Load());
                // RhinoApp.ToolbarFiles is static and keeps opened documents keyed by full path,
                // so the second Load can find the document the first one opened.
                Assert.Contains("DepthStudio: toolbar already loaded.", Load());

                File.Delete(fallback);
                string output = Load();
                // With both files gone, the message is expected to name each path that was tried.
                Assert.Contains("DepthStudio: toolbar RUI not found.", output);
                Assert.Contains(rui, output);
                Assert.Contains(fallback, output);
            }
            finally
            {
                File.Delete(fallback);
                // Puts the original toolbar file back for the other tests.
                File.Move(saved, rui);
            }
        }

        [Fact]
        public void CommandRunsScriptFromPlugInFolder()
        {
            string script = Path.Combine(Dir, "depth_rhino_tool_studio_modern_v57_PACKAGE_FINAL.py");
            WriteScript(Path.GetFileName(script), "ran");
            try
            {
                Assert.Equal(Result.Success, RunDepthStudio(out string output));
                Assert.Contains(script, output);
                Assert.Equal("ran", File.ReadAllText(Marker));
            }
            finally
            {
                RemoveScripts();
            }
        }

        [Fact]
        public void CommandTakesFirstCandidateOverWildcardMatch()
        {
            WriteScript("depth_rhino_tool_studio_a.py", "wildcard");
            WriteScript("depth_rhino_tool_studio_modern_v56_PRO_definitivo.py", "v56");
            WriteScript("depth_rhino_tool_studio_modern_v57_PACKAGE_FINAL_FIXED.py", "fixed");
            try
            {
                Assert.Equal(Result.Success, RunDepthStudio(out _));
                // The marker holds "fixed", so the FINAL_FIXED name is chosen over both the v56
                // script and the file that matches only the wildcard.
                Assert.Equal("fixed", File.ReadAllText(Marker));
            }
            finally
            {
                RemoveScripts();
            }
        }

        [Fact]
        public void CommandFailsWithItsMessage()
        {
            Assert.Equal(Result.Failure, RunDepthStudio(out string output));
            Assert.Contains("DepthStudio: Python script not found.", output);
            Assert.Contains(Dir, output);

            File.WriteAllText(Path.Combine(Dir, "depth_rhino_tool_studio_broken.py"), "raise ValueError('broken script')\n");
            try
            {
                // The stub's ExecuteFile prints the Python error message and returns false, and
                // the command is expected to report that as Failure.
                Assert.Equal(Result.Failure, RunDepthStudio(out output));
                Assert.Contains("broken script", output);
            }
            finally
            {
                RemoveScripts();
            }
        }
    }
}
