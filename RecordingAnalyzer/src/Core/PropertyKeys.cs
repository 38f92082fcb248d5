/*
 * Holds the key strings for a test case id, its input metadata file and path, and a wheel-tick
 * magnet count.
 */
namespace RecordingAnalyzer.Core
{
	public class PropertyKeys
	{
		public PropertyKeys() { }

		public const string PROP_TEST_CASE_ID = "test_case_id";
		public const string PROP_INPUT_METADATA_FILE = "input_metadata_file";
		public const string PROP_INPUT_METADATA_PATH = "input_metadata_path";
		public const string PROP_KEY_MAGNET_COUNT = "wheel_tick_magnet_count";
	}
}
