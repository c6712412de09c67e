/*
 * Drives an orthographic 2D camera from touch and mouse input and from the players it follows.
 * Each frame, Update tries input in a fixed order: pinch, then press, drag or swipe, then wheel.
 * The first handler that reports the input as used stops the rest for that frame. Update then
 * frames the followed players and advances any timed move or zoom. Moves and zooms go through
 * MoveCamera and ZoomCamera, which either apply at once or record a start, a target and a timer
 * for Update to ease. BindCamera runs after every change to clamp the view.
 */
using UnityEngine;


namespace Base
{
    public class BaseCamera2D : BaseMonoBehaviour
    {
        /// <summary>
        /// When true, timed moves and zooms advance with Time.deltaTime, so they slow or stop with
        /// Time.timeScale; otherwise they use unscaled time.
        /// </summary>
        public bool useScaledTime = true;

        /// <summary>
        /// These flags make FollowTargets frame, on the chosen axes, every entry in players that is
        /// non-null, playing and not dead.
        /// </summary>
        public bool followX;
        public bool followY;
        public BasePlayer2D[] players;

        /// <summary>
        /// Gates MoveCamera, so with it off Drag and the pan half of Pinch do nothing.
        /// </summary>
        public bool canMove;
        /// <summary>
        /// Bounds are in world units, and BindCamera keeps the visible span inside them. The
        /// defaults give a 12.8 by 7.2 area with the camera starting at its centre (6.4, 3.6).
        /// </summary>
        public bool boundX;
        public float leftBound;
        public float rightBound = 12.8f;
        public bool boundY;
        public float bottomBound;
        public float topBound = 7.2f;
        public float startPosX = 6.4f;
        public float startPosY = 3.6f;

        /// <summary>
        /// Drag and swipe tolerances are screen pixels, measured from dragStartPos.
        /// </summary>
        public bool canDrag;
        public float dragTolerance = 10;

        /// <summary>
        /// Gates ZoomCamera and so every zoom path, including wheel and pinch; boundZoom makes
        /// BindCamera clamp orthographicSize to zoomMin..zoomMax.
        /// </summary>
        public bool canZoom;
        public bool boundZoom;
        public float zoomMin = 3.6f;
        public float zoomStart = 3.6f;
        public float zoomMax = 3.6f;
        public float zoomStep = 0.5f;

        public bool canWheel;

        /// <summary>
        /// pinchStep scales the pixel change in finger distance into orthographic size; see Pinch.
        /// </summary>
        public bool canPinch;
        public float pinchStep = 0.5f;

        public bool canSwipe;
        public float swipeTolerance = 50;

        public bool canPress;

        [HideInInspector]
        public Camera cam;

        /// <summary>
        /// Press state kept between frames: the gesture's current anchor point, the finger or mouse
        /// id that owns it, whether it has dragged or swiped (which suppresses the press on
        /// release), and whether a press is in progress.
        /// </summary>
        protected Vector2 dragStartPos;
        protected int dragFingerId;
        protected bool pressed;
        protected bool hasMoved;

        /// <summary>
        /// Finger distance in pixels from the previous pinch frame, compared with the current one.
        /// </summary>
        protected float pinchDistance;

        /// <summary>
        /// Timed zoom animation: start size, target size, elapsed time and total time, active while
        /// zoomCamera is true.
        /// </summary>
        protected bool zoomCamera;
        protected float targetCameraZoom;
        protected float oldCameraZoom;
        protected float zoomTime;
        protected float zoomTotalTime;

        /// <summary>
        /// Timed move animation, with the same shape as the zoom one but for the XY position.
        /// </summary>
        protected bool moveCamera;
        protected Vector2 targetCameraPos;
        protected Vector2 oldCameraPos;
        protected float moveTime;
        protected float moveTotalTime;


        // Base Methods //////////////////////////////////////////////////////////////////////////////////////////////


        #region Base Methods

        protected virtual void Awake()
        {
            // Every other method reads cam, so it is fetched here before ResetCamera uses it.
            cam = GetComponent<Camera>();
            // Reset camera
            ResetCamera();
        }


        /// <summary>
        /// Forces orthographic mode and restores the start zoom and position, then clamps, so a
        /// start point outside the bounds is pulled back in.
        /// </summary>
        public void ResetCamera()
        {
            cam.orthographic = true;
            cam.orthographicSize = zoomStart;
            gameObject.SetPosXY(startPosX, startPosY, false);
            BindCamera();
        }

        #endregion Base Methods


        // Move Methods //////////////////////////////////////////////////////////////////////////////////////////////


        #region Move Methods

        public bool IsMoving()
        {
            return moveCamera;
        }


        public bool IsZooming()
        {
            return zoomCamera;
        }


        /// <summary>
        /// Changes the size by zoomStep per step: with zoomStep 0.5, ZoomIn(2, t) takes size 3.6 to
        /// 2.6. A smaller orthographic size shows less, which is why zooming in subtracts.
        /// </summary>
        public virtual void ZoomIn(float n, float time)
        {
            ZoomCamera(cam.orthographicSize - zoomStep * n, time);
        }


        public virtual void ZoomOut(float n, float time)
        {
            ZoomCamera(cam.orthographicSize + zoomStep * n, time);
        }


        /// <summary>
        /// With time 0 the size is set and clamped at once, and any running zoom animation is
        /// cancelled. Otherwise only the start and target are recorded, and Update eases between
        /// them and clamps each step.
        /// </summary>
        public virtual void ZoomCamera(float newZoom, float time)
        {
            if (canZoom)
            {
                if (time == 0)
                {
                    cam.orthographicSize = newZoom;
                    BindCamera();
                    zoomCamera = false;
                }
                else
                {
                    oldCameraZoom = cam.orthographicSize;
                    targetCameraZoom = newZoom;
                    zoomTime = 0;
                    zoomTotalTime = time;
                    BindCamera();
                    zoomCamera = true;
                }
            }
        }


        /// <summary>
        /// Follows the same pattern as ZoomCamera, for position and gated by canMove. The timed
        /// branch starts from wherever the camera is now, so a new call replaces any running move.
        /// </summary>
        public virtual void MoveCamera(Vector2 newPos, float time)
        {
            if (canMove)
            {
                if (time == 0)
                {
                    gameObject.SetPosXY(newPos, false);
                    moveCamera = false;
                    BindCamera();
                }
                else
                {
                    oldCameraPos = new Vector2(cam.transform.position.x, cam.transform.position.y);
                    targetCameraPos = newPos;
                    moveTime = 0;
                    moveTotalTime = time;
                    BindCamera();
                    moveCamera = true;
                }
            }
        }
        #endregion Move Methods


        // Update ////////////////////////////////////////////////////////////////////////////////////////////////////


        #region  Update

        protected virtual void Update()
        {
            // Check for inputs
            // If ui accepts click, dont check camera inputs
            if(!Game.InputManager.instance.uiClicked)
            {
                // Without a camera no input is read and any pending press is dropped.
                if (cam != null)
                {
                    bool handledInput = false;
                    // A two-finger pinch takes precedence and clears pressed, so lifting a finger
                    // afterwards does not fire a press.
                    if (!handledInput && canPinch)
                    {
                        handledInput = CheckPinch();
                        if (handledInput)
                        {
                            pressed = false;
                        }
                    }

                    // Press handling also covers drag and swipe, so it runs when any of the three
                    // is enabled.
                    if (!handledInput && (canPress || canDrag || canSwipe))
                    {
                        handledInput = CheckPress();
                    }

                    // The wheel is read only when no pinch, drag, swipe or press used the frame.
                    if (!handledInput && canWheel)
                    {
                        handledInput = CheckWheel();
                    }
                }
                // If no camera, cancel input
                else
                {
                    pressed = false;
                }
            }
            else
            {
                // A UI click this frame cancels any pending press, so releasing the pointer will
                // not also press into the world.
                pressed = false;
            }

            // Always reset ui clicked state
            Game.InputManager.instance.uiClicked = false;

            // Follow, Move and Zoom camera
            FollowTargets();
            // FollowTargets has already placed the camera this frame, and a running move or zoom
            // then overrides its result.
            if (moveCamera)
            {
                // SmoothStep eases the fraction: 0.5 stays 0.5 and 0.25 becomes about 0.156, so
                // the motion starts and ends slowly.
                moveTime += useScaledTime ? Time.deltaTime : Time.unscaledDeltaTime;
                // On overshoot the camera snaps to the exact target, so a last frame that jumps
                // past the total time still ends precisely there.
                if (moveTime >= moveTotalTime)
                {
                    gameObject.SetPosXY(targetCameraPos, false);
                    moveCamera = false;
                }
                else
                {
                    gameObject.SetPosXY(Vector2.Lerp(oldCameraPos, targetCameraPos, Mathf.SmoothStep(0.0f, 1.0f, moveTime / moveTotalTime)), false);
                }
                // The camera is clamped after every animated step, since the path or the target
                // may lie outside the bounds.
                BindCamera();
            }
            if (zoomCamera)
            {
                zoomTime += useScaledTime ? Time.deltaTime : Time.unscaledDeltaTime;

                if (zoomTime >= zoomTotalTime)
                {
                    cam.orthographicSize = targetCameraZoom;
                    zoomCamera = false;
                }
                else
                {
                    cam.orthographicSize = Mathf.Lerp(oldCameraZoom, targetCameraZoom, Mathf.SmoothStep(0.0f, 1.0f, zoomTime / zoomTotalTime));
                }
                BindCamera();
            }
        }


        /// <summary>
        /// Zoom is clamped first, because the allowed position range depends on the view size; then
        /// each bounded axis is clamped. On each axis, a view larger than the area is centred on
        /// it; otherwise an edge past a bound is pushed back inside.
        /// </summary>
        protected virtual void BindCamera()
        {
            if (boundZoom || boundX || boundY)
            {
                Vector2 camPos = new Vector2(cam.transform.position.x, cam.transform.position.y);
                // Bind values
                if (boundZoom)
                {
                    cam.orthographicSize = Mathf.Clamp(cam.orthographicSize, zoomMin, zoomMax);
                }
                if (boundX)
                {
                    // The horizontal half-extent is the vertical one times aspect: size 3.6 at
                    // 16:9 gives 6.4. With bounds 0..12.8 that view exactly fits, and a camera at
                    // x 5 would show from -1.4, so it is moved to 6.4.
                    float orthographicSizeX = cam.orthographicSize * cam.aspect;
                    float left = camPos.x - orthographicSizeX;
                    float right = camPos.x + orthographicSizeX;
                    float width = rightBound - leftBound;
                    // If the half-width exceeds half the area, both edges cannot fit, so the
                    // camera is centred: size 4 at 16:9 gives about 7.11 > 6.4, putting x at 6.4.
                    if (orthographicSizeX > width / 2)
                    {
                        camPos.x = leftBound + width / 2;
                    }
                    else if (left < leftBound)
                    {
                        camPos.x = leftBound + orthographicSizeX;
                    }
                    else if (right > rightBound)
                    {
                        camPos.x = rightBound - orthographicSizeX;
                    }
                }
                if (boundY)
                {
                    float top = camPos.y + cam.orthographicSize;
                    float bottom = camPos.y - cam.orthographicSize;
                    float height = topBound - bottomBound;
                    // Vertically the half-extent is orthographicSize itself, with no aspect
                    // factor.
                    if (cam.orthographicSize > height / 2)
                    {
                        camPos.y = bottomBound + height / 2;
                    }
                    else if (bottom < bottomBound)
                    {
                        camPos.y = bottomBound + cam.orthographicSize;
                    }
                    else if (top > topBound)
                    {
                        camPos.y = topBound - cam.orthographicSize;
                    }
                }

                // Set Camera position
                gameObject.SetPosXY(camPos, false);
            }
        }


        /// <summary>
        /// Builds the bounding box of all followed players' centres, pads it, then sizes and
        /// centres the camera on it for each enabled axis. With nobody to follow, the camera is
        /// left untouched.
        /// </summary>
        protected virtual void FollowTargets()
        {
            if (followX || followY)
            {
                Vector2 currentPos = new Vector2(cam.transform.position.x, cam.transform.position.y);
                float currentSize = cam.orthographicSize;
                // Padding in world units, added on every side of the box before sizing.
                float distance = 3;
                bool isFirst = true;
                Vector2 topRight = Vector2.zero;
                Vector2 botLeft = Vector2.zero;
                int followed = 0;
                for (int i = 0; i < players.Length; i++)
                {
                    if (players[i] != null && players[i].playing && !players[i].dead)
                    {
                        Vector2 pos = players[i].GetCenter2D();
                        // The first valid player seeds both corners, so a single player gives a
                        // zero-size box that the padding grows to 6 by 6.
                        if (isFirst)
                        {
                            // Set bounds with first player
                            isFirst = false;
                            topRight = pos;
                            botLeft = pos;
                        }
                        else
                        {
                            if (pos.x < botLeft.x)
                            {
                                botLeft.x = pos.x;
                            }
                            if (pos.y < botLeft.y)
                            {
                                botLeft.y = pos.y;
                            }
                            if (pos.x > topRight.x)
                            {
                                topRight.x = pos.x;
                            }
                            if (pos.y > topRight.y)
                            {
                                topRight.y = pos.y;
                            }
                        }
                        followed++;
                    }
                }
                if (followed > 0)
                {
                    // Apply distance tolerance
                    botLeft.x -= distance;
                    botLeft.y -= distance;
                    topRight.x += distance;
                    topRight.y += distance;

                    // Get follow camera
                    float sizeX = currentSize;
                    float sizeY = currentSize;
                    if (followX)
                    {
                        // Example: players at (2,1) and (10,5) pad to (-1,-2)..(13,8). At 16:9,
                        // sizeX = 14 / 1.778 / 2 ≈ 3.94 and sizeY = 10 / 2 = 5, giving size 5 and
                        // centre (6,3).
                        float distX = topRight.x - botLeft.x;
                        sizeX = distX / cam.aspect / 2;
                        currentPos.x = (topRight.x + botLeft.x) / 2;
                    }
                    if (followY)
                    {
                        float distY = topRight.y - botLeft.y;
                        sizeY = distY / 2;
                        currentPos.y = (topRight.y + botLeft.y) / 2;
                    }

                    // Set camera
                    currentSize = Mathf.Max(sizeX, sizeY);
                    // The larger size wins, so both padded extents stay visible. When only one
                    // axis is followed, the other stays at the current size, so the view can grow
                    // but never shrink in this step.
                    cam.orthographicSize = currentSize;
                    gameObject.SetPosXY(currentPos, false);
                    // This path sets size and position directly, without canZoom or canMove, so
                    // following works even with those off; BindCamera still clamps the result.
                    BindCamera();
                }
            }
        }
        #endregion Update


        // Input Events //////////////////////////////////////////////////////////////////////////////////////////////


        #region Input Events

        protected virtual bool CheckPinch()
        {
            // Pinch with touches
            if (Input.touchCount >= 2)
            {
                // Returns true whenever two or more touches exist, even with no zoom this frame,
                // so the single-pointer logic never sees a pinch; only the first two touches are
                // used.
                float zoomAmount = 0;
                Touch touch0 = Input.GetTouch(0);
                Touch touch1 = Input.GetTouch(1);
                Vector2 middle = new Vector2();
                // A newly placed finger resets the reference distance, so the first frame makes no
                // jump.
                if (touch0.phase == TouchPhase.Began || touch1.phase == TouchPhase.Began)
                {
                    pinchDistance = Vector2.Distance(touch0.position, touch1.position);
                }
                else if (touch0.phase == TouchPhase.Moved || touch1.phase == TouchPhase.Moved)
                {
                    float currentPinchDistance = Vector2.Distance(touch0.position, touch1.position);
                    float diff = Mathf.Abs(currentPinchDistance - pinchDistance);
                    middle = (touch0.position + touch1.position) / 2;

                    // Spreading the fingers gives a negative amount, which means a smaller size
                    // and so a zoom in: 200 to 260 pixels yields -60.
                    if (currentPinchDistance > pinchDistance)
                    {
                        zoomAmount = -diff;
                    }
                    else if (currentPinchDistance < pinchDistance)
                    {
                        zoomAmount = diff;
                    }
                    pinchDistance = currentPinchDistance;
                }
                if (zoomAmount != 0)
                {
                    Pinch(zoomAmount, middle);
                }
                return true;
            }
            return false;
        }


        /// <summary>
        /// Handles one pointer: a single touch or, with no touches, the first held or released
        /// mouse button in the order left, right, middle. Returns true when it swipes, drags or
        /// presses, which stops the wheel check that frame.
        /// </summary>
        protected virtual bool CheckPress()
        {
            // Press with mouse or touch
            int mouseDown = 0;
            int mouseUp = 0;
            int fingerId = 0;
            if (Input.touchCount == 0)
            {
                if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
                {
                    // Mouse buttons 0 to 2 get negative ids -1 to -3, so they never equal a touch
                    // fingerId, which Unity keeps non-negative. A non-zero value marks the down or
                    // up event.
                    mouseDown = Input.GetMouseButtonDown(0) ? -1 : 0;
                    mouseUp = Input.GetMouseButtonUp(0) ? -1 : 0;
                    fingerId = -1;
                }
                else if (Input.GetMouseButton(1) || Input.GetMouseButtonUp(1))
                {
                    mouseDown = Input.GetMouseButtonDown(1) ? -2 : 0;
                    mouseUp = Input.GetMouseButtonUp(1) ? -2 : 0;
                    fingerId = -2;
                }
                else if (Input.GetMouseButton(2) || Input.GetMouseButtonUp(2))
                {
                    mouseDown = Input.GetMouseButtonDown(2) ? -3 : 0;
                    mouseUp = Input.GetMouseButtonUp(2) ? -3 : 0;
                    fingerId = -3;
                }
            }
            // Two or more touches, or no touch and no mouse button, fall to the else branch and
            // drop the press.
            if (Input.touchCount == 1 || fingerId < 0)
            {
                Vector2 pos = Input.touchCount == 1 ? Input.GetTouch(0).position : (Vector2)Input.mousePosition;
                bool down = Input.touchCount == 1 ? Input.GetTouch(0).phase == TouchPhase.Began : mouseDown < 0;
                bool up = Input.touchCount == 1 ? Input.GetTouch(0).phase == TouchPhase.Ended : mouseUp < 0;
                int touchFingerId = Input.touchCount == 1 ? Input.GetTouch(0).fingerId : fingerId;

                // Touch down
                if (down)
                {
                    dragFingerId = touchFingerId;
                    dragStartPos = pos;
                    hasMoved = false;
                    pressed = true;
                }

                // Another touch
                if (pressed && dragFingerId != touchFingerId)
                {
                    // If a different finger or button now reports, the gesture is cancelled rather
                    // than handed over.
                    pressed = false;
                    return false;
                }

                // Check if detected swipe, but only if did not move already
                bool swipeDetected = false;
                // Distance is measured from the last anchor, and both swipe and drag move the
                // anchor to the current point. So with the default tolerances (50 and 10 pixels),
                // a swipe fires only when the pointer gets 50 pixels from the anchor within a
                // single frame.
                float distance = Vector2.Distance(pos, dragStartPos);
                if (distance >= swipeTolerance && pressed && canSwipe)
                {
                    swipeDetected = true;
                    hasMoved = true;
                    Vector2 swipeDirection = pos - dragStartPos;
                    Swipe(swipeDirection);
                    dragStartPos = pos;
                    return true;
                }

                // Check if detected dragging, if is not swiping
                bool dragDetected = distance >= dragTolerance;
                if (!swipeDetected && dragDetected && pressed)
                {
                    // Drag camera
                    hasMoved = true;
                    // The drag vector is in world units between the two screen points. It is
                    // computed, and the anchor moved, even when canDrag is off, so the gesture
                    // still counts as moved and will not press on release.
                    Vector2 dragDirection = cam.ScreenToWorldPoint(pos) - cam.ScreenToWorldPoint(dragStartPos);
                    if (canDrag)
                    {
                        Drag(dragDirection);
                    }
                    dragStartPos = pos;
                    return true;
                }

                // Touch up
                if (up && !hasMoved && pressed)
                {
                    // A release presses only if the gesture never dragged or swiped and was not
                    // cancelled.
                    pressed = false;
                    if (canPress)
                    {
                        // Only press if don't drag
                        pos = Input.touchCount == 1 ? Input.GetTouch(0).position : (Vector2)Input.mousePosition;
                        // The world point under the pointer is raycast in 2D to find the collider
                        // that was tapped, if any.
                        Ray ray = cam.ScreenPointToRay(pos);
                        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
                        // touchFingerId is passed on as the mouseButton argument, so Press
                        // receivers get -1..-3 for mouse buttons or the touch fingerId.
                        Press(hit, touchFingerId);
                        return true;
                    }
                }
            }
            else
            {
                pressed = false;
            }
            return false;
        }


        protected virtual bool CheckWheel()
        {
            // Scroll zoom
            // Wheel unity returns 1 or -1
            float mouseWheel = Input.mouseScrollDelta.y;
            if (mouseWheel != 0)
            {
                // The delta is clamped to -1..1, so a fast scroll zooms by at most one zoomStep
                // per frame; scrolling up zooms in over 0.1 seconds through Wheel.
                Wheel(Mathf.Clamp(mouseWheel, -1f, 1f));
                return true;
            }
            return false;
        }


        /// <summary>
        /// Converts the pixel change to size as value / pixelHeight * pinchStep: -60 at 1080 pixels
        /// high with pinchStep 0.5 gives about -0.028. It then pans by how far the world point
        /// under the finger midpoint moved, keeping that point fixed on screen.
        /// </summary>
        protected virtual void Pinch(float value, Vector2 middle)
        {
            // Get screen midpoint
            Vector2 middleWorldPos = cam.ScreenToWorldPoint(middle);

            // Zoom in screen middle
            ZoomCamera(cam.orthographicSize + value / cam.pixelHeight * pinchStep, 0);
            Vector2 zoomedMiddleWorldPos = cam.ScreenToWorldPoint(middle);
            // Get screen middle world point after zoom and move the difference
            MoveCamera((Vector2)transform.position + (middleWorldPos - zoomedMiddleWorldPos), 0);
        }


        protected virtual void Wheel(float value)
        {
            ZoomCamera(cam.orthographicSize - value * zoomStep, 0.1f);
        }


        protected virtual void Drag(Vector2 value)
        {
            // Subtracting the world drag vector moves the camera opposite to the pointer, so the
            // scene appears to follow the finger.
            MoveCamera((Vector2)cam.transform.position - value, 0);
        }


        /// <summary>
        /// Does nothing here, yet a swipe still moves the anchor and blocks the press on release.
        /// </summary>
        protected virtual void Swipe(Vector2 value)
        {
        }


        /// <summary>
        /// Forwards a press only to objects with a BaseInputListener that currently accepts input.
        /// Press is broadcast to the hit object and all its children, and receivers are optional.
        /// </summary>
        protected virtual void Press(RaycastHit2D hit, int mouseButton)
        {
            if (hit)
            {
                // Check if can interact
                BaseInputListener inputListener = hit.transform.gameObject.GetComponent<BaseInputListener>();
                if (inputListener != null && inputListener.ShouldReactToInput())
                {
                    hit.transform.gameObject.BroadcastMessage("Press", mouseButton, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        #endregion Input Events
    }
}
