using System;
using Evvilor.Quaterix;
using Quaterix.Host;
using Xamarin.Forms;

// The Android head's part, on the main thread: the platform comes up, the app is created and started,
// and the page it shows is printed.
FormsHost.RunOnMainThread(() =>
{
    FormsHost.Init();
    var app = new App();
    FormsHost.Start(app);
    var shown = app.MainPage is NavigationPage navigationPage ? navigationPage.CurrentPage : app.MainPage;
    Console.WriteLine($"Shown: {shown.GetType().FullName}");
});
