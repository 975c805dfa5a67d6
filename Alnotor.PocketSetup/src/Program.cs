using System;
using System.Windows.Forms;

namespace Alnotor.PocketSetup
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MainFormAdb());
        }
    }
}
