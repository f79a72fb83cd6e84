/*
 * Fetches text from service URLs and posts the device's push registration token as JSON, all
 * through the injected data service. Each service call is wrapped so that exceptions go to
 * Utility.LogErrorDetails and are not rethrown. Callers therefore get null or a completed task
 * instead of an error.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using SyviTor.CommonHelper;
using SyviTor.DAL;
using SyviTor.Manager.Interfaces;
using SyviTor.Models;
using SyviTor.Utilities;
using Newtonsoft.Json;
namespace SyviTor.Manager
{
    public class GetMenuManager : IGetMenuManager
    {
        /// <summary>
        /// Set once by the constructor; DependencyProvider passes a new DataService.
        /// </summary>
        private readonly IDataService _dataService;

        public GetMenuManager(IDataService dataService)
        {
            _dataService = dataService;
        }

        /// <summary>
        /// Returns the raw response text, or null when it is empty or when building the Uri or the
        /// request throws. A relative or malformed url raises UriFormatException, which is logged
        /// like any other failure.
        /// </summary>
        public async Task<string> GetVersionFromService(string url)
        {
            var response = String.Empty;
            try
            {
                response = await _dataService.GetAsync(new Uri(url));
                if (!string.IsNullOrEmpty(response))
                {
                    return response;
                }
                return null;
            }
            catch (Exception ex)
            {
                Utility.LogErrorDetails(ex);
                return null;
            }
        }


        public async Task<string> GetDataFromService()
        {
            var response = String.Empty;
            try
            {
                response = await _dataService.GetAsync(new Uri(Constants.ServiceBaseUrl));
                return null;
            }
            catch (Exception ex)
            {
                Utility.LogErrorDetails(ex);
                return null;
            }
        }

        /// <summary>
        /// The body comes from Utility.GetAuthtokenPostRequest, so it carries the Android ID, this
        /// token and the device type, with Id left out by JsonIgnore.
        /// </summary>
        public async Task SendTokenDataToService(string token)
        {
            try
            {
                AuthTokenPostRequest authRequest = Utility.GetAuthtokenPostRequest(token);
                var json = JsonConvert.SerializeObject(authRequest);
                var response = await _dataService.PostAsync(new Uri(Constants.AuthTokenPostUrl), new StringContent(json, Encoding.UTF8, "application/json"));

            }
            catch (Exception ex)
            {
                Utility.LogErrorDetails(ex);
            }
        }
    }
}
