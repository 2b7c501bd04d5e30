/// <summary>
/// Immutable pair of an id value and an id type; it counts as empty when the value is null or
/// empty.
/// </summary>
public struct UserProfileId
{
	public readonly string value;
	public readonly UserProfileIdType type;
	
	public UserProfileId(string pId, UserProfileIdType pType)
	{
		value = pId;
		type = pType;
	}
	
	public bool IsEmpty()
	{
		return string.IsNullOrEmpty(value);
	}

	public static readonly UserProfileId EMPTY = new UserProfileId(string.Empty, UserProfileIdType.Default);
}
