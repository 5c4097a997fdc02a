using Newtonsoft.Json;

namespace MELDERIX.Models
{
    /// <summary>
    /// The weather.gov hourly forecast reply; it has the same shape as the forecast, with a period
    /// for each hour.
    /// </summary>
    public class GovHourly
    {
        [JsonProperty("properties")]
        public GovForecastPropertiesRoot Properties { get; set; } = new GovForecastPropertiesRoot();
    }
}
