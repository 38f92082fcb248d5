/*
 * Turns two hardware flags into a board type and a display name for it.
 */
namespace NavigationDiagnostics.Infrastructure
{
    public class BoardTypeIds
    {

        public static string GetName(bool isZ3, bool isRTK)
        {
            return GetName(GetId(isZ3, isRTK));
        }

        public static BoardTypeId GetId(bool isZ3, bool isRTK)
        {
            // RTK matters only on a Z3 board: (false, true) and (false, false) both give SharpX,
            // and (true, false) gives SharpZ3_ADR.
            return isZ3 ? (isRTK ? BoardTypeId.SharpZ3_RTK : BoardTypeId.SharpZ3_ADR) : BoardTypeId.SharpX;
        }

        public static string GetName(BoardTypeId boardTypeId)
        {
            switch (boardTypeId)
            {
                case BoardTypeId.SharpX:
                    return "SharpX ADR";
                case BoardTypeId.SharpZ3_ADR:
                    return "SharpZ3 ADR";
                case BoardTypeId.SharpZ3_RTK:
                    return "SharpZ3 RTK";
                default:
                    // Any value not listed above returns an empty string rather than throwing.
                    return "";

            }
        }
    }
}
