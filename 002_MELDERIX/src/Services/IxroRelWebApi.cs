using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace MELDERIX.Services
{
    /// <summary>
    /// Client for the park server; each call formats the park name into the query and returns null
    /// on any failure.
    /// </summary>
    public class IxroRelWebApi
    {
        /// <summary>
        /// The setting IXROREL_API_URL, read at each call, or else the park server's address.
        /// </summary>
        static string ApiUrl => Environment.GetEnvironmentVariable("IXROREL_API_URL") ?? "http://api.trailpark.example:8080";
        static string GetAppEventsURI => ApiUrl + "/api/GetAppEvents?parkName={0}";
        static string GetPokerRunURI => ApiUrl + "/api/GetPokerRun?parkName={0}";
        static string GetAdsURI => ApiUrl + "/api/GetAds?parkName={0}";
        static string GetFoodURI => ApiUrl + "/api/GetFood?parkName={0}";

        public async Task<Models.AppEvents> GetAppEvents()
        {
            try
            {
                string json = null;

                // A network error is logged and leaves json null, so the caller gets null rather
                // than an exception.
                try
                {
                    var uri = string.Format(GetAppEventsURI, "normerex");

                    json = await App.IxroRelHttpClient.GetStringAsync(uri);
                }
                catch (Exception ex)
                {
                    // Generic Methodology
                    var exceptionHandler = new Utility.AppCenterExceptionHandler(ex);
                    exceptionHandler.Save();
                }

                // An empty or whitespace body is treated like a failed call.
                if (string.IsNullOrWhiteSpace(json))
                {
                    return null;
                }
                else
                {
                    return JsonConvert.DeserializeObject<Models.AppEvents>(json);
                }
            }
            catch (Exception ex)
            {
                // Generic Methodology
                var exceptionHandler = new Utility.AppCenterExceptionHandler(ex);
                exceptionHandler.Save();

                return null;
            }
        }

        public async Task<Models.PokerRun> GetPokerRun()
        {
            try
            {
                string json = null;

                try
                {

                    var uri = string.Format(GetPokerRunURI, "normerex");

                    json = await App.IxroRelHttpClient.GetStringAsync(uri);
                }
                catch (Exception ex)
                {
                    // Generic Methodology
                    var exceptionHandler = new Utility.AppCenterExceptionHandler(ex);
                    exceptionHandler.Save();
                }

                if (string.IsNullOrWhiteSpace(json))
                {
                    return null;
                }
                else
                {
                    return JsonConvert.DeserializeObject<Models.PokerRun>(json);
                }
            }
            catch (Exception ex)
            {
                // Generic Methodology
                var exceptionHandler = new Utility.AppCenterExceptionHandler(ex);
                exceptionHandler.Save();

                return null;
            }
        }

        public async Task<Models.Ads> GetAds()
        {
            try
            {
                string json = null;

                try
                {

                    var uri = string.Format(GetAdsURI, "normerex");

                    json = await App.IxroRelHttpClient.GetStringAsync(uri);
                }
                catch (Exception ex)
                {
                    // Generic Methodology
                    var exceptionHandler = new Utility.AppCenterExceptionHandler(ex);
                    exceptionHandler.Save();
                }

                if (string.IsNullOrWhiteSpace(json))
                {
                    return null;
                }
                else
                {
                    return JsonConvert.DeserializeObject<Models.Ads>(json);
                }
            }
            catch (Exception ex)
            {
                // Generic Methodology
                var exceptionHandler = new Utility.AppCenterExceptionHandler(ex);
                exceptionHandler.Save();

                return null;
            }
        }

    }
}
