using System;
using Lantedor.LicensePlateManagement.Common.Enumerations;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// A class describing application current versioning and composition.
    /// </summary>
    public sealed class Application
    {
        /// <summary>
        /// Gets an enumeration of applications.
        /// </summary>
        public LprApplicationType ApplicationType { get; set; }

        /// <summary>
        /// Gets the version number.
        /// </summary>
        public string CurrentVersion { get; set; }

        /// <summary>
        /// Gets the name of the application.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the version number.
        /// </summary>
        public string PreviousVersion { get; set; }

        /// <summary>
        /// Gets or sets if applications will be listed in Remove Program list.
        /// </summary>
        public bool CanBeUninstalled { get; set; }

        /// <summary>
        /// Override Equals.
        /// </summary>
        /// <param name="obj">Application object to compare.</param>
        /// <returns>True if equals.</returns>
        public override bool Equals(object obj)
        {
            var app = obj as Application;

            if (app == null)
                return false;

            // Names match without regard to case, and the version fields and CanBeUninstalled are
            // ignored. Two null names count as equal.
            return ApplicationType == app.ApplicationType && string.Compare(Name, app.Name, true) == 0;
        }

        /// <see cref="System.Object.GetHashCode"/>
        public override int GetHashCode()
        {
            // The hash uses the same fields as Equals and a case-insensitive comparer, so Names
            // that differ only in case hash the same. A null Name contributes 0.
            return ApplicationType.GetHashCode() ^ (Name == null ? 0 : StringComparer.CurrentCultureIgnoreCase.GetHashCode(Name));
        }
    }
}
