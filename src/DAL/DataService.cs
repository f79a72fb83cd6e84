/*
 * Implements IDataService with GET and POST helpers that each create a fresh HttpClient, set a
 * three-minute timeout and attach a Basic authorization header built from Constants.UserID and
 * Constants.PWD. GetAsync returns the response body as a string and reports failures by throwing.
 * PostAsync reports the outcome as a bool and logs failures through Utility.LogErrorDetails
 * instead of throwing.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using SyviTor.CommonHelper;
using SyviTor.Utilities;
using SyviTor.Models;

namespace SyviTor.DAL
{
	public class DataService : IDataService
	{		
		public async Task<string> GetAsync(Uri uriValue)
		{			
			if (uriValue == null)
			{
				throw new ArgumentNullException(nameof(uriValue));
			}

			using (var http = new HttpClient())
			{
				if (http != null)
				{
					try
					{						
						http.Timeout = TimeSpan.FromMinutes(3);

						// Basic credentials are "user:password" encoded as UTF-8 and then Base64,
						// so for example "a:b" becomes "YTpi".
						var pass = string.Format("{0}:{1}", Constants.UserID, Constants.PWD);
						var encodedTextByte = Encoding.UTF8.GetBytes(pass);
						var encodedText = Convert.ToBase64String(encodedTextByte);
						http.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic"
											  , encodedText);

						var response = await http.GetAsync(uriValue);
						// Any non-2xx status becomes a WebException with no message, and it still
						// reaches the caller through the general catch below.
						if (!response.IsSuccessStatusCode)
						{
							throw new WebException();
						}
						return await response.Content.ReadAsStringAsync();
					}
					catch (TaskCanceledException)
					{
						// Hitting the three-minute timeout surfaces as TaskCanceledException and
						// is turned into a plain WebException, as request failures are below.
						throw new WebException();
					}
					catch (JsonReaderException)
					{
						throw new WebException();
					}
					catch (HttpRequestException)
					{
						throw new WebException();
					}
					catch (Exception e)
					{
						throw e;
					}
				}
			}
			throw new WebException();
		}

		public async Task<bool> PostAsync(Uri uriValue, HttpContent content)
		{
			if (uriValue == null)
			{
				throw new ArgumentNullException(nameof(uriValue));
			}
			using (var http = new HttpClient())
			{
				if (http != null)
				{
					http.Timeout = TimeSpan.FromMinutes(3);
					var responseString = string.Empty;
					try
					{
						var requestMessage = new HttpRequestMessage()
						{
							RequestUri = uriValue,
							Content = content,
							Method = HttpMethod.Post,
						};
						http.DefaultRequestHeaders.Add("Accept", "application/json");
						var pass = string.Format("{0}:{1}", Constants.UserID, Constants.PWD);
						var encodedTextByte = Encoding.UTF8.GetBytes(pass);
						var encodedText = Convert.ToBase64String(encodedTextByte);
						http.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic"
											  , encodedText);
						var response = await http.SendAsync(requestMessage);
						
						if (!response.IsSuccessStatusCode)
						{
							if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
							{
								// Only a 400 response has its body read, so the exception text
								// looks like "BadRequest {server message}". Other failures carry
								// the status name and an empty string.
								responseString = await response.Content.ReadAsStringAsync();
							}
							throw new WebException(response.StatusCode + " " + responseString);
						}
						else if (response.Content != null)
						{
							responseString = response.Content.ReadAsStringAsync().Result;
						}
						return true;
					}
					catch (Exception e)
					{
						// The WebException thrown for a failed status is caught here too, so every
						// failure inside the try ends as false rather than an exception.
						Utility.LogErrorDetails(e);
						return false;
					}
				}
			}
			return false;
		}
	}
}
