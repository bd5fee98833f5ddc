/*
 * A profile screen bound to VkManager. On Awake it fills the name and photo from the manager's
 * current values, then keeps them current through its events until OnDestroy. The log-in and
 * log-out buttons follow the login state every frame. When logged out, the group and friend
 * actions start log-in instead. When logged in, they join groups, open a group page, show a join
 * popup, or request friends; the friends list arrives through UserFriendsListUpdated and rebuilds
 * the entries.
 */
using CustomTools.Extensions.Core.Action;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GuiVkScreen : GuiBase
{
    private VkManager vkManager;

    [SerializeField]
    private Text userNameAndSurname;
    [SerializeField]
    private Image userPhoto;
    [SerializeField]
    private VerticalLayoutGroup friendsLayout;
    [SerializeField]
    private GuiFriend friendPrefab;
    [SerializeField]
    private Button logInButton;
    [SerializeField]
    private Button logOutButton;
    [SerializeField]
    private GameObject friendsList;
    [SerializeField]
    private GameObject gameGroupJoinPopUp;
    [SerializeField]
    private GameObject vkGamesJoinPopUp;
    [SerializeField]
    private Sprite defaultPhoto;

    [SerializeField]
    private Button closeButton;
    public event Action OnCloseButtonClick;

    private void Awake()
    {
        closeButton.onClick.AddListener(CloseButton_OnClick);
        vkManager = VkManager.Instance;
        // Current values are pulled before subscribing, so the screen is filled even if no update
        // event follows.
        OnUserInfoUpdated(vkManager.UserName, vkManager.UserSurname);
        OnUserPhotoUpdated(vkManager.UserPhoto);
        vkManager.UserInfoUpdated.AddListener(OnUserInfoUpdated);
        vkManager.UserPhotoUpdated.AddListener(OnUserPhotoUpdated);
        vkManager.UserFriendsListUpdated.AddListener(OnUserFriendListUpdated);
    }

    private void OnDestroy()
    {
        vkManager.UserInfoUpdated.RemoveListener(OnUserInfoUpdated);
        vkManager.UserPhotoUpdated.RemoveListener(OnUserPhotoUpdated);
        vkManager.UserFriendsListUpdated.RemoveListener(OnUserFriendListUpdated);
    }

    private void CloseButton_OnClick()
    {
        if (IsAnimationOver)
        {
            OnCloseButtonClick.SafeInvoke();
        }
    }

    private void Update()
    {
        // The login state is polled each frame rather than driven by an event.
        logInButton.gameObject.SetActive(!vkManager.IsLoggedIn());
        logOutButton.gameObject.SetActive(vkManager.IsLoggedIn());
    }

    public void LogInOut()
    {
        vkManager.LogInOut();
    }

    private void OnUserFriendListUpdated(System.Collections.Generic.List<VkManager.Friend> friends)
    {
        foreach (Transform child in friendsLayout.transform)
        {
            // Destroy is deferred to the end of the frame, so old entries still exist while the
            // new ones are added.
            Destroy(child.gameObject);
        }

        // A null list leaves the list empty.
        if (friends == null)
        {
            return;
        }

        foreach (var friend in friends)
        {
            GuiFriend newFriend = Instantiate(friendPrefab);
            newFriend.Initialize(friend);
            newFriend.transform.SetParent(friendsLayout.transform);
            // Reset because SetParent keeps world values by default, which can distort the local
            // scale under a scaled canvas.
            newFriend.transform.localScale = Vector3.one;
        }
    }

    private void OnUserInfoUpdated(string userName, string userSurname)
    {
        // The arguments are ignored and the text comes from vkManager; it is blank when logged
        // out.
        if (vkManager.IsLoggedIn())
        {
            userNameAndSurname.text = vkManager.UserName + " " + vkManager.UserSurname;
        }
        else
        {
            userNameAndSurname.text = string.Empty;
        }
    }

    private void OnUserPhotoUpdated(Sprite sprite)
    {
        // When logged out, defaultPhoto is shown whatever sprite arrives.
        userPhoto.sprite = vkManager.IsLoggedIn() ? vkManager.UserPhoto : defaultPhoto;
    }

    public void JoinGameGroup()
    {
        if (!vkManager.IsLoggedIn())
        {
            // Starts log-in and returns, so the user must trigger the join again once logged in.
            LogInOut();
            return;
        }
        vkManager.JoinGroup(VkManager.VkGroupEnum.GameGroup);
    }

    public void JoinVkGamesGroup()
    {
        if (!vkManager.IsLoggedIn())
        {
            LogInOut();
            return;
        }
        vkManager.JoinGroup(VkManager.VkGroupEnum.VkGames);
    }

    public void JoinOrVisitGameGroup()
    {
        if (!vkManager.IsLoggedIn())
        {
            LogInOut();
            return;
        }
        if (vkManager.IsUserJoinedGameGroup)
        {
            // A member gets the group page built from its id; a non-member gets the join popup
            // first.
            Application.OpenURL("https://vk.com/club" + vkManager.GetVkGroupId(VkManager.VkGroupEnum.GameGroup));
        }
        else
        {
            gameGroupJoinPopUp.SetActive(true);
        }
    }

    public void JoinOrVisitVkGamesGroup()
    {
        if (!vkManager.IsLoggedIn())
        {
            LogInOut();
            return;
        }
        if (vkManager.IsUserJoinedVkGames)
        {
            Application.OpenURL("https://vk.com/club" + vkManager.GetVkGroupId(VkManager.VkGroupEnum.VkGames));
        }
        else
        {
            vkGamesJoinPopUp.SetActive(true);
        }
    }

    public void UpdateFriendsList()
    {
        if (!vkManager.IsLoggedIn())
        {
            LogInOut();
            return;
        }
        // The panel opens at once, and entries appear when the manager reports the friends.
        friendsList.SetActive(true);
        vkManager.GetUserFriends();
    }
}
