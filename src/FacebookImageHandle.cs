/// <summary>
/// The profile picture of a Facebook user, from the Graph picture address of the user's id.
/// </summary>
public class FacebookImageHandle : UserImageHandle
{
    private const string PICTURE_URL_FORMAT = "https://graph.facebook.com/{0}/picture";

    public FacebookImageHandle(string facebookUserId)
        : base(string.Format(PICTURE_URL_FORMAT, facebookUserId))
    {
    }
}
