/*
 * Keeps the avatar index set by menu_AvatarContainer and, on SetAvatar, passes it as text to the
 * connection controller, the local player and the UI, in that order.
 */
using UnityEngine;

public class menu_AvatarSelected : MonoBehaviour
{

    private int avatarType;
    
	public void SetAvatarType(int value)
	{
		avatarType = value;
	}

    public void SetAvatar()
    {
        all_ConnectionController.Connectioncontroller.UpdateAvatar(avatarType.ToString());
        all_PlayerController.localPlayer.SetAvatarID(avatarType.ToString());
        menu_UiController.UIController.SetUserAvatarImage();
    }
}
