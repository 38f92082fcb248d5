using Lantedor.QualaZo.Common.Entities;
using Lantedor.LicensePlateManagement.Common.Enumerations;
using System;

namespace Lantedor.QualaZo.Matching.Entities
{
    /// <summary>
    /// Header information for the permits grid.
    /// </summary>
    public sealed class PermitGridHeader
    {
        /// <summary>
        /// Gets the days.
        /// </summary>
        public DaysType Days
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the hours.
        /// </summary>
        public Hours Hours
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        public string Title
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the valid years.
        /// </summary>
        public YearValidityRange YearValidityRange
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PermitGridHeader"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <exception cref="System.ArgumentException">String cannot be null or empty. - title</exception>
        public PermitGridHeader(string title)
        {
            // Title is required, but the argument name reported is "Title", not the parameter's
            // own name.
            if (string.IsNullOrEmpty(title))
            {
                throw new ArgumentException("String cannot be null or empty.", "Title");
            }

            Title = title;
            // Defaults cover every day, with empty hours and an empty year range until set.
            Days = DaysType.Always;
            Hours = Hours.Empty;
            YearValidityRange = YearValidityRange.Empty;
        }
    }
}
