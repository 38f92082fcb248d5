namespace Lantedor.QualaZo.Matching.Enumerations
{
    /// <summary>
    /// Enumerates the different encryption types supported by the matcher DLL. 
    /// </summary>
    public enum EncryptionType
    {
        /// <summary>
        /// No encryption is used.
        /// </summary>
        None,

        /// <summary>
        /// XOR encryption is used.
        /// </summary>
        Xor
    }
}
