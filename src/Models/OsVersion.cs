/*
 * Platform name and latest version string, read by Utility.IsNewVersionAvailable.
 */
using System;

namespace SyviTor.Models
{
    public class OsVersion
    {
        public string OS_Type { get; set; }
        public string Version { get; set; }
    }
}
