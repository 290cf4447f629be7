// Stands in for Xamarin.Essentials.Connectivity: the network state comes from a setting and can be switched.
using System;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            NetworkAccess = access;
        }

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        static NetworkAccess? networkAccess;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        // QUATERIX_NETWORK=None starts offline; anything else starts with Internet.
        public static NetworkAccess NetworkAccess
        {
            get
            {
                if (networkAccess == null)
                {
                    networkAccess = string.Equals(Environment.GetEnvironmentVariable("QUATERIX_NETWORK"), "None", StringComparison.OrdinalIgnoreCase)
                        ? NetworkAccess.None
                        : NetworkAccess.Internet;
                }
                return networkAccess.Value;
            }
        }

        // The host's switch: changes the state and raises ConnectivityChanged when it changed.
        public static void SetNetworkAccess(NetworkAccess value)
        {
            if (NetworkAccess == value)
                return;
            networkAccess = value;
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(value));
        }
    }
}
