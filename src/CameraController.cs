/*
 * Moves this object smoothly toward a point set back from a target by distance along the camera's
 * forward axis. The target is the ball, or a drag-panned point while the ball is idle, plus an
 * optional right-stick offset. Zoom from scroll, pinch and buttons sets the orthographic size
 * within zoomMin and zoomMax, and a background quad is resized to fill the view whenever the size
 * or aspect changes. StartTransition suspends Update while a tween runs, and SetPlayer must supply
 * a ball before the view follows anything.
 */
using Lean;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    private BallController ballController;
    private Camera cam;
    private Transform camTransform;
    private Transform backgroundQuad;
    private Vector3 backgroundScale;
    private Vector3 dragTarget;
    private bool dragging;
    private bool transitioning;
    private float lastAspect;
    private float lastOrthographicSize;
    private float lastZoom;
    private float targetZoom;

    public float dragSpeed = 0.75f;
    public float distance = 50;
    public float moveSmooth = 5;
    public float zoomSmooth = 5;
    public float zoomMin = 5;
    public float zoomMax = 10;
    public float rightStickDistance = 25;
    public string axisRightStickX = "Right Stick X";
    public string axisRightStickY = "Right Stick Y";
    public KeyCode keyKeyboardZoomIn = KeyCode.I;
    public KeyCode keyKeyboardZoomOut = KeyCode.O;
    public KeyCode keyXboxZoomIn = KeyCode.JoystickButton4;
    public KeyCode keyXboxZoomOut = KeyCode.JoystickButton5;

    #region Monobehaviour
    private void Awake()
    {
        cam = Camera.main;
        camTransform = cam.transform;
        if (camTransform.childCount > 0)
        {
            // The camera's first child is taken as the background quad.
            backgroundQuad = camTransform.GetChild(0);
        }
    }
    private void Start()
    {
        lastZoom = zoomMin;
        targetZoom = zoomMin;
    }
    private void OnEnable()
    {
        LeanTouch.OnFingerDrag += OnFingerDrag;
        LeanTouch.OnFingerUp += OnFingerUp;
    }
    private void OnDisable()
    {
        LeanTouch.OnFingerDrag -= OnFingerDrag;
        LeanTouch.OnFingerUp -= OnFingerUp;
    }
    private void OnDestroy()
    {
        LeanTouch.OnFingerDrag -= OnFingerDrag;
        LeanTouch.OnFingerUp -= OnFingerUp;
    }
    private void Update()
    {
        // Lets the StartTransition tween move the object without Update pulling it back.
        if (transitioning) { return; }

        // Update inputs
        // Mouse zoom
        if (Input.mousePresent &&
            (Input.mouseScrollDelta.y < 0 || Input.mouseScrollDelta.y > 0))
        {
            // Eases the target size toward the current size minus the scroll amount, so scrolling
            // up shrinks the size and zooms in.
            targetZoom = Mathf.Lerp(cam.orthographicSize,
                cam.orthographicSize - Input.mouseScrollDelta.y, Time.deltaTime * zoomSmooth);
        }
        // Touch zoom
        if (Input.touchSupported && Input.touchCount > 1 &&
            (LeanTouch.PinchScale > 1 || LeanTouch.PinchScale < 1))
        {
            // A pinch scale of 1.1 gives a goal of 0.9 times the current size, approached by the
            // lerp factor.
            targetZoom = Mathf.Lerp(cam.orthographicSize,
                cam.orthographicSize * (1 - (LeanTouch.PinchScale - 1)), Time.deltaTime * zoomSmooth);
        }
        // Input button zoom
        if (Input.GetKeyDown(keyKeyboardZoomIn) || Input.GetKeyDown(keyXboxZoomIn))
        {
            if (CanZoomIn()) { ZoomIn(); }
        }
        if (Input.GetKeyDown(keyKeyboardZoomOut) || Input.GetKeyDown(keyXboxZoomOut))
        {
            if (CanZoomOut()) { ZoomOut(); }
        }

        // Update camera zoom
        if (targetZoom > lastZoom || targetZoom < lastZoom)
        {
            // Clamp target zoom within bounds
            cam.orthographicSize = Mathf.Clamp(targetZoom, zoomMin, zoomMax);
            lastZoom = targetZoom;
        }

        // Update background scale
        if (cam.orthographicSize > lastOrthographicSize || cam.orthographicSize < lastOrthographicSize ||
            cam.aspect > lastAspect || cam.aspect < lastAspect)
        {
            // Fits the quad to the view. For example, size 5 with aspect 1.5 gives a quad 15 wide
            // and 10 high.
            float size = cam.orthographicSize * 2;
            backgroundScale.x = size * cam.aspect;
            backgroundScale.y = size;
            backgroundScale.z = 1;
            backgroundQuad.localScale = backgroundScale;
            lastOrthographicSize = cam.orthographicSize;
            lastAspect = cam.aspect;
        }

        if (ballController == null) { return; }

        // Update camera target position
        BallState ballControllerState = ballController.GetState();
        if (ballControllerState == BallState.Finished) { return; }
        // A drag pans the view only while the ball is not moving or charging; otherwise the camera
        // follows the ball.
        bool drag = dragging && !(ballControllerState == BallState.Moving ||
            ballControllerState == BallState.PoweringUp || ballControllerState == BallState.PoweringDown);
        Vector3 target = (drag ? dragTarget : ballController.GetPosition()) - camTransform.forward * distance;
        
        // Update right stick input position offset
        float horizontal = Input.GetAxis(axisRightStickX);
        float vertical = -Input.GetAxis(axisRightStickY);
        if (horizontal > 0 || horizontal < 0 || vertical > 0 || vertical < 0)
        {
            // A full stick deflection shifts the target by rightStickDistance on world x or z.
            target.x += horizontal * rightStickDistance; target.z += vertical * rightStickDistance;
        }

        // Exponential smoothing; a larger moveSmooth closes the gap faster.
        transform.position = Vector3.Lerp(transform.position,
            target, Time.deltaTime * moveSmooth);
    }
    #endregion

    #region Public
    public void StartTransition(Vector3 start, Vector3 end, float duration)
    {
        transitioning = true;
        // Jumps to the end framing, then tweens back to the start framing. Update stays idle until
        // the tween finishes.
        transform.position = end - camTransform.forward * distance;
        LeanTween.move(gameObject, start - camTransform.forward * distance, duration)
            .setOnComplete(() => { transitioning = false; }).setEase(LeanTweenType.easeInOutCubic);
    }
    public void SetPlayer(BallController ballController)
    {
        this.ballController = ballController;
        // Cancels any drag and recenters the drag target on the new ball.
        OnFingerUp(null);
    }

    public bool CanZoomIn()
    {
        // CanZoomIn and CanZoomOut compare targetZoom, not the camera size, with the limits.
        return targetZoom > zoomMin;
    }
    public bool CanZoomOut()
    {
        return targetZoom < zoomMax;
    }
    public void ZoomIn()
    {
        targetZoom = Mathf.Clamp(targetZoom - 1, zoomMin, zoomMax);
    }
    public void ZoomOut()
    {
        targetZoom = Mathf.Clamp(targetZoom + 1, zoomMin, zoomMax);
    }
    #endregion

    #region Private
    private void OnFingerDrag(LeanFinger finger)
    {
        // Only a middle-mouse drag or a single-finger drag pans; any other case resets the drag.
        if (finger.StartedOverGui) { return; }
        // Invalid mouse case
        if (Input.mousePresent && !Input.GetMouseButton(2))
        {
            OnFingerUp(null); return;
        }
        // Ignore two finger touches
        if (Input.touchSupported && Input.touchCount > 1 &&
            (LeanTouch.PinchScale > 1 || LeanTouch.PinchScale < 1))
        {
            OnFingerUp(null); return;
        }
        Vector2 screenDelta = finger.ScaledDeltaScreenPosition;
        // The finger delta is rotated 45 degrees, divided by MathUtils.GetScreenDiagonalSize(96)
        // and scaled by dragSpeed.
        screenDelta = MathUtils.Rotate(screenDelta, 45) / MathUtils.GetScreenDiagonalSize(96) * dragSpeed;
        // Subtracting makes the view follow the finger, and screen y maps to world z.
        dragTarget.x -= screenDelta.x; dragTarget.z -= screenDelta.y;
        dragging = true;
    }
    private void OnFingerUp(LeanFinger finger)
    {
        // Snaps the drag target to the ball, so the next drag starts from the ball.
        if (ballController != null) { dragTarget = ballController.GetPosition(); }
        dragging = false;
    }
    #endregion
}
