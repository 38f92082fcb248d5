/*
 * Receive-only handler for the firmware-version message. Process decodes the whole payload as
 * ASCII text and classifies the receiver by searching the text for one of two module-name
 * constants. It then sets UbxModuleType to the ADR marker, the RTK marker or an empty string.
 */
using System;
using System.Text;

namespace UbxUnit.Messages
{
    public class MonVerData : IUbxData
    {
        public ClassIds ClassId => ClassIds.MonVer;

        public event EventHandler DataReceived;

        public string UbxModuleType;
        public const string UbxModuleTypeADR = "ADR";
        const string UbxModuleADRModule = "NEO-M8";
        public const string UbxModuleTypeRTK = "RTK";
        const string UbxModuleRTKModule = "ZED-F9";

        private string version;

        public void Process(byte[] data, int length)
        {
            var encoding = new ASCIIEncoding();
            version = encoding.GetString(data, 0, length);

            // A zero-length payload leaves UbxModuleType unchanged and raises no event; otherwise
            // DataReceived fires even when neither name matched. ASCII decoding turns bytes above
            // 0x7F into '?', and zero padding stays in the text without affecting the search.
            if (!string.IsNullOrEmpty(version))
            {
                // The ADR name is tested first, so text that contains both names counts as ADR.
                if (encoding.GetString(data, 0, length).Contains(UbxModuleADRModule))
                    UbxModuleType = UbxModuleTypeADR;
                else if (version.Contains(UbxModuleRTKModule))
                    UbxModuleType = UbxModuleTypeRTK;
                else
                    UbxModuleType = "";

                OnDataReceived();
            }
        }

        public byte[] GetBytes() => new byte[2] { 1, 2 };

        protected virtual void OnDataReceived() 
                           => DataReceived?.Invoke(this, EventArgs.Empty);


    }
}
