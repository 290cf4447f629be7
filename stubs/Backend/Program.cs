// Stands in for the app's REST backend host: starts BackendServer on --urls, QUATERIX_BACKEND_URL or http://127.0.0.1:5080.
using System;
using Microsoft.Extensions.Hosting;

var i = Array.IndexOf(args, "--urls");
var url = i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("QUATERIX_BACKEND_URL") ?? "http://127.0.0.1:5080";
var app = BackendServer.Start(url);
Console.WriteLine("Backend stand-in listening on " + url);
app.WaitForShutdown();
