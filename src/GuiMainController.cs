/*
 * Routes between the menu, game, results, continue, mission, store and Vk screens. It wires each
 * screen's button events to transitions and reacts to the game's end. currentScreen tracks the
 * visible screen, while previousScreen mainly gates the Escape key. Escape only acts when the two
 * differ, outside the game screen, and after the current transition finishes. Game starts and
 * continues are refused while the game is in Preparation, and each return through OpenMainMenu
 * restarts the demo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuiMainController : MonoBehaviour
{
    [SerializeField]
    private GuiMainMenuScreen guiMainMenuScreen;
    [SerializeField]
    private GuiGameScreen guiGameScreen;
    [SerializeField]
    private GuiLooseScreen guiLooseScreen;
    [SerializeField]
    private GuiContinueScreen guiContinueScreen;
    [SerializeField]
    private GuiMissionScreen guiMissionScreen;
    [SerializeField]
    private GuiStoreScreen guiStoreScreen;
    [SerializeField]
    private GuiVkScreen guiVkScreen;
    private GuiBase currentScreen;
    private GuiBase previousScreen;
    private bool isNeedToListenGameEnd;

    private void Awake()
    {
        // Both start on the main menu, so Escape does nothing until another screen opens.
        previousScreen = guiMainMenuScreen;
        currentScreen = guiMainMenuScreen;
        guiMainMenuScreen.OnStoreButtonClick += OpenStore;
        guiMainMenuScreen.OnMissionButtonClick += OpenMissions;
        guiMainMenuScreen.OnPlayButtonClick += StartGameFromMenu;
        guiMainMenuScreen.OnVkButtonClick += OpenVk;

        guiMissionScreen.OnCloseButtonClick += OpenMainMenu;
        guiStoreScreen.OnCloseButtonClick += OpenMainMenu;

        guiLooseScreen.OnStoreButtonClick += OpenStore;
        guiLooseScreen.OnMissionButtonClick += OpenMissions;
        guiLooseScreen.OnPlayButtonClick += StartGameFromLooseScreen;
        guiLooseScreen.OnCloseButtonClick += OpenMainMenu;

        guiVkScreen.OnCloseButtonClick += OpenMainMenu;
    }

    void OpenStore()
    {
        SwitchScreen(guiStoreScreen);
        // Forced to the main menu after the switch. Escape from the store then leads to
        // OpenMainMenu wherever the store was opened from.
        previousScreen = guiMainMenuScreen;
    }
    void OpenVk()
    {
        SwitchScreen(guiVkScreen);
        previousScreen = guiMainMenuScreen;
    }

    void OpenMissions()
    {
        SwitchScreen(guiMissionScreen);
        previousScreen = guiMainMenuScreen;
    }

    void OpenMainMenu()
    {
        SwitchScreen(guiMainMenuScreen);
        EndGame();
    }

    void GoToPreviousScreen()
    {
        // On the continue screen, Escape counts as declining the offer. Anywhere else it returns
        // to the main menu.
        if (currentScreen == guiContinueScreen)
            guiContinueScreen.NoThanksButton();
        else
            OpenMainMenu();
    }

    void SwitchScreen(GuiBase guiBase)
    {
        // The old screen closes itself and opens the new one, then previousScreen is adjusted.
        // Going to the main menu makes previousScreen equal to currentScreen, which turns Escape
        // off there. The continue screen is never recorded as a screen to go back to.
        previousScreen = currentScreen;
        currentScreen = guiBase;
        previousScreen.OpenOtherScreenAndCloseThis(currentScreen);
        if (guiBase == guiMainMenuScreen)
            previousScreen = guiMainMenuScreen;
        if (previousScreen == guiContinueScreen)
            previousScreen = guiMainMenuScreen;
    }

    protected void Start()
    {
        guiMainMenuScreen.SetActive(true);
        GameController.Instance.StartNewDemo();
        GameController.Instance.GameEnd.AddListener(OnGameEnd);
    }

    public void StartGameFromMenu()
    {
        // A second tap while the status is still Preparation does nothing.
        if (GameController.Instance.CurrentGameStatus == GameStatus.Preparation)
        {
            return;
        }

        // false selects the new-game start text. The continue paths pass true.
        guiGameScreen.SetUpStartlineText(false);

        guiMainMenuScreen.OpenOtherScreenAndCloseThis(guiGameScreen);
        // Set directly rather than through SwitchScreen, so previousScreen keeps its value. Escape
        // is off on the game screen anyway.
        currentScreen = guiGameScreen;

        GameController.Instance.StartNewGame();
    }

    public void StartGameFromLooseScreen()
    {
        if (GameController.Instance.CurrentGameStatus == GameStatus.Preparation)
        {
            return;
        }
        guiGameScreen.SetUpStartlineText(false);

        guiLooseScreen.OpenOtherScreenAndCloseThis(guiGameScreen);
        currentScreen = guiGameScreen;

        GameController.Instance.StartNewGame();
    }

    public void ContinueGame()
    {
        // Used by the police dialog after a rewarded video ends successfully. Like the other entry
        // points, it is ignored during Preparation.
        if (GameController.Instance.CurrentGameStatus == GameStatus.Preparation)
        {
            return;
        }

        guiGameScreen.SetUpStartlineText(true);

        guiLooseScreen.OpenOtherScreenAndCloseThis(guiGameScreen);
        currentScreen = guiGameScreen;

        GameController.Instance.ContinueGame();
    }

    public void ContinueGameFromContinueScreen()
    {
        if (GameController.Instance.CurrentGameStatus == GameStatus.Preparation)
        {
            return;
        }

        guiGameScreen.SetUpStartlineText(true);

        guiContinueScreen.OpenOtherScreenAndCloseThis(guiGameScreen);
        currentScreen = guiGameScreen;

        GameController.Instance.ContinueGame();
    }

    public void StopGameFromContinueScreen()
    {
        if (GameController.Instance.CurrentGameStatus == GameStatus.Preparation)
        {
            return;
        }

        // The results screen's back target is the menu, so Escape there goes to OpenMainMenu.
        previousScreen = guiMainMenuScreen;
        currentScreen = guiLooseScreen;
        guiContinueScreen.OpenOtherScreenAndCloseThis(guiLooseScreen);
        guiLooseScreen.SetUpResults(Mathf.RoundToInt(GameController.Instance.CurrentAmountOfPoints), GameController.Instance.BestAmountOfPoints);
    }

    public void EndGame()
    {
        GameController.Instance.StartNewDemo();

    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) && currentScreen != previousScreen && currentScreen != guiGameScreen && currentScreen.IsAnimationOver)
        {
            GoToPreviousScreen();
        }
    }

    IEnumerator NewDemoWithDelay()
    {
        yield return new WaitForSeconds(0);
        GameController.Instance.StartNewDemo();
    }

    void OnGameEnd()
    {
        // A continue is offered only when the game allows it, a rewarded video is ready, and the
        // run scored at least 100. With 99 points, or no video loaded, the results screen opens
        // directly.
        if (GameController.Instance.IsContinueAvailable && AdManager.Instance.IsRewardedVideoReady() && GameController.Instance.CurrentAmountOfPoints >= 100)
        {
            guiGameScreen.OpenOtherScreenAndCloseThis(guiContinueScreen);
            // Escape on the continue screen calls NoThanksButton instead of using this value.
            // Setting it here only keeps the two screens different, so Escape stays enabled.
            previousScreen = guiLooseScreen;
            currentScreen = guiContinueScreen;
        }
        else
        {
            guiGameScreen.OpenOtherScreenAndCloseThis(guiLooseScreen);
            previousScreen = guiMainMenuScreen;
            currentScreen = guiLooseScreen;
            // Points are rounded for display, while the best score is passed as stored.
            guiLooseScreen.SetUpResults(Mathf.RoundToInt(GameController.Instance.CurrentAmountOfPoints), GameController.Instance.BestAmountOfPoints);
        }
    }
}
