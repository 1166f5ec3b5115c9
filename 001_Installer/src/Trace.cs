/*
 * Forwards a message to Win32.trace, swallows any exception and always returns true.
 */
using System.Diagnostics;

namespace Installer
{
    class Trace
    {
        public static bool output(string str)
        {
            try
            {
                Win32.trace(str);
            }
            catch
            {
            }
           
            return true;
        }
    }


    
}
