using System;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace MELDERIX.Services
{
    /// <summary>
    /// Fetches forecasts from api.weather.gov for one fixed point near the park.
    /// </summary>
    public class GovWeatherService
    {
        /// <summary>
        /// %2C is the URL-encoded comma between latitude and longitude.
        /// </summary>
        static string CurrentUri => WeatherUrl + "/points/{0}%2C{1}/forecast/hourly";
        static string ForecastUri => WeatherUrl + "/points/{0}%2C{1}/forecast";

        /// <summary>
        /// The setting GOV_WEATHER_API_URL, read at each call, or else api.weather.gov.
        /// </summary>
        static string WeatherUrl => Environment.GetEnvironmentVariable("GOV_WEATHER_API_URL") ?? "https://api.weather.gov";

        public async Task<Models.GovHourly> GetCurrent()
        {
            try
            {
                string json = null;

                try
                {
                    // Invariant culture keeps a decimal point in the coordinates; a comma locale
                    // would break the URL.
                    var uri = string.Format(CultureInfo.InvariantCulture, CurrentUri, 32.329994, -93.915019);

                    json = await App.GovHttpClient.GetStringAsync(uri);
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
                    return JsonConvert.DeserializeObject<Models.GovHourly>(json);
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

        public async Task<Models.GovForecast> GetForecast()
        {
            try
            {
                string json = null;

                try
                {
                    var uri = string.Format(CultureInfo.InvariantCulture, ForecastUri, 32.329994, -93.915019);

                    json = await App.GovHttpClient.GetStringAsync(uri);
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
                    return JsonConvert.DeserializeObject<Models.GovForecast>(json);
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
