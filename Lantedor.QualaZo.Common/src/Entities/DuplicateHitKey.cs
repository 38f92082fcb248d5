using System;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Key of a hit for duplicate filtering: the rule that raised it and the plate number.
    /// </summary>
    [Serializable]
    public sealed class DuplicateHitKey : IEquatable<DuplicateHitKey>
    {
        public DuplicateHitKey(Guid ruleId, string plateNumber)
        {
            RuleId = ruleId;
            PlateNumber = plateNumber ?? string.Empty;
        }

        public Guid RuleId { get; private set; }

        public string PlateNumber { get; private set; }

        public bool Equals(DuplicateHitKey other)
        {
            return other != null && other.RuleId == RuleId && string.Equals(other.PlateNumber, PlateNumber, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DuplicateHitKey);
        }

        public override int GetHashCode()
        {
            return RuleId.GetHashCode() ^ PlateNumber.ToUpperInvariant().GetHashCode();
        }
    }
}
