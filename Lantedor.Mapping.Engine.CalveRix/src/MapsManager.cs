/*
 * Loads the map engine once per process. It finds and decrypts the licence file, hands it to the
 * licence manager, then opens every map file in the Maps folder into one shared SVSMgr. All state
 * is static, so every MapsManager instance shares the same manager, folder path and loaded flags,
 * and a later constructor call does nothing unless forceReload asks it to dispose and reload. Once
 * loaded, InitMapEngine attaches the shared manager and a chart to a map control, and
 * BuildGeodecoder creates decoders over the same manager.
 */
using Lantedor.Mapping.Engine.CalveRix.Properties;
using Lantedor.Mapping.Interface;
using RenteRen;
using RenteRen.Fleet;
using RenteRen.Geocoding;
using RenteRen.Rendering;
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

namespace Lantedor.Mapping.Engine.CalveRix
{
  /// <summary>
  /// Handle all resources used by Lantedor Client to set CalveRix Map Engine
  /// </summary>
  public class MapsManager
  {
    #region Members

    /// <summary>
    /// Licence files are matched by this extension in the root folder only, and only the first
    /// match is used.
    /// </summary>
    private const string CalveRixEncryptedLicFilePattern = "*.glic";
    private const ushort CacheSize = 256;
    private const string ChartFileName = "SVSGoogleChart.xml";
    private const string ChartsFolderName = "Charts";
    private const int DefaultDwKeySize = 2048;
    private const string MapsFolderName = "Maps";
        
    private const string PrivateKey = "<RSAKeyValue><Modulus>RSA_PRIVATE_KEY_PLACEHOLDER</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";        
        /// <summary>
        /// Defaults to a CalveRix folder next to the entry assembly, or next to this assembly when
        /// there is no entry assembly. A non-blank path passed to the constructor replaces it for
        /// all later instances.
        /// </summary>
        private static string s_calveRixFolderPath = System.Reflection.Assembly.GetEntryAssembly() != null ? Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "CalveRix") : 
            Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "CalveRix");
        private const string SvsFilePattern = "*.svs";
        private const string SvsKey = "SVS_KEY_PLACEHOLDER";
        /// <summary>
        /// Guards the one-time font mapping load in InitMapEngine. Reset clears it so that fonts
        /// are loaded again after a reload.
        /// </summary>
        private static bool s_isFontLoaded;
        /// <summary>
        /// Set only after the licence and maps load without throwing. The constructor checks it to
        /// skip reloading.
        /// </summary>
        private static bool s_isLoaded;
        private static SVSMgr s_svsMgr;

        #endregion Members

        #region Properties

        /// <summary>
        /// Reads the shared manager, so it needs a completed load.
        /// </summary>
        public uint GeoScale { get { return s_svsMgr.GeoScale; } }

        #endregion Properties

        #region Constructors

        public MapsManager() : this(string.Empty, false)
        {
        }

        public MapsManager(string beBomadFolderPath, bool forceReload)
        {
            // Already loaded: reuse the shared state, or dispose it first when a reload is forced.
            if (s_isLoaded)
            {
                if (forceReload)
                {
                    Reset();
                }
                else
                {
                    return;
                }
            }
            Load(beBomadFolderPath);
        }

        #endregion Constructors

        #region Methods

        public GeoDecoder BuildGeodecoder()
        {
            return new GeoDecoder(s_svsMgr);
        }

        /// <summary>
        /// Fonts are loaded once, before the first chart is built. Each call builds a fresh chart
        /// from the Charts folder and a new FleetMgr over the shared manager.
        /// </summary>
        public void InitMapEngine(CalveRix calveRixMap)
        {
            if (!s_isFontLoaded)
            {
                GraphicChart.LoadFontMapping();
                s_isFontLoaded = true;
            }

            string chartDirectory = Path.Combine(s_calveRixFolderPath, ChartsFolderName);
            GraphicChart chart = new GraphicChart(Path.Combine(chartDirectory, ChartFileName), chartDirectory);
            calveRixMap.Initialize(s_svsMgr, chart, new FleetMgr(s_svsMgr), 250, true, true);
            // Copies the manager's scale so the map control uses the same one.
            calveRixMap.MapGeoScale = s_svsMgr.GeoScale;
        }

        /// <summary>
        /// Imports the embedded key and decrypts the whole file in a single RSA block with OAEP
        /// padding. Any exception from key import, file reading or decryption yields an empty
        /// array, which LoadLicense turns into a LicenseException.
        /// </summary>
        private byte[] DecryptLicense(string licenseFilePath)
        {
            using (RSACryptoServiceProvider provider = new RSACryptoServiceProvider(DefaultDwKeySize))
            {
                try
                {
                    provider.FromXmlString(PrivateKey);
                    return provider.Decrypt(File.ReadAllBytes(licenseFilePath), true); //false = PKCS#1 V1.5
                }
                catch (Exception)
                {
                    return new byte[0];
                }
            }
        }

        /// <summary>
        /// A missing root folder throws. No licence file gives an empty string, which LoadLicense
        /// reports. With several matches, the first returned by Directory.GetFiles is taken.
        /// </summary>
        private string FindLicenseFile()
        {
            if (!Directory.Exists(s_calveRixFolderPath))
                throw new DirectoryNotFoundException("CalveRix root folder not found : " + s_calveRixFolderPath);

            string[] licenseFilePaths = Directory.GetFiles(s_calveRixFolderPath, CalveRixEncryptedLicFilePattern);
            if (licenseFilePaths.Length == 0)
                return string.Empty;

            return licenseFilePaths[0];
        }

        private void Load(string beBomadFolderPath)
        {
            if (!string.IsNullOrWhiteSpace(beBomadFolderPath))
            {
                s_calveRixFolderPath = beBomadFolderPath;
            }

            // The licence is loaded first, so a licence failure throws before any manager exists
            // and s_isLoaded stays false. Maps can only be opened after the manager is created.
            LoadLicense();
            s_svsMgr = new SVSMgr(SVSMgr.MemType.VM, CacheSize);
            LoadMaps();

            // Only reached when nothing above threw.
            s_isLoaded = true;
        }

        private void LoadLicense()
        {
            string licFile = FindLicenseFile();
            if (string.IsNullOrEmpty(licFile))
                throw new LicenseException(GetType(), this, "Calverix license file not found in " + Directory.GetCurrentDirectory());

            byte[] decryptedLic = DecryptLicense(licFile);
            if (decryptedLic.Length == 0)
                throw new LicenseException(GetType(), this, "Problem with the decryption of CalveRix license file : " + licFile);

            // The decrypted bytes are handed over as a memory stream and never written to disk.
            // When the licence manager rejects them, its LastError goes into the exception.
            if (!LicenseMgr.GetInstance().LoadLicenseFile(new MemoryStream(decryptedLic)))
                throw new LicenseException(GetType(), this, "CalveRix license file problem : " + LicenseMgr.GetInstance().LastError);
        }

        private void LoadMaps()
        {
            string mapsDirectory = Path.Combine(s_calveRixFolderPath, MapsFolderName);
            if (!Directory.Exists(mapsDirectory))
                throw new DirectoryNotFoundException("CalveRix maps folder not found : " + mapsDirectory);

            string[] svsFiles = Directory.GetFiles(mapsDirectory, SvsFilePattern);
            // A file that fails to open is logged and skipped, so loading continues with the other
            // maps. A folder with no map files loads nothing and raises no error.
            foreach (string svsFile in svsFiles)
            {
                SVS map = s_svsMgr.Open(svsFile, SvsKey);
                if (map == null)
                {
                    Console.WriteLine(string.Format("Impossible to load CalveRix svs file : {0} , Error : {1}", svsFile, s_svsMgr.LastError));
                }
            }
        }

        /// <summary>
        /// Disposes the shared manager and the licence instance so that Load can recreate them.
        /// s_isLoaded is not cleared here because Load sets it again.
        /// </summary>
        private void Reset()
        {
            s_svsMgr.Dispose();
            LicenseMgr.GetInstance().Dispose();
            s_isFontLoaded = false;
        }

        #endregion Methods
    }
}
