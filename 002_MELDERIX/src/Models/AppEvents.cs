using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MELDERIX.Models
{
    public class AppEvents
    {
        [JsonProperty("success", NullValueHandling = NullValueHandling.Ignore)]
        public bool Success { get; set; }
        [JsonProperty("message", NullValueHandling = NullValueHandling.Ignore)]
        public string Message { get; set; } = string.Empty;
        [JsonProperty("exceptionResult", NullValueHandling = NullValueHandling.Ignore)]
        public string ExceptionResult { get; set; } = string.Empty;
        /// <summary>
        /// "data": null replaces the default list with null, so callers must check for null.
        /// </summary>
        [JsonProperty("data")]
        public List<AppEventsDataRoot> Data { get; set; } = new List<AppEventsDataRoot>();
        [JsonProperty("stackTrace", NullValueHandling = NullValueHandling.Ignore)]
        public string StackTrace { get; set; } = string.Empty;
    }

    public class AppEventsDataRoot
    {
        /// <summary>
        /// Parsed with the device culture on every read; an empty or unparsable StartDate throws.
        /// </summary>
        [JsonIgnore]
        public string StartDateString => DateTime.Parse(this.StartDate).ToString("MM/dd/yyyy");
        [JsonIgnore]
        public string EndDateString => DateTime.Parse(this.EndDate).ToString("MM/dd/yyyy");

        [JsonProperty("EventTitle", NullValueHandling = NullValueHandling.Ignore)]
        public string EventTitle { get; set; } = string.Empty;
        [JsonProperty("EventDescription", NullValueHandling = NullValueHandling.Ignore)]
        public string EventDescription { get; set; } = string.Empty;
        [JsonProperty("StartDate", NullValueHandling = NullValueHandling.Ignore)]
        public string StartDate { get; set; } = string.Empty;
        [JsonProperty("EndDate", NullValueHandling = NullValueHandling.Ignore)]
        public string EndDate { get; set; } = string.Empty;
        [JsonProperty("Image", NullValueHandling = NullValueHandling.Ignore)]
        public string Image { get; set; } = string.Empty;

    }

}
