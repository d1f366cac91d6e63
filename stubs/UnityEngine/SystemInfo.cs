// Stand-in for the Unity engine: SystemInfo (this machine's values where cheap; no graphics device).
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return "PC"; }
        }

        public static string deviceName
        {
            get { return Environment.MachineName; }
        }

        // 同一台机器、同一用户下不变
        public static string deviceUniqueIdentifier
        {
            get
            {
                // Here the id is a lowercase hex SHA-1 of machine and user name, so two users on
                // one machine get different ids; Unity derives it from the device hardware.
                byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        public static int graphicsDeviceID
        {
            get { return 0; }
        }

        public static string graphicsDeviceName
        {
            get { return "Null Device"; }
        }

        public static int graphicsDeviceVendorID
        {
            get { return 0; }
        }

        public static string graphicsDeviceVersion
        {
            get { return "NULL 1.0 [1.0]"; }
        }

        public static int graphicsMemorySize
        {
            get { return 0; }
        }

        public static int graphicsPixelFillrate
        {
            get { return -1; }
        }

        public static int graphicsShaderLevel
        {
            get { return 0; }
        }

        public static int processorCount
        {
            get { return Environment.ProcessorCount; }
        }

        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }
    }
}
