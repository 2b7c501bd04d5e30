/**
 * Interface to work with application requests (system application inner requests)
 */
public interface IAppRequests
{
	/**<summary> Is service ready to use.</summary>*/
	bool IsAppReqsReady();

	/**<summary> Get all events for user asyncly<para> Callback: onGetRequests</para> </summary>*/
	void GetAppRequests(OnAppRequestsGetDelegate onAppRequestsGet, System.Predicate<AppRequest> condition = null);

	/**<summary>Deletes requests from database</summary>
	 * @param requestId string requst id
	 * @param cb async action callback (is request complete successfuly or with error)
	 */
	void DeleteRequest(string requestId, System.Action<bool> cb = null);

	/**<summary>Saves request as used for this account</summary>
	 * @param param a data to save within
	 * @param onSuccess a callback to call after successful operation
	 */
	void SaveAcceptedRequest(AppRequest appRequest, System.Action onSuccess = null);
	
	
	/**<summary>Dump gift (BuyShared)</summary>
	 * @param item Item to give
	 * @param recipients An array of Users as a gift recipients. Must not be empty
	 * @param cb async action callback (is gifts send complete successfuly or with error)
	 */
	void MakeGift(CatItem item, UserProfile[] recipients, System.Action<bool> cb);
	
	
	/**<summary>Request for gift (GetShared)</summary>
	 * @param item Item to ask for
	 * @param recipients An array of Users to ask from. Must not be empty
	 * @param cb async action callback (is request complete successfuly or with error)
	 */
	void AskForGift(CatItem item, UserProfile[] recipients, System.Action<bool> cb);

	/**<summary>Request for bonus level</summary>
	 * @param numRoom bonus level position on map
	 * @param recipients An array of Users to send messague for. Must not be empty
	 * @param cb async action callback (is request complete successfuly or with error)
	 */
	void AskForBonusLevel(int numRoom, UserProfile[] recipients, System.Action<bool> cb);

	/**<summary>Currently android anonyomous users don't receive direct messages, because anonymous id != social id.
	 *	<para>As a temp solution Game Requests are used (which appear INSTANTLY after mark as 'recieved').</para>
	 *	However, they only send INVITES and not true requests with requested items inside, so this serves as a marker for this problem.</summary>
	 * @return TRUE - when gifting to friends is possible, FALSE - when it's not.
	 */
	bool IsGiftingEnabledForInvitableFriends();
}
