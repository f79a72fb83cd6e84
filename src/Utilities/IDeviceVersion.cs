/*
 * Declares a single boolean check, isVersionBelowAndroidM, for platform code to implement.
 */
namespace SyviTor.Utilities
{
    public interface IDeviceVersion
    {
        bool isVersionBelowAndroidM();
    }
}
