// Stand-ins for the analytics and attribution SDKs the game calls (Amplitude, AppsFlyer): each
// call is written as one line to standard output; nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.Linq;

public class Amplitude
{
    public static Amplitude Instance { get; } = new Amplitude();

    public void init(string apiKey) { Console.WriteLine("Amplitude init"); }

    public void logEvent(string evt) { Console.WriteLine("Amplitude event " + evt); }

    public void logEvent(string evt, IDictionary<string, object> properties)
    {
        Console.WriteLine("Amplitude event " + evt + " {" + string.Join(", ", properties.Select(p => p.Key + ": " + p.Value)) + "}");
    }
}

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key) { Console.WriteLine("AppsFlyer setAppsFlyerKey"); }
    public static void setAppID(string appID) { Console.WriteLine("AppsFlyer setAppID " + appID); }
    public static void trackAppLaunch() { Console.WriteLine("AppsFlyer trackAppLaunch"); }
}
