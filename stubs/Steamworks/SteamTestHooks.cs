// Stand-in for Steamworks.NET (the Steam client API): test hooks of the stand-in only. Nothing in
// the game calls them; they are not part of the Steam API.
namespace Steamworks
{
    public static class SteamTestHooks
    {
        /// <summary>
        /// For tests only: raises the client's MicroTxnAuthorizationResponse_t callback at once, as
        /// if the user had answered the Steam overlay for order orderId. This is the only way a
        /// micro-transaction is ever authorised.
        /// </summary>
        public static void RaiseMicroTxnAuthorizationResponse(ulong orderId, bool authorized)
        {
            var response = new MicroTxnAuthorizationResponse_t();
            response.m_ulOrderID = orderId;
            response.m_bAuthorized = (byte)(authorized ? 1 : 0);
            Callback<MicroTxnAuthorizationResponse_t>.Dispatch(response);
        }

        /// <summary>For tests only: drops every registered MicroTxnAuthorizationResponse_t callback.</summary>
        public static void ForgetMicroTxnCallbacks()
        {
            Callback<MicroTxnAuthorizationResponse_t>.UnregisterAll();
        }
    }
}
