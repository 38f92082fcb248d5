using System;
using System.Windows.Media;

namespace Lantedor.QualaZo.Patroller.Common
{
    /// <summary>
    /// Keyed field content for a page or tile. It is ICloneable so the same content can be copied
    /// for another tile.
    /// </summary>
    public interface IContent : ICloneable
    {
        /// <summary>
        /// Gets a page specific field value.
        /// </summary>
        /// <param name="fieldName">The name of the specific field .</param>
        /// <returns>An object containing the field value.</returns>
        object this[string fieldName] { get; }
        
        /// <summary>
        /// Indicates whether the content is only available online (i.e. cannot be serialized).
        /// </summary>
        /// <remarks>This might happen if the page represents a map that is from the cloud.</remarks>
        bool IsOnlineContent { get; }

        /// <summary>
        /// Indicates whether the content is serializable (i.e. can be serialized).
        /// </summary>
        bool IsSerializable { get; }

        /// <summary>
        /// Gets the image source associated with the content.
        /// </summary>
        ImageSource ImageSource { get; set; }

        /// <summary>
        /// Gets the title of the page.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Initializes the content once it has been loaded.
        /// </summary>
        void Initialize(Workspace.IWorkspace workspace);
        
        /// <summary>
        /// Indicates if the content is valid.
        /// </summary>
        /// <remarks>This is basically a way of filtering out orphaned content.</remarks>
        bool IsValid { get; }

        /// <summary>
        /// Check that the content contains any data related to the specified key.
        /// </summary>
        bool Contains(string fieldName);

        /// <summary>
        /// Gets the value corresponding to the key specified as a parameter without
        /// having to check the existence of the key first.
        /// </summary>
        /// <typeparam name="T">The data type of the value.</typeparam>
        /// <param name="fieldName">The key of the field.</param>
        /// <returns>The value corresponding to the specified key.</returns>
        T GetValueOrDefault<T>(string fieldName);

        /// <summary>
        /// Gets the value corresponding to the key specified as a parameter without
        /// having to check the existence of the key first.
        /// </summary>
        /// <typeparam name="T">The data type of the value.</typeparam>
        /// <param name="fieldName">The key of the field.</param>
        /// <param name="defaultValue">The default value in case that filed does not exists in the data.</param>
        /// <returns>The value corresponding to the specified key.</returns>
        T GetValueOrDefault<T>(string fieldName, T defaultValue);

        /// <summary>
        /// Updates the content image.
        /// </summary>
        void UpdateImage();

    }
}
