namespace MultiCameraReadFuserViewer
{
    /// <summary>
    /// Progress sink for long work: a named stage maps onto [currentRangeMin, currentRangeMax] of
    /// the overall progress, and Update reports current of total within that stage.
    /// </summary>
    public interface IProgressWindow
    {
        void SetCurrentRange(string rangeName, double currentRangeMin, double currentRangeMax);

        void SetIndeterminate(bool value);

        void Update(int current, int total);
    }
}
