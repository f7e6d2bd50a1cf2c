/*
 * Fills avatarContainer with copies of avatarPrefab. GetAllUserCards clears the container and
 * builds five avatar buttons from the local player's avatars. Each button is tagged with its index
 * so menu_AvatarSelected can apply the choice. ListAllUserCards instead adds one image per card
 * record from the card manager, without clearing first.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class menu_AvatarContainer : MonoBehaviour {

	public GameObject avatarPrefab;
	public GameObject avatarContainer;

	private List<Button> ListOfPlayerAvatars = new List<Button>();
    
	public void GetAllUserCards()
	{
		GetAllCharacters ();
	}

	public void ListAllUserCards()
	{
		List<Dictionary<string, object>> usercards = all_CardManager.Cardmanager.GetCardInformation();

		if (avatarPrefab != null) {
			for (int i = 0; i < usercards.Count; i++) {
				GameObject avatar = Instantiate (avatarPrefab, Vector3.zero, Quaternion.identity);
				System.Object objToGet = null;
				if(usercards[i].TryGetValue("card_id", out objToGet))
				{
					avatar.GetComponent<Image>().sprite = all_SpriteLoader.SpriteLoader.GetSprite("cardpictures", objToGet.ToString());
					avatar.name = "Avatar: " + objToGet.ToString ();
					avatar.transform.SetParent (avatarContainer.transform, false);
				}
			}
		} else {
			Debug.Log ("No avatar prefab referenced on game object: " + gameObject.name);
		}
	}

	/// <summary>
	/// avatarPrefab must carry an Image and a menu_AvatarSelected component. Each copy gets a
	/// shared background sprite and a TargetCard child that shows the local player's avatar at
	/// index i, from 0 to 4.
	/// </summary>
	private void GetAllCharacters()
	{
		CleanList ();

		if (avatarPrefab != null) {
			for (int i = 0; i < 5; i++) {
				GameObject avatar = Instantiate (avatarPrefab, Vector3.zero, Quaternion.identity);
				GameObject clicked = Instantiate((GameObject)Resources.Load("Prefabs/TargetCard"), Vector3.zero, Quaternion.identity);
				avatar.GetComponent<Image>().sprite = (Sprite)Resources.Load("Character/BG/p2", typeof(Sprite));
				clicked.GetComponent<Image>().sprite = all_PlayerController.PlayerController.GetLocalPlayer().GetAvatar(i);
				avatar.transform.SetParent (avatarContainer.transform, false);
				clicked.transform.SetParent (avatar.transform, false);
				avatar.GetComponent<menu_AvatarSelected> ().SetAvatarType (i);
			}
		} else {
			Debug.Log ("No avatar prefab referenced on game object: " + gameObject.name);
		}
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so childCount stays fixed during this loop and
	/// every old child is removed.
	/// </summary>
	private void CleanList()
	{
		for (int i = 0; i < avatarContainer.transform.childCount; i++)
		{
			Destroy(avatarContainer.transform.GetChild(i).gameObject);
		}
	}
}
