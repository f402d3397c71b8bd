// Stand-in for Rhino's RhinoApp: the command history is standard output, Idle is raised by the
// host's part through RaiseIdle, and ToolbarFiles keeps the toolbar files opened in this session.
using System.Xml;
using System.Xml.Linq;

namespace Rhino
{
    public static class RhinoApp
    {
        public static event EventHandler? Idle;

        public static ToolbarFileCollection ToolbarFiles { get; } = new ToolbarFileCollection();

        public static void WriteLine(string message) => Console.WriteLine(message);

        public static void RaiseIdle() => Idle?.Invoke(null, EventArgs.Empty);
    }

    public class ToolbarFileCollection
    {
        private readonly Dictionary<string, XDocument> open = new Dictionary<string, XDocument>();

        public XDocument? FindByPath(string path) => open.GetValueOrDefault(Path.GetFullPath(path));

        // A toolbar file is an XML document whose root is RhinoUI; anything else is not opened.
        public XDocument? Open(string path)
        {
            try
            {
                var doc = XDocument.Load(path);
                if (doc.Root?.Name != "RhinoUI")
                    return null;
                return open[Path.GetFullPath(path)] = doc;
            }
            catch (Exception ex) when (ex is IOException || ex is XmlException || ex is UnauthorizedAccessException)
            {
                return null;
            }
        }
    }
}
