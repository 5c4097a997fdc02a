/*
 * GovWeatherService is called on the phone's thread against the server whose address Launched put
 * in the weather URL variable. With data served, the parsed forecast and hourly periods come back;
 * with no server, both calls return null and report the error.
 */
using MELDERIX.Models;
using MELDERIX.Services;
using Xunit;

namespace MelsaNia.Tests;

public class WeatherTests
{
    [Fact]
    public void Weather_GivesTheParkPointsPeriods()
    {
        using var app = new Launched();
        GovForecast? forecast = null;
        GovHourly? hourly = null;

        // Idle waits until both awaited calls finish, so the variables are set before the asserts.
        app.Phone.Post(async () =>
        {
            forecast = await new GovWeatherService().GetForecast();
            hourly = await new GovWeatherService().GetCurrent();
        });
        app.Idle();

        var today = forecast!.Properties.Periods[0];
        Assert.Equal(3, forecast.Properties.Periods.Count);
        Assert.Equal(("Today", "2026-12-13T06:00:00-06:00", 58, "F", "5 to 10 mph", "S", "Mostly Sunny"),
            (today.Name, today.StartTime, today.Temperature, today.TemperatureUnit, today.WindSpeed, today.WindDirection, today.ShortForecast));
        Assert.StartsWith("Mostly sunny, with a high near 58.", today.DetailedForecast);
        Assert.Equal(new[] { 49, 53, 56 }, hourly!.Properties.Periods.Select(p => p.Temperature));
    }

    [Fact]
    public void Weather_WithTheServerStopped_GivesNullAndReportsTheError()
    {
        using var app = new Launched("none");
        // Both start non-null, so the asserts below prove the service returned null.
        GovForecast? forecast = new GovForecast();
        GovHourly? hourly = new GovHourly();

        app.Phone.Post(async () =>
        {
            forecast = await new GovWeatherService().GetForecast();
            hourly = await new GovWeatherService().GetCurrent();
        });
        app.Idle();

        Assert.Null(forecast);
        Assert.Null(hourly);
        Assert.Contains("App Center error: HttpRequestException", app.Errors.ToString());
    }
}
