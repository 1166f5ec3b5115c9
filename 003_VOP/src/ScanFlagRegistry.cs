/*
 * Opens or creates a machine-wide registry key and writes an integer flag to it. Open must succeed
 * before SetFlag, and Close releases the keys.
 */
using System;
using Microsoft.Win32;

namespace VOP
{
    public class ScanFlagRegistry
    { 
        static RegistryKey LocalKey=Registry.LocalMachine;
        static RegistryKey rootKey=null;
        static String openKeyString = @"Software\ABCscan\Setting";
        public static bool Open()
        {
            try
            {
                // Failure, for example without write rights, returns false instead of throwing.
                rootKey = LocalKey.CreateSubKey(openKeyString);
                if (rootKey == null)
                    return false;
            }
            catch
            {
                return false;
            }
            return true;
        }
        public static void Close()
        { 
         if (rootKey!=null)
                rootKey.Close();
         if(LocalKey!=null)
                LocalKey.Close();
        }
        public static void SetFlag(int v)
        {            
            try
            {
                // Written as a DWORD. Any error, including a null key before Open, is swallowed.
                rootKey.SetValue("TestFlag", v);
            }
            catch
            {
            }
        }
    }
}
