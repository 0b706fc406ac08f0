// Plain stand-in for Steamworks.NET's Callback<T>: a registered handler for one kind of callback
// struct. The Steam client stand-in queues callback results and SteamAPI.RunCallbacks hands each
// one to the handlers registered for its type.
using System;

namespace Steamworks
{
    public sealed class Callback<T> : ISteamCallback, IDisposable where T : struct
    {
        public delegate void DispatchDelegate(T param);

        private readonly DispatchDelegate _func;

        public Callback(DispatchDelegate func)
        {
            _func = func;
            SteamClientStandIn.Register(this);
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>(func);
        }

        public void Unregister()
        {
            SteamClientStandIn.Unregister(this);
        }

        public void Dispose()
        {
            Unregister();
        }

        Type ISteamCallback.ResultType
        {
            get { return typeof(T); }
        }

        void ISteamCallback.Dispatch(object result)
        {
            _func((T)result);
        }
    }

    internal interface ISteamCallback
    {
        Type ResultType { get; }

        void Dispatch(object result);
    }
}
