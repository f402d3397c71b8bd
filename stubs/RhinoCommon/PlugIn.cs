// Stand-in for Rhino's plug-in base class; Load is how the host's part calls OnLoad.
namespace Rhino.PlugIns
{
    public enum LoadReturnCode
    {
        Success
    }

    public abstract class PlugIn
    {
        protected virtual LoadReturnCode OnLoad(ref string errorMessage) => LoadReturnCode.Success;

        public LoadReturnCode Load(ref string errorMessage) => OnLoad(ref errorMessage);
    }
}
