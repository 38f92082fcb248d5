// Stand-in for the maker's Lantedor.Sdk workspace: the object that outside SDK code sees of a
// program's workspace (030 and 031 build one around themselves). A host library: it only keeps the
// workspace it wraps.
namespace Lantedor.Sdk.Workspace
{
    public class Workspace
    {
        public Workspace(Lantedor.Workspace.IWorkspace workspace)
        {
            Inner = workspace;
        }

        public Lantedor.Workspace.IWorkspace Inner { get; }
    }
}
