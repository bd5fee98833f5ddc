/*
 * Shows one friend as a row with name, photo and invite state. The photo fills in later, when the
 * friend's PhotoUpdated event fires, and a tap on invite passes the friend's Id to VkManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiFriend : MonoBehaviour {
	[SerializeField] private Text friendNameAndSurname;
	[SerializeField] private Image shipImage;
	[SerializeField] private Button inviteButton;
	[SerializeField] private Image friendPhoto;

	private VkManager.Friend cashedFriend;

	public void Initialize(VkManager.Friend friend) {
		cashedFriend = friend;
		friendNameAndSurname.text = cashedFriend.Name + " " + cashedFriend.Surname;
		// The photo sprite is set only by this listener, so the row stays without a friend photo
		// until the event fires.
		friend.PhotoUpdated.AddListener(PhotoWasDowloaded);
		shipImage.gameObject.SetActive(false);
		inviteButton.gameObject.SetActive(true);
	}

	private void PhotoWasDowloaded() {
		friendPhoto.sprite = cashedFriend.Photo;
	}

	public void InviteFriendToGame() {
		VkManager.Instance.InviteFriendToGame(cashedFriend.Id);
	}

	/// <summary>
	/// Swaps the invite button for the ship image, the reverse of the state Initialize sets.
	/// </summary>
	public void ChangeStatusToInvited() {
		shipImage.gameObject.SetActive(true);
		inviteButton.gameObject.SetActive(false);
	}

}
