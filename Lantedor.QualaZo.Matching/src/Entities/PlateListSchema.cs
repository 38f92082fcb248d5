/*
 * Holds a plate list's display and matching settings, taken from deserialized Hotlist or
 * PermitList XML. Build picks the XML shape from the version's list type, and for hotlists it also
 * inspects the source file to choose an encryption type. Save writes the schema back through
 * ToHotlist or ToPermitList. Update copies presentation fields from another schema only when
 * PlateListSchemaEqualityComparer finds a difference, and records the outcome in HasBeenUpdated.
 */
using System;
using System.Drawing;
using System.IO;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Services.Xml;
using Lantedor.QualaZo.Matching.Enumerations;
using Lantedor.QualaZo.Matching.IO;
using Lantedor.QualaZo.Matching.Security.Cryptography;
using Lantedor.IO;
using Lantedor.Matcher;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.QualaZo.Matching.Entities
{
    /// <summary>
    /// Abstract a plate list schema stored by the matching engine as xml config.
    /// </summary>
    public sealed class PlateListSchema
    {
        #region Properties

        public string AudioPath { get; private set; }

        public Color Color { get; private set; }
        public EncryptionType EncryptionType { get; private set; }

        public CovertType IsCovert { get; private set; }

        public string Name { get; private set; }

        public bool OverridePrivacy { get; private set; }

        public PlateListType PlateListType { get; private set; }

        public uint Priority { get; private set; }

        /// <summary>
        /// A hotlist named "North" gives "HotList North", using the enum's name.
        /// </summary>
        public string Signature => PlateListType + " " + Name;

        public TextParser TextParser { get; private set; }

        public bool UseWildcards { get; private set; }

        /// <summary>
        /// Reflects only the most recent Update call: true if it copied values, false if the
        /// schemas compared equal.
        /// </summary>
        internal bool HasBeenUpdated { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Search and shared permit search lists are also built here, so their PlateListType is
        /// HotList and Save writes them as hotlist XML.
        /// </summary>
        internal PlateListSchema(Hotlist hotlist, EncryptionType encryptionType = EncryptionType.Xor)
        {
            PlateListType = PlateListType.HotList;
            TextParser = hotlist.TextParser;
            UseWildcards = hotlist.UseWildcards;
            Priority = hotlist.HitPriority;
            Color = hotlist.Color;
            Name = hotlist.Name.Trim();
            IsCovert = hotlist.IsCovert ? CovertType.Covert : CovertType.VISIBLE;
            AudioPath = hotlist.SoundFile;
            OverridePrivacy = hotlist.OverridePrivacy;
            HasBeenUpdated = false;
            EncryptionType = encryptionType;
        }

        internal PlateListSchema(PermitList permitListXml)
        {
            PlateListType = PlateListType.PermitList;
            TextParser = permitListXml.TextParser;
            UseWildcards = false;
            // Permit lists get fixed values: priority uint.MaxValue, no wildcards, visible, no
            // audio, no privacy override and no encryption.
            Priority = uint.MaxValue;
            Color = permitListXml.Color;
            Name = permitListXml.Name.Trim();
            IsCovert = CovertType.VISIBLE;
            AudioPath = string.Empty;
            OverridePrivacy = false;
            HasBeenUpdated = false;
            EncryptionType = EncryptionType.None;
        }

        public static PlateListSchema Build(PlateListVersion plateListVersion, string schemaXml)
        {
            if (plateListVersion == null)
            {
                throw new ArgumentNullException(nameof(plateListVersion));
            }

            // Whitespace-only XML is rejected along with null and empty before any
            // deserialization.
            if (string.IsNullOrWhiteSpace(schemaXml))
            {
                throw new ArgumentException("Can't build PlateListSchema. Parameter 'schemaXml' can't be null or empty");
            }


            switch (plateListVersion.PlateListType)
            {
                case PlateListType.SearchList:
                case PlateListType.SharedPermitSearchList:
                    // Search-type lists get Xor without looking at any file.
                    return new PlateListSchema(Hotlist.Deserialize(schemaXml), EncryptionType.Xor);
                case PlateListType.HotList:
                    var hotlistSchema = Hotlist.Deserialize(schemaXml);
                    var encryptionType = GetHotlistEncryptionType(plateListVersion, hotlistSchema);
                    return new PlateListSchema(hotlistSchema, encryptionType);
                case PlateListType.PermitList:
                    return new PlateListSchema(PermitList.Deserialize(schemaXml));
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Save the schema in QualaZo xml format.
        /// </summary>
        /// <param name="schemaFilePath"></param>
        public void Save(string schemaFilePath)
        {
            if (string.IsNullOrWhiteSpace(schemaFilePath))
            {
                throw new ArgumentException("Can't save PlateListSchema. Parameter 'schemaFilePath' can't be null or empty");
            }

            string schemaContentXml;
            switch (PlateListType)
            {
                case PlateListType.HotList:
                case PlateListType.SearchList:
                case PlateListType.SharedPermitSearchList:
                    // ToHotlist carries no encryption type or list type, so these do not go into
                    // the saved XML.
                    schemaContentXml = ToHotlist().Serialize();
                    break;
                case PlateListType.PermitList:
                    schemaContentXml = ToPermitList().Serialize();
                    break;
                default:
                    throw new NotSupportedException();
            }

            // The text is written as UTF-8 without a byte order mark, through FileManager with the
            // ".new.tmp" temporary suffix.
            FileManager.WriteAllTextAtomically(schemaFilePath, schemaContentXml, FileManager.Utf8EncodingNoBom, ".new.tmp");
        }

        #endregion

        /// <summary>
        /// The comparer also checks encryption type and text parser, but those are not copied, and
        /// UseWildcards is neither compared nor copied. A difference only in encryption type or
        /// parser sets HasBeenUpdated to true without changing them.
        /// </summary>
        public void Update(PlateListSchema plateListSchema)
        {
            var comparer = new PlateListSchemaEqualityComparer();
            if (comparer.Equals(this, plateListSchema))
            {
                HasBeenUpdated = false;
                return;
            }

            AudioPath = plateListSchema.AudioPath;
            Priority = plateListSchema.Priority;
            Color = plateListSchema.Color;
            Name = plateListSchema.Name;
            OverridePrivacy = plateListSchema.OverridePrivacy;
            IsCovert = plateListSchema.IsCovert;

            HasBeenUpdated = true;
        }

        private static EncryptionType GetHotlistEncryptionType(PlateListVersion hotlistVersion, Hotlist hotlistSchema)
        {
            EncryptionType encryptionType;
            string filePath;
            if (!string.IsNullOrEmpty(hotlistSchema.SourcePath))
            {
                // From hotlist file
                encryptionType = EncryptionType.None;
                filePath = hotlistSchema.SourcePath;
            }
            else
            {
                // From hotlist list
                encryptionType = EncryptionType.Xor;
                filePath = LocalFilePathBuilder.BuildPlateListTextFilePath(hotlistVersion);
            }

            if (File.Exists(filePath))
            {
                // FileShare.Read lets other readers keep the file open while it is probed.
                using (var fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    if (Obfuscator.TryDetect(fileStream, out var result))
                    {
                        encryptionType = result; // overriding with the encryption type detected
                    }
                }
            }

            return encryptionType;
        }

        private Hotlist ToHotlist()
        {
            return new Hotlist
            {
                TextParser = TextParser,
                UseWildcards = UseWildcards,
                HitPriority = Priority,
                Color = Color,
                Name = Name,
                IsCovert = IsCovert == CovertType.Covert,
                SoundFile = AudioPath,
                OverridePrivacy = OverridePrivacy
            };
        }

        private PermitList ToPermitList()
        {
            // Only parser, color and name are written for permit lists, matching the fixed values
            // the permit list constructor sets when reading.
            return new PermitList
            {
                TextParser = TextParser,
                Color = Color,
                Name = Name
            };
        }
    }
}
