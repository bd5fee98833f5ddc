/*
 * Shows the hand wheel while the game is in Preparation and hides it in the Police and NotInGame
 * states. Any other status leaves it as it is.
 */
using UnityEngine;

public class GuiHandWheelPanel : MonoBehaviour
{
    [SerializeField]
    private Handwheel handWheel;

    private GameController gameController;

    private void Start()
    {
        gameController = GameController.Instance;
        gameController.GameStatusChanged.AddListener(OnGameStatusChanged);
    }

    private void OnGameStatusChanged(GameStatus gameStatus)
    {
        switch (gameStatus)
        {
            case GameStatus.Preparation:
                handWheel.SetActive(true);
                break;
            case GameStatus.Police:
            case GameStatus.NotInGame:
                handWheel.SetActive(false);
                break;
        }
    }
}
