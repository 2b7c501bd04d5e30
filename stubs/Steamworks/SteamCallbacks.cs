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

        APIDispatchDelegate _func;
        SteamAPICall_t _call = SteamAPICall_t.Invalid;

        CallResult(APIDispatchDelegate func) { _func = func; }

        public static CallResult<T> Create(APIDispatchDelegate func = null) { return new CallResult<T>(func); }

        /// <summary>Waits for the answer to hAPICall. An invalid call never gets one.</summary>
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null)
                _func = func;
            _call = hAPICall;
        }
    }
}
