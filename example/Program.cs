// The host's part: launches the app on the stand-in phone as Android does when its icon is tapped,
// then reads commands, one a line, until "quit" or the end of input, and prints the screen after
// launch and after each command. With --park-server URL it first starts the stand-in park server
// there and points the app's settings at it.
using System.Globalization;
using Android;
using Xamarin.Forms.Platform.Android;

if (args.Length == 2 && args[0] == "--park-server")
{
    _ = new ParkServer.Server(args[1], Path.Combine(AppContext.BaseDirectory, "data"));
    Environment.SetEnvironmentVariable("IXROREL_API_URL", args[1]);
    Environment.SetEnvironmentVariable("GOV_WEATHER_API_URL", args[1]);
}

var phone = new Phone();
phone.Launch(typeof(MELDERIX.Droid.MainActivity).Assembly);
PrintScreen();

string? line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    var argument = words.Length > 1 ? words[1].Trim() : "";
    var screen = (FormsAppCompatActivity)phone.Resumed!;
    try
    {
        switch (words[0])
        {
            case "tab":
                phone.Post(() => screen.SelectTab(argument));
                break;
            case "tap":
                var number = int.Parse(argument);
                phone.Post(() => screen.Tap(number));
                break;
            case "open":
                phone.Open(argument);
                break;
            case "geo":
                var position = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray();
                phone.Fix = (position[0], position[1]);
                break;
            case "allow":
                phone.Allow();
                break;
            case "deny":
                phone.Deny();
                break;
            default:
                Console.WriteLine("commands: tab TITLE, tap N, open URL, geo LAT LONG, allow, deny, quit");
                continue;
        }
        PrintScreen();
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + e.Message);
    }
}

void PrintScreen()
{
    phone.RunUntilIdle(TimeSpan.FromSeconds(30));
    Console.WriteLine((phone.Resumed as FormsAppCompatActivity)?.Screen());
}
