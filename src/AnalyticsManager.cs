/*
 * Sends gameplay events to both Unity Analytics and AppsFlyer under the same event names and
 * parameter keys, from a singleton kept across scene loads. Awake tags Unity Analytics with a
 * per-install identifier that is generated once and kept in PlayerPrefs. Start configures and
 * initializes AppsFlyer. Each Log method builds two dictionaries for one event: Unity Analytics
 * takes raw values as objects, while AppsFlyer's rich events take every value converted to a
 * string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;

public class AnalyticsManager : MonoBehaviour
{
    public static AnalyticsManager Instance;

    public string PlayerUniqueIdentificator
    {
        get
        {
            // Created lazily: the first read, or any read while the stored value is missing or
            // empty, generates a new GUID and saves it, so later reads return the same string.
            var identificator = PlayerPrefs.GetString("PlayerUniqueIdentificator", string.Empty);

            if (identificator == string.Empty)
            {
                identificator = System.Guid.NewGuid().ToString();
                PlayerPrefs.SetString("PlayerUniqueIdentificator", identificator);
            }

            return identificator;
        }
    }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            // Destroy takes effect at the end of the frame, so the lines below still run for the
            // duplicate before it is removed.
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);

        // Reading the property here creates and stores the identifier on first launch.
        Analytics.SetUserId(PlayerUniqueIdentificator);
    }

    private void Start()
    {
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");

        AppsFlyer.setAppID("YOUR_APP_ID");

        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks"); // Mandatory - Please input your App's iOS AppsFlyer Dev Key!
    }

    public void LogGameOver(int points, GameOverReason gameOverReason, string tailName)
    {
        // The reason is sent by its enum member name, so renaming a GameOverReason member changes
        // the reported value.
        var eventName = "Game Over";

        //For Unity Analytics
        Analytics.CustomEvent(eventName, new Dictionary<string, object>()
        {
            {"Points", points},
            {"Game Over Reason", gameOverReason.ToString()},
            {"Tail", tailName}
        });

        //For AppsFlyer
        AppsFlyer.trackRichEvent(eventName, new Dictionary<string, string>()
        {
            {"Points", points.ToString()},
            {"Game Over Reason", gameOverReason.ToString()},
            {"Tail", tailName}
        });
    }

    /// <summary>
    /// Only the boat's Number is reported: raw to Unity Analytics and as text to AppsFlyer.
    /// </summary>
    public void LogBoatChoosed(Boat choosedBoat)
    {
        var eventName = "Boat Choosed";

        //For Unity Analytics
        Analytics.CustomEvent(eventName, new Dictionary<string, object>()
        {
            {"Boat Number", choosedBoat.Number}
        });

        //For AppsFlyer
        AppsFlyer.trackRichEvent(eventName, new Dictionary<string, string>()
        {
            {"Boat Number", choosedBoat.Number.ToString()}
        });
    }

    public void LogNewHighScore(int highscore)
    {
        var eventName = "New Highscore";

        //For Unity Analytics
        Analytics.CustomEvent(eventName, new Dictionary<string, object>()
        {
            {"Highscore", highscore}
        });

        //For AppsFlyer
        AppsFlyer.trackRichEvent(eventName, new Dictionary<string, string>()
        {
            {"Highscore", highscore.ToString()}
        });
    }

    public void LogBoatBought(Boat boatBought)
    {
        var eventName = "Boat Bought";

        //For Unity Analytics
        Analytics.CustomEvent(eventName, new Dictionary<string, object>()
        {
            {"Boat Number", boatBought.Number}
        });

        //For AppsFlyer
        AppsFlyer.trackRichEvent(eventName, new Dictionary<string, string>()
        {
            {"Boat Number", boatBought.Number.ToString()}
        });
    }

    public void LogBoatRewardedAdWatched(Boat adBoat)
    {
        var eventName = "Boat Rewarded Ad Watched";

        //For Unity Analytics
        Analytics.CustomEvent(eventName, new Dictionary<string, object>()
        {
            {"Boat Number", adBoat.Number}
        });

        //For AppsFlyer
        AppsFlyer.trackRichEvent(eventName, new Dictionary<string, string>()
        {
            {"Boat Number", adBoat.Number.ToString()}
        });
    }

    public void LogAnchorsForRewardedAd()
    {
        // Unity Analytics gets the event with no parameters, while AppsFlyer gets a single Watched
        // entry whose value is true.ToString(), that is "True".
        var eventName = "Ad Watched For Anchors";

        //For Unity Analytics
        Analytics.CustomEvent(eventName);

        //For AppsFlyer
        AppsFlyer.trackRichEvent(eventName, new Dictionary<string, string>()
        {
            {"Watched", true.ToString()}
        });
    }

    public void LogOfferContinueForRewardedAd(bool isAdWatched)
    {
        // isAdWatched reaches AppsFlyer as the text "True" or "False".
        var eventName = "Continue Offer";

        //For Unity Analytics
        Analytics.CustomEvent(eventName, new Dictionary<string, object>()
        {
            {"Is Ad Watched", isAdWatched}
        });

        //For AppsFlyer
        AppsFlyer.trackRichEvent(eventName, new Dictionary<string, string>()
        {
            {"Is Ad Watched", isAdWatched.ToString()}
        });
    }

    public void LogVkLogIn(long vkId)
    {
        // The long id is boxed for Unity Analytics and written in decimal for AppsFlyer.
        var eventName = "Vk Log In";

        //For Unity Analytics
        Analytics.CustomEvent(eventName, new Dictionary<string, object>()
        {
            {"Id", vkId}
        });

        //For AppsFlyer
        AppsFlyer.trackRichEvent(eventName, new Dictionary<string, string>()
        {
            {"Id", vkId.ToString()}
        });
    }

    public void LogDailyBonusCompleted(int dailyNumber)
    {
        var eventName = "Daily Completed";

        //For Unity Analytics
        Analytics.CustomEvent(eventName, new Dictionary<string, object>()
        {
            {"Number", dailyNumber}
        });

        //For AppsFlyer
        AppsFlyer.trackRichEvent(eventName, new Dictionary<string, string>()
        {
            {"Number", dailyNumber.ToString()}
        });
    }

    public void LogUserAppGrade(int grade)
    {
        var eventName = "User Grade";

        //For Unity Analytics
        Analytics.CustomEvent(eventName, new Dictionary<string, object>()
        {
            {"Grade", grade}
        });

        //For AppsFlyer
        AppsFlyer.trackRichEvent(eventName, new Dictionary<string, string>()
        {
            {"Grade", grade.ToString()}
        });
    }
}
