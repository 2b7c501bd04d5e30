using System.Collections.Generic;
using System;


public interface IAccounts {
	/// <summary>
	/// Эту функцию обязательно нужно вызвать перед использованием системы аккаунтов.
	/// </summary>
	/// <returns>true если система готова к использованию, false иначе</returns>
	bool IsReady();
	
	/// <summary>
	/// The action parameter defaults to null, so implementations must handle a missing callback.
	/// </summary>
	void GetNewAccounts(String[] emptyProfilesIds, Action action = null);
	/// <summary>
	/// Return asyncly internal ids for friends.
	/// 
	/// BE ATTENTION: internal ids are different! This method returns internal ids, accepted for MyStaticClient.
	/// 
	/// </summary>
	/// <param name="externalIds">external ids to map</param>
	/// <param name="action">
	/// Action that takes Dictionary external Id - Internal id
	/// </param>
	void MapFriendsInternalIds(List<string> externalIds, Action<Dictionary<string, string>> action);

	/// <summary>
	/// Ids are looked up as internal unless type says otherwise, and internal and external ids
	/// differ.
	/// </summary>
	UserProfile GetUserProfile(string id, UserProfileIdType type = UserProfileIdType.Default);
}
