/*
 * Device ID, type, timestamp and app version, serialized into the appurl query value.
 */
namespace SyviTor.Models
{
    public class DeviceData
    {
        public string DeviceId { get; set; }
        public string DeviceType { get; set; }
        public string CurrentTimeStamp { get; set; }
        public string AppVersion { get; set; }
    }
}
