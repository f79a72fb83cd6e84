/*
 * Declares one boolean check that platform code implements for network reachability.
 */
namespace SyviTor.Utilities
{
    public interface IDeviceState
    {
        bool isNetworkReachable();
    }
}
