/*
 * Turns each tap position collected by InputObrobator into a 2D raycast, but only while the game
 * status is Game. Every barrel hit plays a tap sound, plus the explosion sound when it has one
 * health left. It also spawns a click effect at the hit point and is told it was clicked. A tap
 * that hits nothing on layerMask spawns a water effect at the tapped point instead.
 */
using UnityEngine;

public class MouseInputBarrels : MonoBehaviour
{
    GameController gameController;
    InputObrobator inputObrobator;
    Camera mainCamera;
    SoundController soundController;
    EffectsHolder effectsHolder;

    [SerializeField]
    private LayerMask layerMask;

    private void Start()
    {
        mainCamera = Camera.main;
        gameController = GameController.Instance;
        inputObrobator = InputObrobator.Instance;
        soundController = SoundController.Instance;
        effectsHolder = EffectsHolder.Instance;
    }

    private void Update()
    {
        if (gameController.CurrentGameStatus == GameStatus.Game)
        {
            GetPlayerClick();
        }
    }

    private void GetPlayerClick()
    {
        foreach (var position in inputObrobator.ClickPositions)
        {
            var wordPosition = mainCamera.ScreenToWorldPoint(position);
            // RaycastAll returns every hit, not only the first, so stacked barrels each receive
            // the tap.
            RaycastHit2D[]
          hits = Physics2D.RaycastAll(wordPosition, new Vector3(0, 0, -1), 25f, layerMask);
            foreach (var hit in hits)
            {
                // The hit collider may sit on a child, so the controller is looked up on the
                // parents. Hits without a BarrelController are skipped.
                var controller = hit.transform.GetComponentInParent<BarrelController>();
                if (controller != null)
                {
                    // A barrel at one health gets the explosion sound in addition to the tap
                    // sound.
                    if (controller.CurrentAmountOfHealth == 1)
                    {
                        soundController.PlayAdditionalSound(AdditionalSoundEnum.BarrelExplosion, 0.5f);
                        soundController.PlayAdditionalSound(AdditionalSoundEnum.BarrelTap);
                    }
                    else
                    {
                        soundController.PlayAdditionalSound(AdditionalSoundEnum.BarrelTap);
                    }

                    effectsHolder.StartEffect(EffectType.UserClickOnBarrel, hit.point);

                    controller.PlayerClicked();
                }
            }

            // The water effect appears only when the ray hit nothing at all; hits that were not
            // barrels still suppress it.
            if (hits.Length == 0)
            {
                effectsHolder.StartEffect(EffectType.UserClickOnWater, (Vector2)wordPosition);
            }
        }
    }
}
