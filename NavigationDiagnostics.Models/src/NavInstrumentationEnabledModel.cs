/*
 * Bit mask of the instrumentation categories that the navigation firmware records. TestBits reads
 * the mask last read from the unit; SetBits and ClearBits stage a new mask from it for Set.
 */
namespace NavigationDiagnostics.Models
{
    public class NavInstrumentationEnabledModel : WritableFieldInt
    {
        public NavInstrumentationEnabledModel() :
            base("v1/setup/instrumentation-enabled")
        {
        }

        public bool TestBits(int bits)
        {
            return (CurrentValue & bits) != 0;
        }

        public void SetBits(int bits)
        {
            NewValue = CurrentValue | bits;
        }

        public void ClearBits(int bits)
        {
            NewValue = CurrentValue & ~bits;
        }
    }
}
