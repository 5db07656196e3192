/*
 * Stores and checks a signature derived from a one-byte checksum under
 * HKEY_LOCAL_MACHINE\Software\CymeRel. WriteSystemFileSignature opens or creates that key and
 * saves the signature. VerifySystemFileSignature reads the value back, compares it with a freshly
 * composed signature and returns one of three status codes. Both paths go through
 * ComposeFileSystemSignature, so a value only matches when written from the same checksum. A
 * missing key also sets the static flag exposed as NewInstallation.
 */
using System;
using System.Windows.Forms;

using Microsoft.Win32;
using DataIO;

namespace CymeRel
{
    public class QLRegistry
    {
        private const string CYMEREL_KEY_NAME = "CymeRel";
        private const string FULL_CYMEREL_KEY_NAME = @"Software\CymeRel";

        private const string SYSTEM_CHECKSUM_KEY = "VFS verify";

        /// <summary>
        /// Set to true only by VerifySystemFileSignature when the key is absent, and never reset
        /// here.
        /// </summary>
        private static bool newInstallation = false;

        public QLRegistry()
        {
        }

        /// <summary>
        /// Results of VerifySystemFileSignature: the key is missing, the stored value matches, or
        /// it differs or is absent.
        /// </summary>
        public const int NO_CYMEREL_KEY = 0;
        public const int VALID_SIGNATURE = 1;
        public const int INVALID_SIGNATURE = -1;

        public static bool NewInstallation
        {
            get { return newInstallation; }
        }

        public static void WriteSystemFileSignature(byte checksum)
        {
            // The key is opened writable; if it does not exist yet, it is created under Software.
            RegistryKey qlkey = Registry.LocalMachine.OpenSubKey(FULL_CYMEREL_KEY_NAME,true);
            if (qlkey == null)
                qlkey = CreateQLKey();
            // What is stored is the composed signature, not the raw byte.
            SetKeyValue(qlkey, SYSTEM_CHECKSUM_KEY, ComposeFileSystemSignature(checksum.ToString()));
            qlkey.Close();
        }

        public static int VerifySystemFileSignature(byte checksum)
        {
            RegistryKey qlkey = Registry.LocalMachine.OpenSubKey(FULL_CYMEREL_KEY_NAME,true);
            if (qlkey == null) 
            {
                newInstallation = true;
                return NO_CYMEREL_KEY;
            }

            string systemFileSignature = (string)GetKeyValue(qlkey, SYSTEM_CHECKSUM_KEY);
            qlkey.Close();
            // If the key exists but has no value, GetValue yields null, which never equals the
            // composed string, so this reports INVALID_SIGNATURE rather than NO_CYMEREL_KEY.
            if (systemFileSignature == ComposeFileSystemSignature(checksum.ToString()))
                return VALID_SIGNATURE;
            else
                return INVALID_SIGNATURE;
        }

        /// <summary>
        /// For a checksum of 7, the string "7" goes to Cryption.MD5, the result is trimmed, and
        /// only its first 10 characters are kept; shorter results are kept whole.
        /// </summary>
        private static string ComposeFileSystemSignature(string checksum)
        {
            string signature = Cryption.MD5(checksum.ToString()).Trim();
            if (signature.Length > 10)
                signature = signature.Substring(0, 10);
            return signature;
        }

        private static RegistryKey CreateQLKey()
        {
            return CreateKey("Software", CYMEREL_KEY_NAME);
        }

        /// <summary>
        /// CreateSubKey also opens the subkey if it already exists, so calling this twice does not
        /// fail.
        /// </summary>
        private static RegistryKey CreateKey(string parentKeyName, string keyName)
        {
            RegistryKey parentKey = Registry.LocalMachine.OpenSubKey(parentKeyName, true);
            RegistryKey key = parentKey.CreateSubKey(keyName);
            parentKey.Close();
            return key;
        }

        private static void SetKeyValue(RegistryKey parentKey, string keyName, object keyValue)
        {
            parentKey.SetValue(keyName, keyValue);
        }

        private static object GetKeyValue(string parentKeyName, string keyName)
        {
            RegistryKey usrKey = Registry.LocalMachine;
            usrKey = usrKey.OpenSubKey(parentKeyName);
            return usrKey.GetValue(keyName);
        }

        private static object GetKeyValue(RegistryKey parentKey, string keyName)
        {
            return parentKey.GetValue(keyName);
        }
    }
}
