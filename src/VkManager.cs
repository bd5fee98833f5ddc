/*
 * Keeps one persistent component that wraps the VK API and tracks the signed-in user. Each request
 * goes through vk.Call with a callback that parses the JSON reply, stores the result in a property
 * and raises a matching UnityEvent, so UI code listens rather than polls. A login refreshes
 * profile, photo and both group checks, and a logout clears every property and raises every event
 * with empty values. Images load in coroutines and become centred sprites.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;
using com.playGenesis.VkUnityPlugin;
using com.playGenesis.VkUnityPlugin.MiniJSON;

public class VkManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance; other scripts reach the manager through
    /// it.
    /// </summary>
    public static VkManager Instance;
    private VkApi vk;

    private const long vkGamesId = 78616012;
    /// <summary>
    /// Set only after a friend list is parsed and reset on every user refresh, so each login loads
    /// friends again.
    /// </summary>
    private bool isFriendListWasDownloaded = false;

    /// <summary>
    /// Id группы игры.
    /// </summary>
    private long gameGroupId = 163590019;

    /// <summary>
    /// Текст игры для отправки
    /// </summary>
    private string gameName = "Ship Happens!";

    public int UserId { get; private set; }
    public string UserName { get; private set; }
    public string UserSurname { get; private set; }
    public Sprite UserPhoto { get; private set; }
    public bool IsUserJoinedGameGroup { get; private set; }
    public bool IsUserJoinedVkGames { get; private set; }
    /// <summary>
    /// Reads the plugin's state through vk, so it can be used only after Start has assigned vk.
    /// </summary>
    public bool IsLoggedIn() => vk.IsUserLoggedIn;

    public List<Friend> FriendsList { get; private set; }

    /// <summary>
    /// Maps the enum to the numeric id used in group requests, for example GameGroup returns
    /// gameGroupId; any other value throws.
    /// </summary>
    public long GetVkGroupId(VkGroupEnum group)
    {
        switch (group)
        {
            case VkGroupEnum.GameGroup:
                return gameGroupId;
            case VkGroupEnum.VkGames:
                return vkGamesId;
            default:
                throw new ArgumentOutOfRangeException(nameof(group), group, null);
        }
    }

    #region Unity

    /// <summary>
    /// Registers the singleton and keeps this object alive across scene loads, so the events and
    /// cached user data survive scene changes.
    /// </summary>
    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        // Handlers are attached before the login check, so a later login is still caught; an
        // already active session is refreshed directly, without raising UserLogIn or the analytics
        // call.
        vk = VkApi.VkApiInstance;
        vk.LoggedIn += OnLoggedIn;
        vk.LoggedOut += OnLoggedOut;

        if (IsLoggedIn())
            UpdateAllUserInformation();
    }

    #endregion

    public void LogInOut()
    {
        if (!IsLoggedIn())
        {
            vk.Login();
        }
        else
        {
            vk.Logout();
        }
    }

    private void OnLoggedIn()
    {
        // Refreshes first so UserId is set before analytics and UserLogIn listeners see it; names,
        // photo and group flags still arrive later in their callbacks.
        UpdateAllUserInformation();

        AnalyticsManager.Instance.LogVkLogIn(UserId);

        UserLogIn.Invoke(true);
    }

    private void UpdateAllUserInformation()
    {
        // The token holds the id as text, for example "12345" becomes 12345, and int.Parse throws
        // on non-numeric text; every request below builds its url from UserId, so this runs first.
        UserId = int.Parse(VkApi.CurrentToken.user_id);
        GetLoggedInUserProfileInfo();

        // Cleared so the next GetUserFriends call fetches the list for this user.
        isFriendListWasDownloaded = false;

        CheckIfUserJoinedGroup(VkGroupEnum.GameGroup);
        CheckIfUserJoinedGroup(VkGroupEnum.VkGames);
    }

    private void OnLoggedOut()
    {
        ClearUserInformation();

        UserLogIn.Invoke(false);
    }

    /// <summary>
    /// Resets every cached value and raises each update event with those empty values, so listeners
    /// can blank their displays without a separate logout handler.
    /// </summary>
    private void ClearUserInformation()
    {
        UserId = 0;
        UserName = null;
        UserSurname = null;
        UserPhoto = null;
        IsUserJoinedGameGroup = false;
        IsUserJoinedVkGames = false;
        FriendsList = null;

        UserInfoUpdated.Invoke(UserName, UserSurname);
        UserGroupStatusUpdated.Invoke(VkGroupEnum.GameGroup, IsUserJoinedGameGroup);
        UserGroupStatusUpdated.Invoke(VkGroupEnum.VkGames, IsUserJoinedVkGames);
        UserPhotoUpdated.Invoke(UserPhoto);
        UserFriendsListUpdated.Invoke(FriendsList);
    }
    
    #region User

    private void GetLoggedInUserProfileInfo()
    {
        var vkRequest = new VKRequest
        {
            url = "users.get?user_ids=" + UserId + "&fields=photo_200",
            CallBackFunction = OnGettingProfileInfo
        };

        vk.Call(vkRequest);
    }

    private void OnGettingProfileInfo(VKRequest request)
    {
        if (request.error != null)
        {
            Debug.Log("Error: " + request.error.error_msg);
        }
        else
        {
            // The reply is expected to hold a response list whose first element is this user; a
            // missing key or empty list throws here.
            var dict = Json.Deserialize(request.response) as Dictionary<string, object>;
            var responseList = (List<object>) dict["response"];
            var user = VKUser.Deserialize(responseList[0]);

            UserName = user.first_name;
            UserSurname = user.last_name;

            UserInfoUpdated.Invoke(UserName, UserSurname);

            StartCoroutine(DownloadAndUpdateLoggedUserPhotoCoroutine(user.photo_200));
        }
    }

    private IEnumerator DownloadAndUpdateLoggedUserPhotoCoroutine(string url)
    {
        WWW www = new WWW(url);
        yield return www;

        // On a failed download UserPhoto keeps its previous value and no event is raised.
        if (www.error == null)
        {
            // Each read of www.texture makes a new texture, so it is read once.
            Texture2D texture = www.texture;
            // The sprite covers the whole texture with its pivot at the centre, (0.5, 0.5) in
            // normalised units.
            UserPhoto = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                new Vector2(0.5f, 0.5f));
            UserPhotoUpdated.Invoke(UserPhoto);
        }
    }

    #endregion

    #region Groups

    /// <summary>
    /// Each group gets its own callback because a callback receives only the request and must know
    /// which flag to update; both use groups.isMember with the current UserId.
    /// </summary>
    private void CheckIfUserJoinedGroup(VkGroupEnum group)
    {
        var vkRequest = new VKRequest();

        switch (group)
        {
            case VkGroupEnum.GameGroup:
                vkRequest = new VKRequest
                {
                    url = "groups.isMember?user_id=" + UserId + "&group_id=" + GetVkGroupId(group),
                    CallBackFunction = OnGettingIfUserJoinedGameGroup
                };
                break;
            case VkGroupEnum.VkGames:
                vkRequest = new VKRequest
                {
                    url = "groups.isMember?user_id=" + UserId + "&group_id=" + GetVkGroupId(group),
                    CallBackFunction = OnGettingIfUserJoinedGroupVkGames
                };
                break;
        }

        vk.Call(vkRequest);
    }

    /// <summary>
    /// Sends groups.join only while the matching flag is false; the reply goes to the
    /// membership-check callback and is parsed as that check's reply.
    /// </summary>
    public void JoinGroup(VkGroupEnum group)
    {
        var vkRequest = new VKRequest();

        switch (group)
        {
            case VkGroupEnum.GameGroup:
                if(IsUserJoinedGameGroup)
                    return;
                vkRequest = new VKRequest
                {
                    url = "groups.join?group_id=" + GetVkGroupId(group),
                    CallBackFunction = OnGettingIfUserJoinedGameGroup
                };
                break;
            case VkGroupEnum.VkGames:
                if (IsUserJoinedVkGames)
                    return;
                vkRequest = new VKRequest
                {
                    url = "groups.join?group_id=" + GetVkGroupId(group),
                    CallBackFunction = OnGettingIfUserJoinedGroupVkGames
                };
                break;
        }

        vk.Call(vkRequest);
    }

    #endregion

    #region Friends
    /// <summary>
    /// Отправка приглашения выбранному другу
    /// </summary>
    /// <param name="friendId"></param>
    public void InviteFriendToGame(int friendId)
    {
        VKRequest request = new VKRequest
        {
            url = "apps.sendRequest?user_id=" + friendId + "&text=Сыграй со мной в игру «" + gameName + "»! &type=invite",
            CallBackFunction = OnInviteFriendToGame
        };
        vk.Call(request);
    }

    private void OnInviteFriendToGame(VKRequest request)
    {
    }


    public void GetUserFriends()
    {
        // Does nothing once a list has loaded for this login; the flag is set only on success, so
        // after an error a later call retries.
        if (!isFriendListWasDownloaded)
        {
            // The request asks for at most 50 friends, extended with photo_100 urls for avatars.
            const int count = 50;
            VKRequest request = new VKRequest
            {
                url = "apps.getFriendsList?extended=" + 1 + "&type=invite&count="+count+"&fields=photo_100",
                CallBackFunction = OnGettingUserFriends
            };
            vk.Call(request);
        }
    }

    private void OnGettingUserFriends(VKRequest request)
    {
        if (request.error != null)
        {
            Debug.Log("Error: " + request.error.error_msg);
            return;
        }

        var dict = Json.Deserialize(request.response) as Dictionary<string, object>;
        // With extended set the reply is an object whose items list holds user records; each item
        // becomes a Friend carrying its photo_100 url.
        var response = (Dictionary<string, object>)dict["response"];
        var items = (List<object>)response["items"];

        FriendsList = new List<Friend>();

        foreach (var item in items)
        {
            var vkUser = VKUser.Deserialize(item);
            FriendsList.Add(new Friend((int) vkUser.id, vkUser.first_name, vkUser.last_name, vkUser.photo_100));
        }

        // Listeners get the list before any photo exists; each Friend raises its own PhotoUpdated
        // as its image arrives.
        UserFriendsListUpdated.Invoke(FriendsList);

        isFriendListWasDownloaded = true;
        StartCoroutine(UpdateFriendsPhotosCoroutine());
    }

    /// <summary>
    /// Downloads avatars one after another, waiting for each before starting the next; a failed
    /// download leaves that friend's Photo null and moves on.
    /// </summary>
    private IEnumerator UpdateFriendsPhotosCoroutine()
    {
        foreach (var friend in FriendsList)
        {
            WWW www = new WWW(friend.AvatarUrl);
            yield return www;

            if (www.error == null)
            {
                Texture2D texture = www.texture;
                friend.SetPhoto(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                    new Vector2(0.5f, 0.5f)));
            }
        }
    }

    #endregion

    private void OnGettingIfUserJoinedGameGroup(VKRequest request)
    {
        if (request.error != null)
        {
            Debug.Log("Error: " + request.error.error_msg);
        }
        else
        {
            var dict = Json.Deserialize(request.response) as Dictionary<string, object>;

            // Only a response that prints as "1" counts as membership; any other value leaves the
            // flag false.
            IsUserJoinedGameGroup = dict["response"].ToString() == "1";

            if (!IsUserJoinedGameGroup)
            {
                // A user outside the game group is sent a join request while the event below still
                // reports false; the join reply runs this callback again.
                JoinGroup(VkGroupEnum.GameGroup);
            }

            UserGroupStatusUpdated.Invoke(VkGroupEnum.GameGroup, IsUserJoinedGameGroup);
        }
    }

    private void OnGettingIfUserJoinedGroupVkGames(VKRequest request)
    {
        if (request.error != null)
        {
            Debug.Log("Error: " + request.error.error_msg);
        }
        else
        {
            var dict = Json.Deserialize(request.response) as Dictionary<string, object>;

            // Same parsing as for the game group, but no join is attempted here; JoinGroup must be
            // called explicitly.
            IsUserJoinedVkGames = dict["response"].ToString() == "1";

            UserGroupStatusUpdated.Invoke(VkGroupEnum.VkGames, IsUserJoinedVkGames);
        }
    }

    #region Events

    /// <summary>
    /// Hidden from the inspector, so listeners are added in code; carries first name and surname,
    /// both null after logout.
    /// </summary>
    [HideInInspector]
    public UserInfoUpdatedUnityEvent UserInfoUpdated = new UserInfoUpdatedUnityEvent();
    public class UserInfoUpdatedUnityEvent : UnityEvent<string, string> { }

    [Serializable]
    public class Friend
    {
        public Friend(int id, string name, string surname, string avatarUrl)
        {
            Id = id;
            Name = name;
            Surname = surname;
            AvatarUrl = avatarUrl;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public string Surname { get; private set; }
        public string AvatarUrl { get; private set; }
        public Sprite Photo { get; private set; }

        public UnityEvent PhotoUpdated = new UnityEvent();
        /// <summary>
        /// Stores the sprite before raising PhotoUpdated, so listeners can read Photo inside their
        /// handler.
        /// </summary>
        public void SetPhoto(Sprite sprite)
        {
            Photo = sprite;
            PhotoUpdated.Invoke();
        }
    }

    [HideInInspector]
    public UserPhotoUpdatedUnityEvent UserPhotoUpdated = new UserPhotoUpdatedUnityEvent();
    public class UserPhotoUpdatedUnityEvent : UnityEvent<Sprite> { }

    [HideInInspector]
    public UserGroupStatusUpdatedUnityEvent UserGroupStatusUpdated = new UserGroupStatusUpdatedUnityEvent();
    public class UserGroupStatusUpdatedUnityEvent : UnityEvent<VkGroupEnum, bool> { }

    [HideInInspector]
    public UserFriendsListUpdatedUnityEvent UserFriendsListUpdated = new UserFriendsListUpdatedUnityEvent();
    public class UserFriendsListUpdatedUnityEvent : UnityEvent<List<Friend>> { }

    /// <summary>
    /// Raised with true after a login and false after logout; unlike the other events it is not
    /// hidden from the inspector.
    /// </summary>
    public UserLogInUnityEvent UserLogIn = new UserLogInUnityEvent();
    public class UserLogInUnityEvent : UnityEvent<bool> { }

    #endregion

    #region Enums

    public enum VkGroupEnum
    {
        GameGroup,
        VkGames
    }

    #endregion
}
