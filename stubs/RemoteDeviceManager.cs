// Stand-in for the Windows Mobile connection manager (System.Devices.RemoteDeviceManager),
// which exists only on Windows. There is no such device on these machines, so it finds none.
using System;

namespace System.Devices
{
    public class RemoteDeviceManager : IDisposable
    {
        public static RemoteDeviceManager Dflt
        {
            get { return new RemoteDeviceManager(); }
        }

        public RemoteDeviceCollection Devices { get; } = new RemoteDeviceCollection();

        public void Dispose()
        {
        }
    }

    public class RemoteDeviceCollection
    {
        /// <summary>
        /// The first connected Windows Mobile device: none here.
        /// </summary>
        public RemoteDevice FirstConnectedDevice
        {
            get { return null; }
        }
    }

    public class RemoteDevice
    {
    }
}
