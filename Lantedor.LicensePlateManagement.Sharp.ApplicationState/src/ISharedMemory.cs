/*
 * Describes a disposable block of shared text that ApplicationSharedStatus reads with GetContent
 * and, when OwnIt is true, writes with SetContent.
 */
using System;

namespace Lantedor.LicensePlateManagement.Sharp.ApplicationState {

    public interface ISharedMemory : IDisposable {
        int Capacity {
            get;
        }
        bool OwnIt {
            get;
        }

        string GetContent();
        void SetContent( string data );
    }

}
