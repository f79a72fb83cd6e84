/*
 * Asynchronous contract for fetching a version string by URL, fetching data, and sending a token
 * string.
 */
using System.Threading.Tasks;

namespace SyviTor.Manager.Interfaces
{
    public interface IGetMenuManager
    {
        Task<string> GetVersionFromService(string url);
        Task<string> GetDataFromService();
        Task SendTokenDataToService(string token);
    }
}
