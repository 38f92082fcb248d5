namespace Lantedor.QualaZo.Patroller.Common.Tasks
{
    /// <summary>
    /// The technology a task belongs to; TaskAttribute and ITaskDescriptor carry it, and None is
    /// what a task declared without one gets.
    /// </summary>
    public enum TechnologyType
    {
        None
    }
}
