/*
 * Holds one set of test-session properties as tag/value pairs, seeded with defaults and optionally
 * loaded from a key=value text file. The constructor fills tagDataDic with defaults and, when
 * given a non-empty path, either reads the file or creates it. Reading overwrites only the tags
 * found in the file, so missing ones keep their defaults. WriteToFile rewrites the whole file from
 * tagDataDic, and CopyProperties transfers values between items. The remote UBX file name is kept
 * bare in memory but written with a directory prefix, which reading strips again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace NavigationDiagnostics.ViewModels
{
    public class PropertyFileItem
    {
        /// <summary>
        /// Keys are the full tag texts including the trailing '=', so a key followed by its value
        /// forms one file line. The same texts are used to find and strip tags when reading.
        /// </summary>
        public Dictionary<string, string> tagDataDic;
        
        //Editable fields of DIAG/*.properties file
        public const string TAG_CAR                     = "car=";
        public const string TAG_SPEED_SENSOR            = "speed_sensor=";
        public const string TAG_WHEEL_TICK              = "wheel_tick_magnet_count=";
        public const string TAG_TRUNK_UNIT              = "trunk_unit=";
        public const string TAG_GPS_FW                  = "gps_fw=";
        public const string TAG_NAV_FW                  = "nav_fw=";
        public const string TAG_NAV_BOARD_TYPE          = "nav_board_type=";
        public const string TAG_NAV_BOARD_ID            = "nav_board_id=";
        public const string TAG_NAV_ASSEMBLY_ID         = "nav_assembly_id=";
        public const string TAG_NAV_PCB_NUMBER          = "nav_pcb_number=";
        public const string TAG_NAV_SERIAL_NUMBER       = "nav_serial_number=";
        public const string TAG_NAV_SHARP_NAME          = "nav_sharp_name=";
        public const string TAG_NAV_MAC_ADDR            = "nav_mac_addr=";
        public const string TAG_SCENARIO                = "scenario=";
        public const string TAG_COMMENT                 = "comments=";
        public const string TAG_NOTE                    = "Notes=";
               
        public const string TAG_DIAG_FILE               = "recording.nav_diag.files=";
        public const string TAG_DIAG_ELAPSED            = "recording.nav_diag.elapsed_time_offset_sec=";
        public const string TAG_DIAG_START              = "recording.nav_diag.time_start_sec=";
        public const string TAG_DIAG_DURATION           = "recording.nav_diag.time_duration_sec=";
       
        public const string TAG_UBX_FILE                = "recording.ubx.files=";
        public const string TAG_REMOTE_UBX_FILE         = "recording.remoteUbx.files=";
        public const string TAG_UBX_ELAPSED             = "recording.ubx.elapsed_time_offset_sec=";
        public const string TAG_UBX_START               = "recording.ubx.time_start_sec=";
        public const string TAG_UBX_DURATION            = "recording.ubx.time_duration_sec=";
        public const string TAG_USE_REMOTE_UBX          = "recording.ubx.files.useRemote=";
        public const string TAG_APP_VERSION             = "navigationDiagnostics.version=";

        public const string UBX_RECORDS_FOLDER_NAME = "UBX";

        public string Name { get; set; }
        public string FilePath { get; set; }

        public PropertyFileItem(string name, string file)
        {   // Create item object and set default tag fields
            Name = name;
            FilePath = file;
            tagDataDic = new Dictionary<string, string>
            {
                {TAG_CAR,                ""},
                {TAG_SPEED_SENSOR,       "Odometry"},
                {TAG_WHEEL_TICK,         "4"},
                {TAG_TRUNK_UNIT,         ""},
                {TAG_GPS_FW,             ""},
                {TAG_NAV_FW,             ""},
                {TAG_NAV_BOARD_TYPE,     ""},
                {TAG_NAV_BOARD_ID,       ""},
                {TAG_NAV_ASSEMBLY_ID,    ""},
                {TAG_NAV_PCB_NUMBER,     ""},
                {TAG_NAV_SERIAL_NUMBER,  ""},
                {TAG_NAV_SHARP_NAME,     ""},
                {TAG_NAV_MAC_ADDR,       ""},
                {TAG_SCENARIO,           ""},
                {TAG_COMMENT,            ""},
                {TAG_NOTE,               ""},
                {TAG_DIAG_FILE,          ""}, 
                {TAG_DIAG_ELAPSED,       "0"},
                {TAG_DIAG_START,         "0"},
                {TAG_DIAG_DURATION,      "0"}, 
                {TAG_UBX_FILE,           ""},
                {TAG_REMOTE_UBX_FILE,    ""}, 
                {TAG_UBX_ELAPSED,        "0"},
                {TAG_UBX_START,          "0"},
                {TAG_UBX_DURATION,       "0"}, 
                {TAG_USE_REMOTE_UBX,     "false"},
                {TAG_APP_VERSION,        StatusBarViewModel.AppVersion}  // Captures current ND App version
            }; // Default field values

            // With an empty path the item keeps only the defaults and no file is touched.
            if (file != string.Empty)
                    ReadFromFileOrCreateDefault();
        }

        public void CopyProperties(PropertyFileItem fromPf)
        {   //Copies fromPf's property values into this target object
            // Keys present in the source but absent here are added, and keys that exist only in
            // this item keep their values.
            foreach (KeyValuePair<string, string> kp in fromPf.tagDataDic)
                tagDataDic[kp.Key] = fromPf.tagDataDic[kp.Key];
        }

        public void ReadFromFileOrCreateDefault()
        {   // Reads all fields from *.properties file (if exist) or create the file with default values
            if (File.Exists(FilePath))
            {   // Read the *.properties file and set the default field values for any not included in the file
                // The loop walks this copy's keys because assigning into tagDataDic while
                // enumerating its own keys would throw; the copy also holds the defaults for tags
                // the file lacks.
                Dictionary<string, string> tempTags = new Dictionary<string, string>(tagDataDic);  // Save default values
                foreach (var line in File.ReadAllLines(FilePath))
                {
                    // Each line goes to the first tag it contains. Lines matching no tag are
                    // ignored, and a later line for the same tag overwrites an earlier one.
                    foreach (var tag in tempTags.Keys)
                    {
                        if (line.Contains(tag))
                        {   // Default values not included in the file will be the original values set in constructor
                            if (tag == TAG_REMOTE_UBX_FILE)
                            {   // Strip the directory spec (..\\..\\UBX\\) that is always written in front of the value
                                // This reverses the prefix added in WriteToFile, e.g.
                                // "recording.remoteUbx.files=..\\..\\UBX\\a.ubx" reads back as
                                // "a.ubx"; the doubled backslashes are literal characters because
                                // the string is verbatim.
                                tagDataDic[tag] = line.Replace(tag, "").Replace(@"..\\..\\UBX\\", "");
                                break; 
                            }
                            // Replace removes the tag wherever it appears and nothing is trimmed,
                            // so "car=Sedan " yields "Sedan " with its trailing space.
                            tagDataDic[tag] = line.Replace(tag, "");
                            break;
                        }
                    }
                }
            }
            else // properties file does not exist, so create with default values
            {        
                // The folder must exist before File.Create, which would otherwise fail.
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.Create(FilePath).Close();  // Create (or re-create) the file
                WriteToFile();                  // Write all default values
            }
        }
        public void WriteToFile()
        {   // Writes all editable fields of DIAG/*.properties file, re-creating the file with the current values.

            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            // Create first truncates any existing file to zero length. OpenWrite alone writes from
            // the start without shortening the file, so a shorter new content would leave old
            // bytes after it.
            File.Create(FilePath).Close();  
            using (FileStream fs = File.OpenWrite(FilePath))
            {
                foreach (KeyValuePair<string, string> kp in tagDataDic)
                {
                    string line = kp.Key; // Start with TAG text and add value below
                    // An empty value gets no prefix, so an unset remote file is written as the
                    // bare tag.
                    line += (kp.Key == TAG_REMOTE_UBX_FILE && kp.Value != string.Empty) ? @"..\\..\\UBX\\" : ""; // This is REQUIRED - don't change
                    line += kp.Value;
                    line += Environment.NewLine;
                    // GetBytes does not emit the byte-order mark despite the true flag, so each
                    // line is plain UTF-8 text.
                    Byte[] lineBytes = new UTF8Encoding(true).GetBytes(line);
                    fs.Write(lineBytes, 0, lineBytes.Length);
                }
            }
        }
    }
}
