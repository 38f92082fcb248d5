/*
 * Manages plate lists: it deletes one by path or starts a search for lists.
 */
namespace Lantedor.QualaZo.Patroller.Core
{
    public interface IPlatelistManager
    {
        void DeletePlateList(string platelistPath);
        void TriggerPlateListDiscovery();
    }
}
