using Newtonsoft.Json;

namespace MELDERIX.Models
{
    public class Ads
    {
        [JsonProperty("success", NullValueHandling = NullValueHandling.Ignore)]
        public bool Success { get; set; }
        /// <summary>
        /// Defaults of empty strings remain when the server leaves out a field or sends null.
        /// </summary>
        [JsonProperty("message", NullValueHandling = NullValueHandling.Ignore)]
        public string Message { get; set; } = string.Empty;
        [JsonProperty("exceptionResult", NullValueHandling = NullValueHandling.Ignore)]
        public string ExceptionResult { get; set; } = string.Empty;
        /// <summary>
        /// Has no null-ignore setting, so "data": null replaces the default with null; BannerAd
        /// hides the banner then.
        /// </summary>
        [JsonProperty("data")]
        public AdsDataRoot Data { get; set; } = new AdsDataRoot();
        [JsonProperty("stackTrace", NullValueHandling = NullValueHandling.Ignore)]
        public string StackTrace { get; set; } = string.Empty;
    }

    public class AdsDataRoot 
    {
        [JsonProperty("Advertiser", NullValueHandling = NullValueHandling.Ignore)]
        public string Advertiser { get; set; } = string.Empty;

        [JsonProperty("Url", NullValueHandling = NullValueHandling.Ignore)]
        public string Url { get; set; } = string.Empty;
    }
}
