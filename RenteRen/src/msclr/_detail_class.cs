/*
 * _safe_true holds the non-null dummy_string reference and _safe_false holds null, so the pair
 * differs only by nullness.
 */
namespace msclr
{
    internal struct _detail_class
    {
        public static string _safe_true = _detail_class.dummy_struct.dummy_string;

        public static string _safe_false = null;

        public struct dummy_struct
        {
            public static readonly string dummy_string = "";
        }
    }
}
