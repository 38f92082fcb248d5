/*
 * Loads license data through one shared LicenseMgr instance. GetInstance creates that instance on
 * the first call and returns the same one afterwards. The internal constructor keeps other
 * assemblies from calling new directly. The file-name overloads check the name, open the file
 * read-only and pass the stream to LoadLicenseFile(Stream, string); the one-argument overloads
 * pass null as the key. Every load path therefore ends in that two-argument stream overload.
 */
namespace RenteRen
{
using System;
using System.IO;
using System.Threading;//Mutex

  //------------------------------------------------------------
  /// <summary>
  /// Manages RenteRen licenses.
  /// This service is deprecated, we recommand to use Publisher API licensing architecture
  /// </summary>
  public sealed partial class LicenseMgr : IDisposable
  {
    /// <summary>License operation result</summary>
    public enum Error
    {
      /// <summary>License load successfull</summary>
      Success = 0, 
      /// <summary>License is corrupted</summary>
      Invalid = 1,
      /// <summary>License has expired.</summary>
      Expired = 2, 
      /// <summary>This file is not a license file</summary>
      BadFile = 3,
      /// <summary>No expiration date found there</summary>
      NoExpirationDate = 5,
      /// <summary>invalid parameter to LicenseMgr methods for example</summary>
      InvalidParameter = 6,
      /// <summary>This machine has no network installed, RenteRen needs to output a unique ID wich depends on network</summary> 
      NoMachineID = 7, //never called for DEC OSF
      /// <summary>The version of the SDK you're using requires at least an upgrade to your license</summary>
      UnsupportedVersion = 8,
      /// <summary>Internal error encountered during a service invocation</summary>
      InternalError = 9,
      /// <summary>Licence issued for a too small number of maps</summary>
      NoMapAuthorizations = 10,
    }

    //Singleton 
    private static LicenseMgr mLicMgr = null;
    
    //--------------------------------------------------------------------
    /// <summary>
    /// Get only instance of LicenseMgr class
    /// </summary>
    //--------------------------------------------------------------------
    public static LicenseMgr GetInstance()
    {
      // Lazy creation: the first caller builds the instance and later callers get the same object
      // back. Disposing the returned object does not clear mLicMgr, so GetInstance keeps returning
      // that disposed instance.
      if ( mLicMgr == null )
      {
        mLicMgr = new LicenseMgr();
      }
      return mLicMgr;
    }
    //--------------------------------------------------------------------
    /// <summary>Loads a license file passed as parameter</summary>
    /// <param name="stream">an ordinary Stream object (can be FileStream for exemple)</param>
    /// <exception cref="RenteRen.GeoCoders.ErrorException">reports any error during an action</exception>
    /// <returns>true if successful</returns>
    //--------------------------------------------------------------------
    public bool LoadLicenseFile(Stream stream) //throw(Exception)
    { 
      // Passes a null decryption key, the same default that the one-argument file-name overload
      // uses.
      return LoadLicenseFile(stream, null);
    }
  
    //--------------------------------------------------------------------
    /// <summary>Loads a license file passed as parameter</summary>
    /// <param name="filename">license full filename</param>
    /// <param name="doubleDecryptionKey">special String as a key for license double decryption</param>
    /// <exception cref="RenteRen.AccessViolationException">reports any error during an action</exception>
    /// <returns>true if successful</returns>
    //--------------------------------------------------------------------
    public bool LoadLicenseFile(string filename, string doubleDecryptionKey) //throw(Exception)
    {
      // A null name throws ArgumentNullException before any file access is attempted.
      if (filename == null) { throw new ArgumentNullException(); }
      // File.Exists also returns false when the caller may not read the file's location, so that
      // case is reported as FileNotFoundException carrying the name.
      if (!File.Exists(filename)) { throw new FileNotFoundException(filename); }
      // Opens the existing file for reading only and passes the stream, together with the key, to
      // the stream overload.
      FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
      return LoadLicenseFile(fs, doubleDecryptionKey);
    }

    //--------------------------------------------------------------------
    /// <summary>Loads a license file passed as parameter</summary>
    /// <param name="filename">license full filename</param>
    /// <exception cref="RenteRen.AccessViolationException">reports any error during an action</exception>
    /// <returns>true if successful</returns>
    //--------------------------------------------------------------------
    public bool LoadLicenseFile(string filename) //throw(Exception)
    {
      // Forwards a null key to the two-argument overload, so the same null and file-existence
      // checks apply.
      return LoadLicenseFile(filename, null);
    }

    // Can't use new outside of myself
    internal LicenseMgr() 
    {
    }

    //--------------------------------------------------
    /// <summary>
    /// Method to free allocated resources
    /// </summary>
    //--------------------------------------------------
    protected void Dispose(bool disposing)
    {
      // Cleanup runs only when disposing is true, through reallyDispose.
      if (disposing)
      {
        //dispose managed resources here
        reallyDispose();
      }
    }
    //--------------------------------------------------
    // IDisposable interface implementation
    //--------------------------------------------------
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize( this );
    }
  }//LicenseMgr
}//namespace RenteRen
