// Stand-in for the plate-recognition engine's QualaZo.LPR.Interface: the plate-read base class
// (the read text and its letters-and-digits form, copy and clone) and the engine's result handle.
using System;
using System.Linq;

namespace QualaZo.LPR.Interface
{
    [Serializable]
    public abstract partial class PlateInfo
    {
        protected PlateInfo()
        {
        }

        protected PlateInfo(PlateInfo plateInfo)
        {
            Copy(plateInfo);
        }

        /// <summary>The read as the engine gave it.</summary>
        public string Read { get; set; }

        /// <summary>The read keeping only its letters and digits.</summary>
        public string NoNonCharacterRead
        {
            get { return Read == null ? null : new string(Read.Where(char.IsLetterOrDigit).ToArray()); }
        }

        /// <summary>Version of the layout the derived class writes.</summary>
        protected abstract Version CurrentVersion { get; }

        public abstract PlateInfo Clone();

        public virtual void Copy(PlateInfo plateInfo)
        {
            Read = plateInfo.Read;
        }
    }

    /// <summary>Handle of one read started on the engine, handed back when it ends.</summary>
    public partial class LprResult
    {
        public object Tag { get; set; }
    }
}
