using System.Net;
using System.Net.Sockets;
using Android;
using MELDERIX.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelsaNia.Tests;

/// <summary>
/// The app launched on a new stand-in phone, against a stand-in park server on this machine that
/// serves the shipped data, or the park file given ("": none, the park is unknown), or nothing
/// ("none": no server runs).
/// What the phone prints is kept in Out, what App Center is told in Errors.
/// </summary>
sealed class Launched : IDisposable
{
    readonly TextWriter consoleOut = Console.Out, consoleError = Console.Error;
    readonly ParkServer.Server? server;

    public Launched(string? parkJson = null, Action<Phone>? before = null)
    {
        var port = new TcpListener(IPAddress.Loopback, 0);
        port.Start();
        var url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port;
        port.Stop();
        var data = Path.Combine(AppContext.BaseDirectory, "data");
        if (parkJson != null && parkJson != "none")
        {
            data = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(Path.Combine(data, "parks"));
            if (parkJson != "")
            {
                File.WriteAllText(Path.Combine(data, "parks", "normerex.json"), parkJson);
            }
        }
        if (parkJson != "none")
        {
            server = new ParkServer.Server(url, data);
        }
        Environment.SetEnvironmentVariable("IXROREL_API_URL", url);
        Environment.SetEnvironmentVariable("GOV_WEATHER_API_URL", url);
        Console.SetOut(Out);
        Console.SetError(Errors);

        Phone = new Phone();
        before?.Invoke(Phone);
        Phone.Launch(typeof(MainActivity).Assembly);
        Idle();
    }

    public Phone Phone { get; }
    public StringWriter Out { get; } = new StringWriter();
    public StringWriter Errors { get; } = new StringWriter();
    public MainActivity Activity => Phone.Activities.OfType<MainActivity>().Single();
    public TabbedPage Tabs => (TabbedPage)Xamarin.Forms.Application.Current.MainPage;
    public T Page<T>() => Tabs.Children.OfType<T>().Single();

    public void Idle() => Assert.True(Phone.RunUntilIdle(TimeSpan.FromSeconds(20)), "the app did not settle");

    public void Do(Action<FormsAppCompatActivity> action)
    {
        Phone.Post(() => action(Activity));
        Idle();
    }

    /// <summary>The named field of a page, as its XAML names it.</summary>
    public static T Named<T>(Page page, string name) => page.FindByName<T>(name);

    public void Dispose()
    {
        server?.Dispose();
        Console.SetOut(consoleOut);
        Console.SetError(consoleError);
    }
}
