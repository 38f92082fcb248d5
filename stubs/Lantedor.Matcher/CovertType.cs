// Stand-in for the maker's Lantedor.Matcher library: how a matched record is shown
// (ordered so that every covert kind compares >= CovertFalsePositive).
namespace Lantedor.Matcher
{
    public enum CovertType
    {
        VISIBLE = 0,
        CovertFalsePositive = 1,
        Covert = 2,
        // The plate-list code names the kinds of a list: NotCovert for a list that is not covert,
        // whose number is stored on its hits and read back as VISIBLE when missing; Hide and
        // Cover for the covert and the plain hot list ("Covert(Hide) > hot list(Cover)").
        NotCovert = VISIBLE,
        Hide = Covert,
        Cover = NotCovert
    }
}
