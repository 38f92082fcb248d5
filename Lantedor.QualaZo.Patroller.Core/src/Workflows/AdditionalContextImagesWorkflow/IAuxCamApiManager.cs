namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    /// <summary>
    /// Interface describing a set of services to interact with the API of an additional camera.
    /// </summary>
    public interface IAuxCamApiManager
    {
    }
}
