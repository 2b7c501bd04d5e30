/*
 * Lists the friends who helped unlock a room's bonus level. OnOpen reads the current hall door's
 * room and clears every slot. For the big layout it also shows as many slots as the room needs and
 * picks a height. It then saves the player and syncs room data; the callback fills the slots
 * unless the panel was destroyed meanwhile. If the bonus level is already unlocked, the callback
 * calls the door's OnFriendsHelpedBonus and leaves the slots empty.
 */
using UnityEngine;

public class FriendsList : MonoBehaviour
{
    public UISprite testSprite;
    public FriendsItem[] friendsItems;
    public ButtonBase buttonClose;

    public int currentRoom;
    public bool big;
    public float[] offsets;
    /// <summary>
    /// Set in OnDestroy so the asynchronous sync callback does not touch a destroyed panel.
    /// </summary>
    private bool _destoyed = false;
    public void OnGetFriendProfile(object sender, SocialEventArgs e)
    {

    }

    public void OnConfirm(bool confirm)
    {

    }

    public void OnOpen()
    {
        currentRoom = HallDoor.CurrentDoor.nRoom;

        _FreeSlots();

        if (big)
        {
            int fAmount =  LevelStorage.GetFriendsAmount(currentRoom);
            Vector3 localPos = transform.localPosition;
            // Slots are split evenly across the offsets, and the group of the last needed slot
            // picks the height; e.g. 6 slots and 3 offsets give groups of 2, so 5 friends pick
            // offsets[2]; 0 friends truncates to 0.
            localPos.y = offsets[(fAmount - 1) / (friendsItems.Length / offsets.Length)];
            transform.localPosition = localPos;
            for(int i = 0; i < friendsItems.Length; i++)
            {
                NGUITools.SetActive(friendsItems[i].gameObject, i < fAmount);
            }
        }

        ProgressUtil.Instance.CurrentPlayer.Save();
        ProgressUtil.Instance.MyGameData.SyncMyRoomData((RoomsData y) => 
        {
            if (!_destoyed)
            {
                _LoadRoomsData(y);
            }
        });

    }

    private void OnDestroy()
    {
        _destoyed = true;
    }

    private void _LoadRoomsData(RoomsData roomsData)
    {
        // Every slot is reset first, so profiles from an earlier load are not kept.
        _FreeSlots();

        if (roomsData.IsBonusLevelUnlocked(currentRoom))
        {
            buttonClose.InitClick(false);
            HallSceneScript h = FindObjectOfType<HallSceneScript>();
            HallDoor.CurrentDoor.OnFriendsHelpedBonus(true);
        }
        else
        {
            int currentProfile = 0;
            int fAmount =  LevelStorage.GetFriendsAmount(currentRoom);
            for(int i = 0 ; i < fAmount; i++)
            {
                friendsItems[i].Status = currentProfile > i ? FriendsItemStatus.FriendHelped : FriendsItemStatus.None;
            }

            string[] acceptedRequests = roomsData.GetFriendsHelped(currentRoom);
            if (acceptedRequests != null)
            {
                // Each helper's profile goes into the first slot still at None; helpers beyond the
                // number of slots are dropped.
                foreach (string requestFrom in acceptedRequests)
                {
                    UserProfile fProfile = ProgressUtil.Instance.Accounts.GetFriendProfile(requestFrom, ProgressUtil.Instance.Accounts.AppReqsIdType);
                    _SetProfileOnFreeSlot(fProfile);
                }
            }
        }
    }

    private bool _IsRoomHelped(AcceptedAppRequestsData accAppReqData, int roomToHelp)
    {
        return accAppReqData.GetAccepterRequestsForUnlockBonusLevel().Contains(roomToHelp);
    }

    private void _FreeSlots()
    {
        foreach (FriendsItem friendsItem in friendsItems)
        {
            friendsItem.Status = FriendsItemStatus.None;
        }
    }
    private void _SetProfileOnFreeSlot(UserProfile profile)
    {
        foreach (FriendsItem i in friendsItems)
        {
            if (i.Status == FriendsItemStatus.None)
            {
                i.SetFriendHelped(profile);
                break;
            }
        }
    }
}
