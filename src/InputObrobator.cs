using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reads touches once per frame and exposes the results as properties. These are the positions of
/// touches that began this frame and the first touch in the lower half of the screen, which steers
/// the handwheel.
/// </summary>
public class InputObrobator : MonoBehaviour {
    public static InputObrobator Instance;

    public Vector2 HandWheelTouchPosition {
        get;
        private set;
    }
    public List<Vector2> ClickPositions {
        get {
            return clickPositions;
        }
    }
    public bool IsHandWheelDownPressed {
        get;
        private set;
    }
    public bool IsHandWheelPressed {
        get;
        private set;
    }

    private float cameraHeight;
    private readonly List<Vector2> clickPositions = new List<Vector2>();

    private void Awake() {
        Instance = this;
    }

    private void Start() {
        // Read once in Start; the lower half means y below half of this pixel height.
        cameraHeight = Camera.main.pixelHeight;
    }

    private void Update() {
        // Cleared every frame, so ClickPositions holds only the touches that began in the current
        // frame.
        clickPositions.Clear();
        var touches = Input.touches;

        if(touches.Length == 0) {
            IsHandWheelDownPressed = false;
            IsHandWheelPressed = false;
            HandWheelTouchPosition = Vector2.zero;
            return;
        }

        bool found = false;
        foreach(var touch in touches) {
            if(touch.phase == TouchPhase.Began) {
                clickPositions.Add(touch.position);
            }
            if(!found) {
                // Only the first lower-half touch in Input.touches order steers.
                // IsHandWheelDownPressed is true only in the frame that touch began. With a
                // 1920-pixel camera, y 900 counts and y 960 does not.
                if(touch.position.y < (cameraHeight / 2f)) {
                    IsHandWheelDownPressed = touch.phase == TouchPhase.Began;
                    IsHandWheelPressed = true;
                    HandWheelTouchPosition = touch.position;
                    found = true;
                }
            }
        }
        if(!found) {
            IsHandWheelDownPressed = false;
            IsHandWheelPressed = false;
            HandWheelTouchPosition = Vector2.zero;
        }
    }
}
