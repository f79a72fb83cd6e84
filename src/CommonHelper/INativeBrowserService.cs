/*
 * Declares a single method that takes a URL string for the platform to open.
 */
namespace SyviTor.CommonHelper
{
    public interface INativeBrowserService
    {
        void LaunchNativeEmbeddedBrowser(string url);
    }
}
