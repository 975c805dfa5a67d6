/*
 * Nested helper types for this form: a parameterless delegate, a path wrapper with a flag, and a
 * three-value enum.
 */
using System.Windows.Forms;

namespace Alnotor.PocketSetup
{
    public partial class MainFormAdb : Form
    {
        private delegate void RemoteDeviceHandler();

        private class PathElement
        {
            public PathElement(string path)
            {
                Path = path;
            }

            public string Path { get; set; }
            public bool CheckRootAvaible { get; set; }

            /// <summary>
            /// Text built from ToString shows only the path.
            /// </summary>
            public override string ToString()
            {
                return Path;
            }

            /// <summary>
            /// The hash stays per instance, so two elements with equal paths hash differently.
            /// </summary>
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }

        private enum TSD_Type
        {
            None, Win, Android
        }
    }
}
