/*
 * One slot in a friends list, showing either the quest-mark object (no status) or a mark, plus the
 * friend's picture once helped. Setting Status always hides the buy-helper button and toggles the
 * two markers. It also destroys any current picture unless the new status is FriendHelped.
 * SetFriendHelped sets that status and then requests the profile image, and OnImageLoad adds the
 * image as a texture sized to the back sprite.
 */
using UnityEngine;

public class FriendsItem : MonoBehaviour
{
    public GameObject goBuyHelperButton;
    public UISprite spriteBack;
    public UITexture friendTexture;
    public UISprite spriteMark;
    public GameObject goQuestMark;
    public UserProfile profile;
    private FriendsItemStatus _status;

    public FriendsItemStatus Status
    {
        get
        {
            return _status; 
        }
        set
        {
            _status = value;
            NGUITools.SetActive(goBuyHelperButton, false);
            NGUITools.SetActive(spriteMark.gameObject, _status != FriendsItemStatus.None);
            NGUITools.SetActive(goQuestMark, _status == FriendsItemStatus.None);
            // Any picture is removed whenever the slot is set to a status other than FriendHelped.
            if (friendTexture && _status != FriendsItemStatus.FriendHelped)
            {
                Destroy(friendTexture);
            }
        }
    }

    public void SetFriendHelped(UserProfile up)
    {
        profile = up;
        Status = FriendsItemStatus.FriendHelped;
        profile.GetImage(this, OnImageLoad);
    }

    public void OnImageLoad(Texture2D res)
    {
        // A failed load (null texture) leaves the slot without a picture.
        if (res)
        {
            Texture2D tex = res;
            UITexture t = NGUITools.AddWidget<UITexture>(spriteBack.gameObject);
            // Each loaded image gets its own material with the Unlit/Transparent Colored shader.
            t.material = new Material(Shader.Find("Unlit/Transparent Colored"));
            t.material.mainTexture = tex;
            t.SetDimensions(spriteBack.width, spriteBack.height);
            friendTexture = t;
        }
    }
}
