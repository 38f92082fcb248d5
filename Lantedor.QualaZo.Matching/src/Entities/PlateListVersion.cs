using System;
using System.Security.Cryptography;
using System.Threading;
using Lantedor.QualaZo.Matching.Enumerations;
using Lantedor.LicensePlateManagement.Common.Xml;

namespace Lantedor.QualaZo.Matching.Entities
{
    /// <summary>
    /// Abstract plate list file info used to determine whether a specific version of such plate list is already loaded by matching engine.
    /// </summary>
    public sealed class PlateListVersion
    {
        #region Constructors

        public PlateListVersion(PlateListType plateListType, Guid plateListId)
        {
            Identity = new PlateListIdentity(plateListType, plateListId);

            // Each version has its own token source, so cancelling one load leaves the others
            // running.
            TokenSource = new CancellationTokenSource();
            CancellationToken = TokenSource.Token;
        }

        #endregion

        public CancellationToken CancellationToken { get; }

        /// <summary>
        /// Gets the crypto signature used to verify if plate list file has been updated.
        /// </summary>
        public LprFileInfoXml FileInfo { get; set; }

        public bool HasLprFileInfo => FileInfo != null;

        public Guid Id => Identity.Id;

        public PlateListIdentity Identity { get; }

        /// <summary>
        /// If <see cref="HasLprFileInfo"/> is false it will throw an <see cref="InvalidOperationException"/>.
        /// </summary>
        public string LastModification => HasLprFileInfo ? FileInfo.SourceLastModified : throw new InvalidOperationException($"{Identity.Type} {Identity} has not information yet.");

        public PlateListType PlateListType => Identity.Type;

        /// <summary>
        /// Gets the source token to cancel the loading file operation.
        /// </summary>
        public CancellationTokenSource TokenSource { get; }

        public override bool Equals(object obj)
        {
            var plateListVersion = obj as PlateListVersion;
            return plateListVersion != null && plateListVersion.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
