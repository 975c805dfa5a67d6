// Stand-in for the maker's terminal licensing, which can't be had here. It always refuses: no
// terminal has a licence, and MissingDeviceIdException carries the device id that a licence
// would be asked for with.
using System;

namespace Alnotor.Licensing
{
    public class MissingDeviceIdException : Exception
    {
        public MissingDeviceIdException(string deviceId)
            : base("Нет лицензии на обмен данными для терминала " + deviceId)
        {
            DeviceId = deviceId;
        }

        public string DeviceId { get; }
    }

    public static class TerminalLicense
    {
        /// <summary>
        /// Checks the licence of the terminal with this id.
        /// </summary>
        public static void Check(string deviceId)
        {
            throw new MissingDeviceIdException(deviceId);
        }
    }
}
