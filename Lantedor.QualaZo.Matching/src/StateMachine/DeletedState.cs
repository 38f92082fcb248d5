/*
 * Removes a deleted plate list's local data. It deletes the text file if present, clears matcher
 * data keyed by that path, and then deletes the schema file if present.
 */
using System.IO;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.IO;

namespace Lantedor.QualaZo.Matching.StateMachine
{
    internal class DeletedState : PlateListState
    {
        #region Methods

        public override void UpdatePlateList(UpdateContext updateContext)
        {
            DeletePlateListFiles(updateContext.CurrentPlateList.Version);
        }

        private static void DeletePlateListFiles(PlateListVersion latestPlateListVersion)
        {
            string textFilePath = LocalFilePathBuilder.BuildPlateListTextFilePath(latestPlateListVersion);
            if (File.Exists(textFilePath))
            {
                File.Delete(textFilePath);
            }

            // The matcher data is cleared even when no text file existed, so stale matcher state
            // is dropped either way.
            MatcherData.Clear(textFilePath);

            string schemaFilePath = LocalFilePathBuilder.BuildPlateListSchemaFilePath(latestPlateListVersion);
            if (File.Exists(schemaFilePath))
            {
                File.Delete(schemaFilePath);
            }
        }

        #endregion
    }
}
