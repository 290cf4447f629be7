// Stands in for Acr.UserDialogs: a toast is written to the console and kept in UserDialogs.Toasts.
using System;
using System.Collections.Generic;

namespace Acr.UserDialogs
{
    public class ToastConfig
    {
        public ToastConfig(string message)
        {
            Message = message;
        }

        public string Message { get; set; }

        public TimeSpan Duration { get; set; }
    }

    public interface IUserDialogs
    {
        void Toast(ToastConfig config);
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; } = new UserDialogs();

        // The messages shown, oldest first.
        public static List<string> Toasts { get; } = new List<string>();

        public void Toast(ToastConfig config)
        {
            lock (Toasts)
            {
                Toasts.Add(config.Message);
            }
            Console.WriteLine("Toast: " + config.Message);
        }
    }
}
