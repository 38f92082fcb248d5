// Stand-in for the maker's Lantedor.Matcher library: how a matched record is shown
// (ordered so that every covert kind compares >= CovertFalsePositive).
namespace Lantedor.Matcher
{
    public enum CovertType
    {
        VISIBLE = 0,
        CovertFalsePositive = 1,
        Covert = 2
    }
}
