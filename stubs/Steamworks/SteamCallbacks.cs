// Stand-in for Steamworks.NET (the Steam client API): Callback<T> and CallResult<T>. Without a
// running client nothing arrives through them; only SteamTestHooks raises a callback.
using System.Collections.Generic;

namespace Steamworks
{
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        static readonly List<Callback<T>> _registered = new List<Callback<T>>();

        DispatchDelegate _func;

        Callback(DispatchDelegate func) { _func = func; }

        public static Callback<T> Create(DispatchDelegate func)
        {
            var callback = new Callback<T>(func);
            _registered.Add(callback);
            return callback;
        }

        internal static void Dispatch(T param)
        {
            foreach (var callback in _registered.ToArray())
            {
                if (callback._func != null)
                    callback._func(param);
            }
        }

        internal static void UnregisterAll() { _registered.Clear(); }
    }

    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        public static CallResult<T> Create(APIDispatchDelegate func = null) { return new CallResult<T>(); }

        /// <summary>Would wait for the answer to hAPICall; without a running client none ever comes, so nothing is kept.</summary>
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null) { }
    }
}
