// Stand-in for Steamworks.NET (the Steam client API): test hooks of the stand-in only. Nothing in
// the game calls them; they are not part of the Steam API.
namespace Steamworks
{
    public static class SteamTestHooks
    {
        static readonly System.Collections.Generic.HashSet<ulong> _authorized = new System.Collections.Generic.HashSet<ulong>();

        /// <summary>Whether the user authorised this order on Steam; the game's server asks before it finalises.</summary>
        public static bool IsMicroTxnAuthorized(ulong orderId) { return _authorized.Contains(orderId); }

        /// <summary>
        /// For tests only: raises the client's MicroTxnAuthorizationResponse_t callback at once, as
        /// if the user had answered the Steam overlay for order orderId. This is the only way a
        /// micro-transaction is ever authorised.
        /// </summary>
        public static void RaiseMicroTxnAuthorizationResponse(ulong orderId, bool authorized)
        {
            if (authorized) _authorized.Add(orderId);
            var response = new MicroTxnAuthorizationResponse_t();
            response.m_ulOrderID = orderId;
            response.m_bAuthorized = (byte)(authorized ? 1 : 0);
            Callback<MicroTxnAuthorizationResponse_t>.Dispatch(response);
        }

        /// <summary>For tests only: drops every registered MicroTxnAuthorizationResponse_t callback.</summary>
        public static void ForgetMicroTxnCallbacks()
        {
            Callback<MicroTxnAuthorizationResponse_t>.UnregisterAll();
            _authorized.Clear();
        }
    }
}
