// The host: the phone's part of the app, and its start, on this machine (stand-in for src/Droid's
// MainActivity). It sets up the platform (HostPlatform), takes a tapped notification's LoaderPage and
// LoaderPageData from the settings of those names, creates the app, runs its start, and takes
// a person's commands on standard input (tap TEXT, type FIELD TEXT, pick FIELD ITEM, back, show,
// quit), printing the current page as text after each.
using System;
using System.Threading;
using Xamarin.Forms;

namespace JalveTo.Host
{
    static class Program
    {
        static int Main()
        {
            HostPlatform.Init();
            HostPlatform.OpenFromNotification();
            var loop = new MainLoop();
            loop.Post(_ =>
            {
                var app = HostPlatform.CreateApp();
                if (app.GetType() == typeof(Application))
                {
                    Console.WriteLine("App (src/App.xaml.cs) is not in the build yet.");
                    Environment.Exit(1);
                }
                app.SendStart();
            }, null);
            new Thread(() => Commands(loop)) { IsBackground = true }.Start();
            loop.Run();
            return 0;
        }

        static void Commands(MainLoop loop)
        {
            Print(loop);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                try
                {
                    loop.Invoke(() => { Screen.Run(line); return true; }).Wait();
                }
                catch (AggregateException e)
                {
                    Console.WriteLine(e.InnerException.Message);
                }
                Print(loop);
            }
            loop.Stop();
        }

        // Prints the page once it has stopped changing (the app may still be loading), at most after 10 s.
        static void Print(MainLoop loop)
        {
            string before = null, now = loop.Invoke(Screen.Text).Result;
            for (int i = 0; i < 40 && now != before; i++)
            {
                Thread.Sleep(250);
                before = now;
                now = loop.Invoke(Screen.Text).Result;
            }
            Console.WriteLine(now);
            Console.WriteLine();
        }
    }
}
