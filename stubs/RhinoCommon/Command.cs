// Stand-in for Rhino's command base class and document; Run is how the host's part calls
// RunCommand when the command's name is typed.
namespace Rhino
{
    public class RhinoDoc
    {
    }
}

namespace Rhino.Commands
{
    public enum Result
    {
        Success,
        Failure
    }

    public enum RunMode
    {
        Interactive,
        Scripted
    }

    public abstract class Command
    {
        public abstract string EnglishName { get; }

        protected abstract Result RunCommand(RhinoDoc doc, RunMode mode);

        public Result Run(RhinoDoc doc, RunMode mode) => RunCommand(doc, mode);
    }
}
