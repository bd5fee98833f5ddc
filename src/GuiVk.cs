/*
 * Binds the social panel to the VkManager singleton. It shows the user's name and photo, rebuilds
 * a list of GuiFriend rows whenever the manager reports a new friend list, and routes button
 * actions to the manager. Each action checks login first; when logged out it starts the login flow
 * instead and does nothing else, so the user has to press again afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuiVk : MonoBehaviour {
	private VkManager vkManager;
	[SerializeField] private Text userNameAndSurname;
	[SerializeField] private Image userPhoto;
	[SerializeField] private VerticalLayoutGroup friendsLayout;
	[SerializeField] private GuiFriend friendPrefab;
	[SerializeField] private Text logInOurButton;
	[SerializeField] private GameObject friendsList;
	[SerializeField] private GameObject elnebexGamesJoinPopUp;
	[SerializeField] private GameObject vkGamesJoinPopUp;
	[SerializeField] private Sprite defaultPhoto;

	private void Awake() {
		// The current values are applied before subscribing, so the panel is correct even if the
		// manager loaded its data before this object existed.
		vkManager = VkManager.Instance;
		OnUserInfoUpdated(vkManager.UserName, vkManager.UserSurname);
		OnUserPhotoUpdated(vkManager.UserPhoto);
		vkManager.UserInfoUpdated.AddListener(OnUserInfoUpdated);
		vkManager.UserPhotoUpdated.AddListener(OnUserPhotoUpdated);
		vkManager.UserFriendsListUpdated.AddListener(OnUserFriendListUpdated);
	}

	/// <summary>
	/// Removes exactly the three listeners added in Awake.
	/// </summary>
	private void OnDestroy() {
		vkManager.UserInfoUpdated.RemoveListener(OnUserInfoUpdated);
		vkManager.UserPhotoUpdated.RemoveListener(OnUserPhotoUpdated);
		vkManager.UserFriendsListUpdated.RemoveListener(OnUserFriendListUpdated);
	}

	/// <summary>
	/// Polled every frame rather than driven by an event, so the label follows any login change.
	/// </summary>
	private void Update() {
		logInOurButton.text = vkManager.IsLoggedIn() ? "Выйти" : "Войти";
	}

	public void LogInOut() {
		vkManager.LogInOut();
	}

	private void OnUserFriendListUpdated(List<VkManager.Friend> friends) {
		// Old rows are destroyed first, so a null list leaves the panel empty.
		foreach (Transform child in friendsLayout.transform) {
			Destroy(child.gameObject);
		}
		if (friends == null) return;
		foreach (VkManager.Friend friend in friends) {
			GuiFriend newFriend = Instantiate(friendPrefab);
			newFriend.Initialize(friend);
			newFriend.transform.SetParent(friendsLayout.transform);
			// SetParent keeps world scale by default, which can leave an odd local scale; this
			// resets it.
			newFriend.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// The parameters are ignored; the text is read from the manager and cleared while logged out.
	/// </summary>
	private void OnUserInfoUpdated(string userName, string userSurname) {
		if (vkManager.IsLoggedIn()) {
			userNameAndSurname.text = vkManager.UserName + " " + vkManager.UserSurname;
		} else {
			userNameAndSurname.text = string.Empty;
		}
	}

	private void OnUserPhotoUpdated(Sprite sprite) {
		userPhoto.sprite = vkManager.IsLoggedIn() ? vkManager.UserPhoto : defaultPhoto;
	}

	public void JoinElnebexGamesGroup() {
		if (!vkManager.IsLoggedIn()) {
			LogInOut();
			return;
		}
		vkManager.JoinGroup(VkManager.VkGroupEnum.GameGroup);
	}

	public void JoinVkGamesGroup() {
		if (!vkManager.IsLoggedIn()) {
			LogInOut();
			return;
		}
		vkManager.JoinGroup(VkManager.VkGroupEnum.VkGames);
	}

	public void JoinOrVisitElnebexGamesGroup() {
		if (!vkManager.IsLoggedIn()) {
			LogInOut();
			return;
		}
		// Members get the group page opened; others get the join pop-up.
		if (vkManager.IsUserJoinedGameGroup) {
			Application.OpenURL("https://vk.com/club" + 0);
		} else {

			elnebexGamesJoinPopUp.SetActive(true);
		}
	}

	public void JoinOrVisitVkGamesGroup() {
		if (!vkManager.IsLoggedIn()) {
			LogInOut();
			return;
		}
		if (vkManager.IsUserJoinedVkGames) {
			Application.OpenURL("https://vk.com/club" + 1);
		} else {
			vkGamesJoinPopUp.SetActive(true);
		}
	}

	/// <summary>
	/// Shows the panel at once; the rows arrive later through UserFriendsListUpdated.
	/// </summary>
	public void UpdateFriendsList() {
		if (!vkManager.IsLoggedIn()) {
			LogInOut();
			return;
		}
		friendsList.SetActive(true);
		vkManager.GetUserFriends();
	}

}
