// Stand-in for the maker's Lantedor.Matcher.Entities.MatcherRecord: one plate held by a matcher,
// with its state and the record's other fields packed in one text, and the plate length it accepts.
using System;

namespace Lantedor.Matcher.Entities
{
    [Serializable]
    public class MatcherRecord
    {
        public MatcherRecord(string plateString, string state, string extraInformation)
        {
            PlateString = plateString;
            State = state;
            ExtraInformation = extraInformation;
        }

        /// <summary>Longest plate the matcher keeps; longer text is not a plate.</summary>
        /// <remarks>11, as the product's Lantedor.QualaZo.Common.Constants.Constants.MaximumPlateLength
        /// (007 Constants.cs), which this assembly cannot reference: 007 references it.</remarks>
        public const int MaximumPlateLength = 11;

        /// <summary>Whether a plate of this length can be matched: one to MaximumPlateLength characters.</summary>
        public static bool IsLengthAcceptable(string plateString)
        {
            return !string.IsNullOrEmpty(plateString) && plateString.Length <= MaximumPlateLength;
        }

        public string PlateString { get; private set; }

        public string State { get; private set; }

        public string ExtraInformation { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as MatcherRecord;
            return other != null && other.PlateString == PlateString && other.State == State
                   && other.ExtraInformation == ExtraInformation;
        }

        public override int GetHashCode()
        {
            return (PlateString ?? string.Empty).GetHashCode() ^ (State ?? string.Empty).GetHashCode();
        }

        public override string ToString()
        {
            return PlateString + " " + State;
        }
    }
}
