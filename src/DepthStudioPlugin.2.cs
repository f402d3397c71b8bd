using Rhino;
using Rhino.Geometry;
using Rhino.PlugIns;

namespace DepthStudio
{
    public class DepthStudioPlugin : PlugIn
    {
        public static DepthStudioPlugin Instance { get; private set; }

        public DepthStudioPlugin()
        {
            // Set in the constructor, so Instance stays null until the host constructs the
            // plug-in.
            Instance = this;
        }
    }
}
