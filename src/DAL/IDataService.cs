/*
 * Asynchronous contract: GetAsync maps a Uri to a string, and PostAsync sends HttpContent,
 * yielding a bool.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyviTor.DAL
{
    public interface IDataService
    {
        Task<string> GetAsync(Uri uriValue);
        Task<bool> PostAsync(Uri uriValue, HttpContent content);
    }
}
