using System.Linq;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// Scene 1's canvas: the screens under GuiMainController, the popups, the hand wheel and the
    /// debug panel. Positions are pixels from the centre of the 1080 x 1920 screen.
    /// </summary>
    internal partial class GameScene
    {
        /// <summary>
        /// Builds every screen and popup of scene 1 under one canvas and hands each to the object
        /// that shows it. Sibling order under a canvas is draw order, so the screens come first,
        /// the popups above them, and the hand wheel panel and debug panel on top of everything.
        /// </summary>
        private void BuildInterface(MissionManager missionManager, DailyBonusManager daily, RateManager rate)
        {
            // The canvas sits at 540, 960, half of 1080 x 1920, which matches the reference
            // resolution the scaler gets below.
            GameObject canvas = Ui("Canvas", null, 540, 960, 1080, 1920);
            canvas.Add<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
            GuiMainController main = canvas.Add<GuiMainController>();

            GuiMainMenuScreen menu = MainMenu(canvas.transform);
            GuiGameScreen game = GameScreen(canvas.transform);
            GuiLooseScreen results = ResultsScreen(canvas.transform);
            // Only the continue screen is given main, so main has to be created before it.
            GuiContinueScreen continueScreen = ContinueScreen(canvas.transform, main);
            GuiMissionScreen missions = MissionsScreen(canvas.transform);
            GuiStoreScreen store = StoreScreen(canvas.transform);
            GuiVkScreen vk = VkScreen(canvas.transform);
            // Set is keyed by a string, so a key that does not match is not caught at compile
            // time; keys such as "guiLooseScreen" must keep their spelling as it stands.
            main.Set("guiMainMenuScreen", menu).Set("guiGameScreen", game).Set("guiLooseScreen", results)
                .Set("guiContinueScreen", continueScreen).Set("guiMissionScreen", missions)
                .Set("guiStoreScreen", store).Set("guiVkScreen", vk);

            // The managers come from outside this method and only receive the popups built here.
            missionManager.Set("missionSucceessPopup", MissionDonePopup(canvas.transform));
            daily.Set("guiDailyBonusScreen", DailyBonusPopup(canvas.transform));
            rate.Set("guiRateScreen", RatePopup(canvas.transform));
            HandWheel(canvas.transform);
            DebugPanel(canvas.transform);
        }

        private static GameObject Screen(string name, Transform canvas)
        {
            return Ui(name, canvas, 0, 0, 1080, 1920);
        }

        /// <summary>
        /// Shared shape of a dimmed popup: a full-screen root, a dim image and a panel of the given
        /// size. The dim is created before the panel, so it draws beneath it. The caller decides
        /// when the root is shown.
        /// </summary>
        private static (GameObject popup, Transform panel, CanvasGroup dim) Popup(string name, Transform parent, float width, float height)
        {
            GameObject popup = Screen(name, parent);
            CanvasGroup dim = Picture(name + " Dim", popup.transform, 0, 0, 1080).gameObject.Add<CanvasGroup>();
            Transform panel = Ui(name + " Panel", popup.transform, 0, 0, width, height).transform;
            return (popup, panel, dim);
        }

        private static GuiMainMenuScreen MainMenu(Transform canvas)
        {
            GameObject screen = Screen("Main Menu", canvas);
            Transform t = screen.transform;
            Label("Title", t, "GUI_Menu_Title", 0, 600).Faded();
            Button play = Button("Play", t, "GUI_Menu_Play", 0, 0, null, true).Faded();
            Button store = Button("Store", t, "GUI_Menu_Store", -330, -300, null, true).Faded();
            Button missions = Button("Missions", t, "GUI_Menu_Missions", 0, -300).Faded();
            GameObject marker = Ui("Mission Marker", missions.transform, 130, 50, 40, 40);
            GameObject point = Picture("Mission Marker Point", marker.transform, 0, 0, 40).gameObject;
            marker.Add<GuiMissionPoint>().Set("point", point.transform).Set("canvasGroup", point.Add<CanvasGroup>());
            missions.gameObject.Add<GuiMissionButton>().Set("missionClaimIcon", marker);
            Button vk = Button("Vk", t, "GUI_Menu_Vk", 330, -300, null, true).Faded();
            Setting<SoundButtonView>(Button("Sound", t, null, -430, 850, null, true).Faded(), "sound");
            Setting<VibroSoundView>(Button("Vibration", t, null, -280, 850, null, true).Faded(), "vibration");
            Label("Balance", t, null, 430, 850).Faded().gameObject.Add<GuiCurrencyShower>();
            GameObject video = Ui("Anchors For Video", t, -380, 450, 300, 120);
            video.Add<GuiFadeAnimation>();
            Button watch = Button("Anchors For Video Button", video.transform, "GUI_Menu_AnchorsForVideo");
            // The component is added and given its button in the same expression that wires the
            // click, so ShowAd is bound to that one instance.
            watch.onClick.AddListener(video.Add<GuiAnchorsForRewardedVideo>().Set("rewardedButton", watch.transform).ShowAd);
            // The main menu is the only screen not deactivated in this class, so it is the one
            // showing at start.
            return screen.Add<GuiMainMenuScreen>()
                .Set("playButton", play).Set("storeButton", store).Set("missionButton", missions).Set("vkButton", vk);
        }

        /// <summary>
        /// Adds a T that works on the button's own Image, with sprites named after icon, for
        /// example "sound on" and "sound off". GetComponent gives null if the button has no Image.
        /// </summary>
        private static void Setting<T>(Button button, string icon) where T : SettingButtonBase
        {
            button.gameObject.Add<T>()
                .Set("activeSprite", Blank(1, 1, icon + " on")).Set("inactiveSprite", Blank(1, 1, icon + " off"))
                .Set("targetImage", button.GetComponent<Image>()).Set("targetButton", button);
        }

        /// <summary>
        /// Builds the in-game screen, including the police dialog and the balance readout. The
        /// screen ends inactive, and the returned component is the only handle the caller keeps.
        /// </summary>
        private GuiGameScreen GameScreen(Transform canvas)
        {
            GameObject screen = Screen("Game Screen", canvas);
            Transform t = screen.transform;
            Text score = Label("Score", t, null, 0, 820).Faded();

            GameObject startLine = Ui("Start Line", t, 0, 200, 1080, 200);
            Image line = Picture("Line", startLine.transform, 0, 0, 200);
            Text startText = Label("Start Text", startLine.transform, null);
            // Only the line and its text start hidden; the start line object itself stays active.
            line.gameObject.SetActive(false);
            startText.gameObject.SetActive(false);

            (GameObject police, Transform panel, CanvasGroup dim) = Popup("Police Dialog", t, 800, 600);
            // With the dim transparent and the panel scaled to zero, the police dialog starts
            // invisible although its root is active.
            dim.alpha = 0;
            panel.localScale = Vector3.zero;
            GuiPoliceDialog dialog = police.Add<GuiPoliceDialog>()
                .Set("guiScaleAnimation", ScaleAnimation(police, panel)).Set("background", dim)
                .Set("dialogText", Label("Police Text", panel, null, 0, 150))
                .Set("loseButton", Button("Give Up", panel, "GUI_Police_Lose", 0, -50))
                .Set("dialogs", new[] { "GUI_Police_1", "GUI_Police_2", "GUI_Police_3" });
            // The escape button is set after the dialog component exists, because its callback is
            // that component's WatchAdds.
            dialog.Set("addsButton", Button("Escape For Video", panel, "GUI_Police_Video", 0, -200, dialog.WatchAdds));

            GameObject balance = Ui("Game Balance", t, 380, 820, 200, 80);
            balance.Add<CanvasGroup>();
            // The icon sits at 380 - 90 = 290 from centre, level with the score at 820. endPos
            // below is this same RectTransform that the shower gets as anchorIconTransform.
            RectTransform anchorIcon = Picture("Game Balance Anchor", balance.transform, -90, 0, 60).rectTransform;
            GuiCurrencyGameShower shower = balance.Add<GuiCurrencyGameShower>()
                .Set("balanceText", Label("Game Balance Text", balance.transform, null))
                .Set("anchorIconTransform", anchorIcon);

            GameObject flying = Ui("Flying Anchor", prefabs, 0, 0, 60, 60);
            GuiFlyingAnchor anchor = flying.Add<GuiFlyingAnchor>().Set("speed", 5f).Set("anchorTransform", Picture("Flying Anchor Icon", flying.transform, 0, 0, 60));

            GuiGameScreen game = screen.Add<GuiGameScreen>()
                .Set("pointsAmountText", score)
                .Set("guiStartLine", startLine.Add<GuiStartLine>()
                    .Set("lineRectTransform", line.rectTransform).Set("startText", startText)
                    .Set("startTextKey", "GUI_Game_Start").Set("continueTextKey", "GUI_Game_Continue"))
                .Set("guiPoliceDialog", dialog).Set("anchorUI", anchor).Set("balanceText", shower).Set("endPos", anchorIcon);
            screen.SetActive(false);
            return game;
        }

        private static GuiLooseScreen ResultsScreen(Transform canvas)
        {
            GameObject screen = Screen("Results Screen", canvas);
            Transform t = screen.transform;
            Label("Results Title", t, "GUI_Results_Title", 0, 600).Faded();
            GuiLooseScreen results = screen.Add<GuiLooseScreen>()
                .Set("resultsPoints", Label("Results Points", t, null, 0, 400).Faded())
                .Set("bestPointsAmountText", Label("Best Points", t, null, 0, 300).Faded())
                .Set("bestPointsKey", "GUI_Results_Best")
                .Set("playButton", Button("Play Again", t, "GUI_Results_Play", 0, 0, null, true).Faded())
                .Set("missionButton", Button("Results Missions", t, "GUI_Menu_Missions", -330, -300, null, true).Faded())
                .Set("storeButton", Button("Results Store", t, "GUI_Menu_Store", 330, -300, null, true).Faded())
                .Set("closeButton", Button("Results Close", t, "GUI_Results_Menu", 0, -600, null, true).Faded());
            screen.SetActive(false);
            return results;
        }

        private static GuiContinueScreen ContinueScreen(Transform canvas, GuiMainController main)
        {
            GameObject screen = Screen("Continue Screen", canvas);
            Transform t = screen.transform;
            Label("Continue Title", t, "GUI_Continue_Title", 0, 500).Faded();
            Image circle = Picture("Countdown", t, 0, 100, 300).Faded();
            // The dot is 150 above the centre of a 300-wide circle, so it starts on the circle's
            // top edge.
            ContinueCircleView view = circle.gameObject.Add<ContinueCircleView>()
                .Set("circleImage", circle).Set("movingCircle", Picture("Countdown Dot", circle.transform, 0, 150, 40).transform);
            // The buttons below take methods of this component as callbacks, so it is added before
            // them.
            GuiContinueScreen continueScreen = screen.Add<GuiContinueScreen>().Set("continueCircleView", view).Set("guiMainController", main);
            Button("Continue", t, "GUI_Continue_Watch", 0, -300, continueScreen.ContinueButton).Faded();
            Button("No Thanks", t, "GUI_Continue_NoThanks", 0, -500, continueScreen.NoThanksButton).Faded();
            screen.SetActive(false);
            return continueScreen;
        }

        private GuiMissionScreen MissionsScreen(Transform canvas)
        {
            GameObject screen = Screen("Missions Screen", canvas);
            Transform t = screen.transform;
            Label("Missions Title", t, "GUI_Missions_Title", 0, 800).Faded();
            GameObject list = Ui("Mission List", t, 0, 0, 1000, 1400);
            list.Add<GuiFadeAnimation>();

            // The row lives under prefabs and is handed over only as missionItemTemplate, with the
            // list as missionItemParent; nothing here puts a row into the list.
            GameObject row = Ui("Mission", prefabs, 0, 0, 1000, 140);
            // The claim button, the reward and the done mark all sit at x 380 in a 1000-wide row,
            // and the number and the lock icon share x -440, so two of a group shown at once
            // overlap.
            Button claim = Button("Claim", row.transform, "GUI_Missions_Claim", 380, 0);
            GameObject reward = Ui("Mission Reward", row.transform, 380, 0, 200, 100);
            GuiMissionPointsView points = reward.Add<GuiMissionPointsView>()
                .Set("backgroungImage", reward.Add<Image>())
                .Set("anchorImage", Picture("Mission Reward Anchor", reward.transform, -50, 0, 50))
                .Set("pointsText", Label("Mission Reward Points", reward.transform, null, 30, 0));
            GuiMissionItem item = row.Add<GuiMissionItem>()
                .Set("numberText", Label("Mission Number", row.transform, null, -440, 0))
                .Set("descriptionText", Label("Mission Description", row.transform, null, -60, 0))
                .Set("claimGameObject", claim.gameObject).Set("claimBtnText", claim.GetComponentInChildren<Text>())
                .Set("pointsGameObject", points)
                .Set("doneGameObject", Label("Mission Done Mark", row.transform, "GUI_Missions_Done", 380, 0).gameObject)
                .Set("lockIcon", Picture("Mission Lock", row.transform, -440, 0, 60, "lock").gameObject)
                .Set("activeColor", Color.white).Set("lockColor", Color.grey);

            GuiMissionScreen missions = screen.Add<GuiMissionScreen>()
                .Set("missionItemTemplate", item).Set("missionItemParent", list.transform)
                .Set("closeButton", Button("Missions Close", t, "GUI_Close", 0, -850, null, true).Faded());
            screen.SetActive(false);
            return missions;
        }

        private GuiStoreScreen StoreScreen(Transform canvas)
        {
            GameObject screen = Screen("Store Screen", canvas);
            Transform t = screen.transform;
            Label("Store Title", t, "GUI_Store_Title", 0, 800).Faded();
            GameObject strip = Ui("Boat Strip", t, 0, 200, 1080, 400);
            strip.Add<GuiFadeAnimation>();
            // The boats are 3600 wide inside a 1080-wide strip, so the scroll can move them 3600 -
            // 1080 = 2520 pixels.
            GameObject boats = Ui("Boats", strip.transform, 0, 0, 3600, 400);
            strip.Add<ScrollRect>().content = (RectTransform)boats.transform;
            Image preview = Picture("Wheel Preview", t, 0, -350, 300).Faded();
            preview.gameObject.Add<CanvasGroup>();

            GameObject tile = Ui("Boat", prefabs, 0, 0, 170, 300);
            tile.Add<Image>();
            tile.Add<Button>();
            Image boatImage = Picture("Boat Image", tile.transform, 0, 40, 150);
            // Price, ads and daily share one slot at 0, -100 under the boat image, so showing two
            // of them at once makes them overlap.
            GameObject price = Ui("Price", tile.transform, 0, -100, 150, 50);
            GameObject ads = Ui("Ads", tile.transform, 0, -100, 150, 50);
            GameObject days = Ui("Daily", tile.transform, 0, -100, 150, 50);
            // A selected tile is 200 wide and scaled 1.2; an unselected one is 170 wide at scale
            // 1.
            GuiBoat boat = tile.Add<GuiBoat>()
                .Set("selectedScale", new Vector3(1.2f, 1.2f, 1)).Set("unselectedScale", Vector3.one)
                .Set("selectedWidth", 200f).Set("unSelectedWidth", 170f)
                .Set("boatImage", boatImage).Set("boatCanvasGroup", boatImage.gameObject.Add<CanvasGroup>())
                .Set("lockerIcon", Picture("Lock", tile.transform, 50, 100, 40, "lock").gameObject)
                .Set("priceObject", price).Set("priceText", Label("Price Text", price.transform, null))
                .Set("addsObject", ads).Set("addsCount", Label("Ads Count", ads.transform, null, 30, 0))
                .Set("adImage", Picture("Ad Icon", ads.transform, -40, 0, 40))
                .Set("dailyObject", days).Set("dailyDaysCount", Label("Days", days.transform, null))
                .Set("selectObject", Label("Selected", tile.transform, "GUI_Store_Selected", 0, -140).gameObject)
                .Set("adAvailableColour", Color.white).Set("adNotAvailableColour", Color.grey);

            GuiStoreScreen store = screen.Add<GuiStoreScreen>()
                .Set("closeButton", Button("Store Close", t, "GUI_Close", 0, -850, null, true).Faded())
                .Set("horizontalLayoutGroup", boats.transform).Set("guiBoatPrefab", boat)
                .Set("handWheel", preview.gameObject.Add<GuiHandWheel>())
                .Set("swipeControl", screen.Add<SwipeControl>().Set("container", boats.transform));
            screen.SetActive(false);
            return store;
        }

        private GuiVkScreen VkScreen(Transform canvas)
        {
            GameObject screen = Screen("Vk Screen", canvas);
            Transform t = screen.transform;
            // Added before the buttons below, whose callbacks are methods of this component.
            GuiVkScreen vk = screen.Add<GuiVkScreen>();
            Label("Vk Title", t, "GUI_Vk_Title", 0, 800).Faded();
            // Log in and log out sit in the same place and both call LogInOut.
            Button logIn = Button("Log In", t, "GUI_Vk_LogIn", 0, 150, vk.LogInOut, true);
            Button logOut = Button("Log Out", t, "GUI_Vk_LogOut", 0, 150, vk.LogInOut, true);
            Button("Game Group", t, "GUI_Vk_GameGroup", 0, -50, vk.JoinOrVisitGameGroup, true).Faded();
            Button("Vk Games", t, "GUI_Vk_VkGames", 0, -200, vk.JoinOrVisitVkGamesGroup, true).Faded();
            Button("Invite Friends", t, "GUI_Vk_Friends", 0, -350, vk.UpdateFriendsList, true).Faded();

            // The friends popup starts hidden, and its close button does nothing but deactivate
            // it.
            GameObject friends = Ui("Friends Popup", t, 0, 0, 900, 1400);
            friends.Add<GuiFriendsPopUp>();
            VerticalLayoutGroup layout = Ui("Friends", friends.transform, 0, 100, 800, 1000).Add<VerticalLayoutGroup>();
            Button("Friends Close", friends.transform, "GUI_Close", 0, -600, () => friends.SetActive(false));
            friends.SetActive(false);

            GameObject row = Ui("Friend", prefabs, 0, 0, 800, 120);
            Button invite = Button("Invite", row.transform, "GUI_Vk_Invite", 300, 0);
            GuiFriend friend = row.Add<GuiFriend>()
                .Set("friendNameAndSurname", Label("Friend Name", row.transform, null, -150, 0))
                .Set("friendPhoto", Picture("Friend Photo", row.transform, -350, 0, 100))
                .Set("shipImage", Picture("Invited", row.transform, 300, 0, 80, "invited"))
                .Set("inviteButton", invite);
            // The row is the friend template under prefabs. Listeners added with AddListener are
            // not serialized, so copies made with Instantiate would not have them; persistent
            // listeners are stored with the button and run in the order added, so the invite runs
            // first and the status change second.
            UnityEventTools.AddPersistentListener(invite.onClick, friend.InviteFriendToGame);
            UnityEventTools.AddPersistentListener(invite.onClick, friend.ChangeStatusToInvited);

            vk.Set("userNameAndSurname", Label("User Name", t, null, 0, 600).Faded())
                .Set("userPhoto", Picture("User Photo", t, 0, 400, 200).Faded())
                .Set("friendsLayout", layout).Set("friendPrefab", friend)
                .Set("logInButton", logIn).Set("logOutButton", logOut)
                .Set("friendsList", friends)
                .Set("gameGroupJoinPopUp", JoinPopup("Game Group Popup", t, "GUI_Vk_JoinGameGroup", vk.JoinGameGroup))
                .Set("vkGamesJoinPopUp", JoinPopup("Vk Games Popup", t, "GUI_Vk_JoinVkGames", vk.JoinVkGamesGroup))
                .Set("defaultPhoto", Blank(2, 2, "default photo"))
                .Set("closeButton", Button("Vk Close", t, "GUI_Close", 0, -850, null, true).Faded());
            screen.SetActive(false);
            return vk;
        }

        /// <summary>
        /// Builds an inactive dimmed popup with the text for key, a join button that calls join,
        /// and a close button that deactivates the popup directly.
        /// </summary>
        private static GameObject JoinPopup(string name, Transform parent, string key, UnityAction join)
        {
            (GameObject popup, Transform panel, CanvasGroup dim) = Popup(name, parent, 800, 500);
            Label(name + " Text", panel, key, 0, 100);
            Button(name + " Join", panel, "GUI_Vk_Join", 0, -50, join);
            Button(name + " Close", panel, "GUI_Close", 0, -180, () => popup.SetActive(false));
            popup.Add<GuiVkPopup>().Set("guiScaleAnimation", ScaleAnimation(popup, panel)).Set("background", dim);
            popup.SetActive(false);
            return popup;
        }

        private static GuiMissionSucceessPopup MissionDonePopup(Transform canvas)
        {
            // This popup is not built with Popup, so it has no dim and covers only a 900 x 200
            // band, 600 above centre.
            GameObject popup = Ui("Mission Done", canvas, 0, 600, 900, 200);
            GameObject panel = Ui("Mission Done Panel", popup.transform, 0, 0, 900, 200);
            // The layout group positions the panel's children, so the y offsets 50 and -40 on the
            // labels below are replaced once layout runs.
            panel.Add<VerticalLayoutGroup>();
            Label("Mission Done Title", panel.transform, "GUI_Missions_Completed", 0, 50);
            ScaleAnimation(popup, panel.transform);
            GuiMissionSucceessPopup done = popup.Add<GuiMissionSucceessPopup>()
                .Set("doneMissionText", Label("Mission Done Text", panel.transform, null, 0, -40));
            popup.SetActive(false);
            return done;
        }

        private GuiDailyBonusScreen DailyBonusPopup(Transform canvas)
        {
            (GameObject popup, Transform panel, CanvasGroup dim) = Popup("Daily Bonus", canvas, 900, 1200);
            Label("Daily Title", panel, "GUI_Daily_Title", 0, 500);
            GameObject strip = Ui("Bonus Strip", panel, 0, 0, 600, 500);
            // At 600 per item, the 4200-wide content holds 7 items in a 600-wide view, so the
            // scroll range is 4200 - 600 = 3600.
            GameObject items = Ui("Bonus Items", strip.transform, 0, 0, 4200, 500);
            ScrollRect scroll = strip.Add<ScrollRect>();
            scroll.content = (RectTransform)items.transform;

            GameObject item = Ui("Bonus Item", prefabs, 0, 0, 600, 500);
            GuiDailyBonusItem bonusItem = item.Add<GuiDailyBonusItem>()
                .Set("anchorAmount", Label("Bonus Amount", item.transform, null, 0, -150))
                .Set("anshorIcon", Picture("Bonus Anchor", item.transform, 0, 50, 200))
                .Set("shipImage", Picture("Bonus Boat", item.transform, 0, 50, 300));

            GameObject page = Ui("Page", prefabs, 0, 0, 30, 30);
            page.Add<Image>();
            page.Add<Button>();
            // The selected page dot is 40 and white; the others are 30 and grey.
            page.Add<GuiBonusPageView>()
                .Set("lastDayRewardBubble", Picture("Page Bubble", page.transform, 0, 40, 30))
                .Set("selectPageColor", Color.white).Set("unSelectPageColor", Color.grey).Set("selectSize", 40).Set("unSelectSize", 30);
            GameObject pages = Ui("Pages", panel, 0, -250, 600, 60);

            ScaleAnimation(popup, panel);
            GuiDailyBonusScreen screen = popup.Add<GuiDailyBonusScreen>()
                .Set("background", dim)
                .Set("dayNumber", Label("Day Number", panel, null, 0, 400)).Set("dayNumberKey", "GUI_Daily_Day")
                .Set("dayNumberDoneIcon", Picture("Day Done", panel, 250, 400, 60, "done"))
                .Set("claimButton", Button("Claim Bonus", panel, "GUI_Daily_Claim", 0, -400))
                .Set("item", item.transform).Set("dailyBonusItemTemplate", bonusItem)
                .Set("pagesContainer", pages.Add<GuiDailyBonusPages>().Set("pageTemplate", page.GetComponent<GuiBonusPageView>()).Set("pagesContent", pages.transform))
                .Set("swipeControl", popup.Add<SwipeControl>().Set("container", items.transform))
                .Set("container", items.transform).Set("scroll", scroll);
            popup.SetActive(false);
            return screen;
        }

        private static GuiRateScreen RatePopup(Transform canvas)
        {
            (GameObject popup, Transform panel, CanvasGroup dim) = Popup("Rate Popup", canvas, 800, 600);
            Label("Rate Title", panel, "GUI_Rate_Title", 0, 200);
            GuiStar[] stars = Enumerable.Range(1, 5).Select(i =>
            {
                // Star i sits at x = -300 + i * 100, which places the five stars at -200, -100, 0,
                // 100 and 200. Each is 90 wide, leaving a 10-pixel gap between them.
                GameObject star = Ui("Star " + i, panel, -300 + i * 100, 0, 90, 90);
                star.Add<Image>();
                star.Add<Button>();
                return star.Add<GuiStar>().Set("emptySprite", Blank(0.9f, 0.9f, "star empty")).Set("fullSprite", Blank(0.9f, 0.9f, "star full"));
            }).ToArray();
            GuiRateScreen screen = popup.Add<GuiRateScreen>()
                .Set("guiScaleAnimation", ScaleAnimation(popup, panel)).Set("background", dim)
                .Set("targetAndroidRate", Ui("Rate Store Page", panel))
                .Set("closeButton", Button("Rate Close", panel, "GUI_Close", 0, -200))
                .Set("stars", stars);
            popup.SetActive(false);
            return screen;
        }

        private static void HandWheel(Transform canvas)
        {
            GameObject panel = Screen("Wheel Panel", canvas);
            // The wheel and its hint share 0, -610, and the hint's radius child sits 150 above the
            // hint's centre.
            GameObject wheel = Ui("Wheel", panel.transform, 0, -610, 400, 400);
            GameObject hint = Ui("Wheel Hint", panel.transform, 0, -610, 100, 100);
            hint.Add<Image>();
            TutorialWheelHandController hand = hint.Add<TutorialWheelHandController>()
                .Set("transformRadius", Ui("Wheel Hint Radius", hint.transform, 0, 150).transform)
                .Set("canvasGroup", hint.Add<CanvasGroup>());
            hint.SetActive(false);
            // The curve runs linearly from (0, 0) to (1, 1).
            panel.Add<GuiHandWheelPanel>().Set("handWheel", wheel.Add<Handwheel>()
                .Set("handWheelImage", wheel.Add<Image>())
                .Set("tutorialHand", hand)
                .Set("handWheelCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1))));
        }

        private static void DebugPanel(Transform canvas)
        {
            // The 250 x 500 panel at -400, 650 spans x from -525 to -275 and y from 400 to 900,
            // inside the ±540 by ±960 screen.
            GameObject panel = Ui("Debug Panel", canvas, -400, 650, 250, 500);
            Transform t = panel.transform;
            GuiDebugPanel debug = panel.Add<GuiDebugPanel>();
            Label("Rotation Title", t, null, 0, 220, "Rotation");
            debug.RotationText = Label("Rotation Value", t, null, 0, 170);
            // Each press changes rotation by 1 and the wheel delay by 0.05.
            Button("Rotation +", t, null, -60, 110, () => debug.AddRotation(1));
            Button("Rotation -", t, null, 60, 110, () => debug.AddRotation(-1));
            Label("Delay Title", t, null, 0, 40, "Wheel delay");
            debug.DelayText = Label("Delay Value", t, null, 0, -10);
            Button("Delay +", t, null, -60, -70, () => debug.AddDelay(0.05f));
            Button("Delay -", t, null, 60, -70, () => debug.AddDelay(-0.05f));
            debug.interstitial = Button("Show Interstitial", t, null, 0, -150, debug.ShowInterstitial);
            debug.rewarded = Button("Show Rewarded", t, null, 0, -220, debug.ShowRewarded);
        }
    }
}
