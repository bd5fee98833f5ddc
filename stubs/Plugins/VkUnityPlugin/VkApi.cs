// Stand-in for the VK social-network plug-in (not its code). Sign-in is a plain stand-in: Login
// signs in the account kept in account.json beside this plug-in, and the signed-in id is kept in
// the game's data folder until Logout. Calls are answered on the next frame from that account and
// the request's parameters; groups joined stay joined for the run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using com.playGenesis.VkUnityPlugin.MiniJSON;
using UnityEngine;

namespace com.playGenesis.VkUnityPlugin
{
    public class VKToken
    {
        public string user_id;
    }

    public class VKError
    {
        public string error_msg;
    }

    public class VKRequest
    {
        public string url;
        public Action<VKRequest> CallBackFunction;
        public string response;
        public VKError error;
    }

    public class VKUser
    {
        public long id;
        public string first_name;
        public string last_name;
        public string photo_100;
        public string photo_200;

        public static VKUser Deserialize(object user)
        {
            Dictionary<string, object> fields = (Dictionary<string, object>)user;
            string Field(string key) => fields.TryGetValue(key, out object value) ? value as string : null;
            return new VKUser
            {
                id = Convert.ToInt64(fields["id"]),
                first_name = Field("first_name"),
                last_name = Field("last_name"),
                photo_100 = Field("photo_100"),
                photo_200 = Field("photo_200")
            };
        }
    }

    public class VkApi : MonoBehaviour
    {
        private static VkApi instance;
        private readonly List<VKRequest> pending = new List<VKRequest>();
        private Dictionary<string, object> account;
        private readonly HashSet<long> groups = new HashSet<long>();

        public static VKToken CurrentToken { get; private set; }

        public static VkApi VkApiInstance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("VkApi");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<VkApi>();
                    if (File.Exists(SessionFile))
                    {
                        instance.LoadAccount();
                        CurrentToken = new VKToken { user_id = File.ReadAllText(SessionFile) };
                    }
                }
                return instance;
            }
        }

        public event Action LoggedIn;
        public event Action LoggedOut;

        public bool IsUserLoggedIn
        {
            get { return CurrentToken != null; }
        }

        private static string Folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "VkUnityPlugin"); }
        }

        /// <summary>
        /// Where the signed-in account's id is kept between starts.
        /// </summary>
        private static string SessionFile
        {
            get { return Path.Combine(Application.persistentDataPath, "vk_session.txt"); }
        }

        private void LoadAccount()
        {
            account = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(Path.Combine(Folder, "account.json")));
            groups.UnionWith(((List<object>)account["groups"]).Select(Convert.ToInt64));
        }

        public void Login()
        {
            LoadAccount();
            Dictionary<string, object> user = (Dictionary<string, object>)account["user"];
            CurrentToken = new VKToken { user_id = user["id"].ToString() };
            File.WriteAllText(SessionFile, CurrentToken.user_id);
            Debug.Log("VK: logged in as " + CurrentToken.user_id);
            LoggedIn?.Invoke();
        }

        public void Logout()
        {
            CurrentToken = null;
            File.Delete(SessionFile);
            Debug.Log("VK: logged out");
            LoggedOut?.Invoke();
        }

        public void Call(VKRequest request)
        {
            pending.Add(request);
        }

        private void Update()
        {
            foreach (VKRequest request in pending.ToList())
            {
                pending.Remove(request);
                Answer(request);
                request.CallBackFunction?.Invoke(request);
            }
        }

        private void Answer(VKRequest request)
        {
            string[] parts = request.url.Split(new[] { '?' }, 2);
            string method = parts[0];
            Dictionary<string, string> query = (parts.Length > 1 ? parts[1] : "").Split('&')
                .Select(pair => pair.Split(new[] { '=' }, 2))
                .ToDictionary(pair => pair[0], pair => pair.Length > 1 ? Uri.UnescapeDataString(pair[1]) : "");
            string Param(string key) => query.TryGetValue(key, out string value) ? value : "";
            Debug.Log("VK: " + method);

            if (!IsUserLoggedIn)
            {
                request.error = new VKError { error_msg = "User authorization failed" };
                return;
            }
            List<Dictionary<string, object>> friends = ((List<object>)account["friends"]).Cast<Dictionary<string, object>>().ToList();
            object response;
            switch (method)
            {
                case "users.get":
                    List<string> ids = Param("user_ids").Split(',').ToList();
                    response = friends.Prepend((Dictionary<string, object>)account["user"])
                        .Where(u => ids.Contains(u["id"].ToString())).Select(WithPhotoPaths).ToList();
                    break;
                case "groups.isMember":
                    response = groups.Contains(long.Parse(Param("group_id"))) ? 1 : 0;
                    break;
                case "groups.join":
                    groups.Add(long.Parse(Param("group_id")));
                    response = 1;
                    break;
                case "apps.getFriendsList":
                    int count = int.TryParse(Param("count"), out int asked) ? asked : friends.Count;
                    response = new Dictionary<string, object>
                    {
                        ["count"] = friends.Count,
                        ["items"] = friends.Take(count).Select(WithPhotoPaths).ToList()
                    };
                    break;
                case "apps.sendRequest":
                    response = friends.Any(f => f["id"].ToString() == Param("user_id")) ? 1 : 0;
                    break;
                default:
                    request.error = new VKError { error_msg = "Unknown method passed" };
                    return;
            }
            request.response = JsonSerializer.Serialize(new Dictionary<string, object> { ["response"] = response });
        }

        /// <summary>
        /// Photo paths in account.json are relative to the plug-in's folder; answers give file
        /// addresses.
        /// </summary>
        private static Dictionary<string, object> WithPhotoPaths(Dictionary<string, object> user)
        {
            return user.ToDictionary(p => p.Key, p => p.Key.StartsWith("photo_") ? new Uri(Path.Combine(Folder, (string)p.Value)).AbsoluteUri : p.Value);
        }
    }
}
