/*
 * Maps the server's poker-run reply with Json.NET: a success flag, a message, exception text and a
 * stack trace around a data object that holds the five stops as S1 to S5 latitude and longitude
 * pairs.
 */
using Newtonsoft.Json;

namespace MELDERIX.Models
{
    public class PokerRun
    {
        /// <summary>
        /// A null or missing success leaves false.
        /// </summary>
        [JsonProperty("success", NullValueHandling = NullValueHandling.Ignore)]
        public bool Success { get; set; }
        /// <summary>
        /// With Ignore, a JSON null skips the setter, so the string stays empty rather than null;
        /// exceptionResult and stackTrace work the same way.
        /// </summary>
        [JsonProperty("message", NullValueHandling = NullValueHandling.Ignore)]
        public string Message { get; set; } = string.Empty;
        [JsonProperty("exceptionResult", NullValueHandling = NullValueHandling.Ignore)]
        public string ExceptionResult { get; set; } = string.Empty;
        /// <summary>
        /// Null until the server sends a poker run; "data": null keeps it null.
        /// </summary>
        [JsonProperty("data")]
        public PokerRunDataRoot Data { get; set; }
        [JsonProperty("stackTrace", NullValueHandling = NullValueHandling.Ignore)]
        public string StackTrace { get; set; } = string.Empty;
    }

    /// <summary>
    /// The five stops of the current poker run.
    /// </summary>
    public class PokerRunDataRoot
    {
        /// <summary>
        /// A coordinate the reply lacks stays 0, so an absent stop reads as latitude 0, longitude
        /// 0.
        /// </summary>
        [JsonProperty("S1Latitude")]
        public double S1Latitude { get; set; }
        [JsonProperty("S1Longitude")]
        public double S1Longitude { get; set; }
        [JsonProperty("S2Latitude")]
        public double S2Latitude { get; set; }
        [JsonProperty("S2Longitude")]
        public double S2Longitude { get; set; }
        [JsonProperty("S3Latitude")]
        public double S3Latitude { get; set; }
        [JsonProperty("S3Longitude")]
        public double S3Longitude { get; set; }
        [JsonProperty("S4Latitude")]
        public double S4Latitude { get; set; }
        [JsonProperty("S4Longitude")]
        public double S4Longitude { get; set; }
        [JsonProperty("S5Latitude")]
        public double S5Latitude { get; set; }
        [JsonProperty("S5Longitude")]
        public double S5Longitude { get; set; }
    }
}
