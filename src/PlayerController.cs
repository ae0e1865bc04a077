/*
 * Drives a Rigidbody character from player input. Move input is turned into camera-relative
 * horizontal velocity on each physics step, with handling for slopes, reversed gravity and a
 * free-flying mode. Collision callbacks set the shared isGrounded flag, which the movement code,
 * the coyote timer, jumping and the landing sound all read. Update runs the per-frame timers and
 * footsteps, and FixedUpdate runs the movement. A death request enables a ScreenTransition, whose
 * events disable input, fade camera look, respawn while the screen is opaque and then re-enable
 * input.
 */
using EchoEngine.Objects;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Scales grounded move speed. It is set from the static friction of the floor's BoxCollider
    /// material on contact, and falls back to 1 when the floor has no BoxCollider.
    /// </summary>
    private float groundFriction = 1f;

    public float moveSpeed;
    public float airControlSpeed;
    [SerializeField] private float maxSlopeAngle = 25f;
    [SerializeField] private float slopeForce = 3f;
    /// <summary>
    /// Also used as the minimum gap between two jumps, checked in Jump.
    /// </summary>
    [SerializeField] private float coyoteTimeDuration = 0.2f;

    [SerializeField] float acceleration;
    [SerializeField] float deceleration;
    [SerializeField] float airControlDeceleration;
    [SerializeField] float jumpForce;
    [SerializeField] float useDistance;
    [SerializeField] LayerMask groundLayer;
    public bool isGrounded;

    private Vector3 currentVelocity = Vector3.zero;

    /// <summary>
    /// Filled by the downward raycast in OnSlope and read by HandleMovement for the surface normal.
    /// </summary>
    private RaycastHit _slopeHit;
    /// <summary>
    /// Extra ray length beyond half the collider height. It is 0.4 while grounded and 0 after a
    /// jump or on leaving ground. With height 2 the ray is 1.4 when grounded and 1.0 otherwise.
    /// </summary>
    private float _slopeRayLength;
    /// <summary>
    /// Refilled while grounded and counted down in the air, so a jump is allowed while it is
    /// positive. A negative value means the player has been airborne longer than the window, which
    /// gates the landing sound.
    /// </summary>
    private float _coyoteTimeTimer;
    private float _lastJumpTime;
    private float _moveTime;

    [SerializeField] CapsuleCollider coll;
    [SerializeField] Rigidbody rBody;
    [SerializeField] RespawnTracker respawnTracker;
    [SerializeField] GameObject cam;
    [SerializeField] CameraController cameraController;

    PlayerInputController inputController;
    internal InputAction moveInputAction;
    internal InputAction jumpInputAction;
    internal InputAction changeDimensionInputAction;
    internal InputAction useInputAction;
    internal InputAction downInputAction;

    //used to adjust air control
    [SerializeField] float airControlDuration;
    private float _airControlTimer;
    /// <summary>
    /// Captured in Start and written back to airControlSpeed when the air control timer runs out.
    /// </summary>
    private float _airControlSpeedOrig;

    /// <summary>
    /// The timer restores airControlSpeed only while this is true; touching ground tagged "Speed
    /// Boost" sets it false.
    /// </summary>
    public bool stopAirControlChange;

    [SerializeField] PlayerSoundController soundController;
    [SerializeField] DimensionManager dimensionManager;

    public bool IsReverseGravity;
    //flags to preserve walk direction in reverse gravity
    public bool Xflipped;
    public bool Zflipped;

    /// <summary>
    /// False while inside a DimensionBox trigger, which blocks dimension changes.
    /// </summary>
    bool canChangeDimension = true;

    [SerializeField]
    ScreenTransition screenTransition;

    [SerializeField]
    GameObject groundPositionTracker;

    /// <summary>
    /// Subscribes to the transition events once per instance, so the handlers exist before
    /// RequestDeathSequence enables the transition.
    /// </summary>
    private void Awake() {
        inputController = new PlayerInputController();
        inputController.Disable();

        // We want to disable the camera input so that the player can't look around while we're fading in/out.
        cameraController.inputController.Disable();

        // Set up our event handlers
        screenTransition.OnStart += OnTransitionStart;
        screenTransition.OnUpdateFadeIn += OnTransitionUpdateFadeIn;
        screenTransition.OnFinishFadeIn += OnTransitionFinishFadeIn;
        screenTransition.OnFinishFadeOut += OnTransitionFinishFadeOut;
    }

    private void Start() {
        _airControlSpeedOrig = airControlSpeed;
    }

    /// <summary>
    /// Runs after Awake, so inputController exists. Move and Down are polled each step, while Jump,
    /// ChangeDimension and Use fire callbacks.
    /// </summary>
    private void OnEnable()
    {
        moveInputAction = inputController.Core.Move;
        moveInputAction.Enable();

        jumpInputAction = inputController.Core.Jump;
        jumpInputAction.Enable();
        jumpInputAction.performed += Jump;

        changeDimensionInputAction = inputController.Core.ChangeDimension;
        changeDimensionInputAction.Enable();
        changeDimensionInputAction.performed += ChangeDimension;

        useInputAction = inputController.Interact.Use;
        useInputAction.Enable();
        useInputAction.performed += Use;

        downInputAction = inputController.Core.Down;
        downInputAction.Enable();
    }

    /// <summary>
    /// Unhooks the callbacks added in OnEnable, so re-enabling the component does not subscribe
    /// them twice.
    /// </summary>
    private void OnDisable()
    {
        inputController.Disable();
        jumpInputAction.performed -= Jump;
        changeDimensionInputAction.performed -= ChangeDimension;
        useInputAction.performed -= Use;
    }

    /// <summary>
    /// Editor-time refill of references; cam must already be assigned for the camera controller
    /// lookup to succeed.
    /// </summary>
    void OnValidate()
    {
        coll = GetComponent<CapsuleCollider>();
        rBody = GetComponent<Rigidbody>();
        respawnTracker = GetComponent<RespawnTracker>();
        cameraController = cam.GetComponent<CameraController>();
        soundController = FindFirstObjectByType<PlayerSoundController>();
        dimensionManager = FindFirstObjectByType<DimensionManager>();
        screenTransition = FindFirstObjectByType<ScreenTransition>();
    }

    public ActionList acList = new ActionList(1, false);

    void Update()
    {
        acList.Update( Time.deltaTime );
        HandleCoyoteTime();
        HandleAirControlTimer();
        HandleWalkSound();
    }
    /// <summary>
    /// Movement runs first, then the constant upward push that acts as gravity while
    /// IsReverseGravity is set.
    /// </summary>
    void FixedUpdate()
    {
        HandleMovement();
        if (IsReverseGravity)
        {
            rBody.AddForce(Vector3.up * ReverseGravSpeed, ForceMode.Force);
        }
    }

    bool isFreecam = false;
    public float ReverseGravSpeed = 4;
    /// <summary>
    /// Zeroes the velocity so each mode starts from rest, and returns the new state.
    /// </summary>
    public bool ToggleFreecam() {
        isFreecam = !isFreecam;
        rBody.velocity = Vector3.zero;
        return isFreecam;
    }

    void HandleCoyoteTime()
    {
        if (isGrounded)
        {
            _coyoteTimeTimer = coyoteTimeDuration;
            return;
        }

        _coyoteTimeTimer -= Time.deltaTime;
    }

    /// <summary>
    /// Does nothing once the timer is at or below zero. The restore runs only on the tick that
    /// crosses zero, for example after about 63 frames of 0.016 s with a duration of 1.
    /// </summary>
    void HandleAirControlTimer()
    {
        if (_airControlTimer <= 0)
            return;
        _airControlTimer -= Time.deltaTime;
        if(_airControlTimer <= 0 && stopAirControlChange)
        {
            airControlSpeed = _airControlSpeedOrig;
        }
    }

    /// <summary>
    /// Restarts the countdown; the restore of airControlSpeed happens only when it next runs out.
    /// </summary>
    public void StartAirControlTimer()
    {
        _airControlTimer = airControlDuration;
    }

    internal void HandleMovement()
    {
        // Camera forward and right are flattened and renormalized, so pitching the view does not
        // change ground speed. The combined input is normalized, so diagonal input is not faster.
        Vector3 forward = cam.transform.forward;
        forward.y = 0;
        forward = forward.normalized;

        Vector3 right = cam.transform.right;
        right.y = 0;
        right = right.normalized;

        Vector2 input = moveInputAction.ReadValue<Vector2>();
        Vector3 moveDirection = (input.x * right + input.y * forward).normalized;

        // Clears the stored velocity so that acceleration restarts from zero after running into a
        // steep surface.
        if (IsOnSteepSlope(moveDirection))
        {
            currentVelocity = Vector3.zero;
        }

        if (!IsReverseGravity)
        {
            // Apply additional downward force for faster falling
            if (rBody.velocity.y < 0)
            {
                // Adds 1.25 times gravity while falling. With gravity -9.81 and a fixed step of
                // 0.02 this is about -0.245 m/s per step, on top of Rigidbody gravity when that is
                // enabled.
                rBody.velocity += 1.25f * Physics.gravity.y * Time.fixedDeltaTime * Vector3.up;
            }
        }
        else
        {
            // Apply additional upward force for faster upward movement
            if (rBody.velocity.y > 0)
            {
                // In reversed gravity the same kick, pointing up, is applied while moving up, which is
                // the "falling" direction there. It is only added on top of the gravity-like force
                // that FixedUpdate applies with ReverseGravSpeed.
                rBody.velocity -= 1.25f * Physics.gravity.y * Time.fixedDeltaTime * Vector3.up;
            }
        }

        // With moveSpeed 6 on a floor of static friction 0.5 the target is 3. Airborne speed
        // ignores friction.
        float targetSpeed = isGrounded ? moveSpeed * groundFriction : airControlSpeed;

        // On a walkable incline the direction follows the surface, and gravity is switched off so
        // the player does not slide. While grounded, a push into the surface keeps the player
        // attached; off a slope, gravity is restored.
        if (OnSlope())
        {
            moveDirection = Vector3.ProjectOnPlane(moveDirection, _slopeHit.normal).normalized;
            if (isGrounded)
            {
                rBody.AddForce(-_slopeHit.normal * slopeForce, ForceMode.Acceleration);
            }
            else
            {
                moveDirection = Vector3.ProjectOnPlane(moveDirection, _slopeHit.normal).normalized;
            }
            rBody.useGravity = false;
        }
        else
        {
            rBody.useGravity = true;
        }

        // MoveTowards changes velocity by at most rate × dt per step. With acceleration 20 and dt
        // 0.02 that is 0.4 m/s on the ground and 0.2 m/s for sideways air input. Forward or back
        // air input uses airControlDeceleration, and diagonal input applies both.
        if (moveDirection.magnitude > 0)
        {
            if (!isGrounded)
            {
                // Apply different deceleration for air control
                if (input.y != 0)
                {
                    currentVelocity = Vector3.MoveTowards(currentVelocity, moveDirection * targetSpeed, airControlDeceleration * Time.fixedDeltaTime);
                }
                if (input.x != 0)
                {
                    currentVelocity = Vector3.MoveTowards(currentVelocity, moveDirection * targetSpeed, acceleration/2 * Time.fixedDeltaTime);
                }
            }
            else
            {
                currentVelocity = Vector3.MoveTowards(currentVelocity, moveDirection * targetSpeed, acceleration * Time.fixedDeltaTime);
            }
        }
        else if (isGrounded)
        {
            // No input on the ground eases the velocity to a stop.
            currentVelocity = Vector3.MoveTowards(currentVelocity, Vector3.zero, deceleration * Time.fixedDeltaTime);
        }
        else if (!isGrounded)
        {
            // No input in the air adopts the Rigidbody's own velocity, so momentum carries and the
            // stored value does not fight the physics.
            currentVelocity = rBody.velocity;
        }

        if (IsOnSteepSlope(moveDirection))
        {
            currentVelocity = Vector3.zero;
        }

        // Only x and z are written, so the vertical speed stays with gravity, jumps and the extra
        // fall force.
        rBody.velocity = new Vector3(currentVelocity.x, rBody.velocity.y, currentVelocity.z);

        // Overrides the result above. Horizontal speed is kept, while speeds over 20 reset to
        // zero, jump and down add ±3 vertical, and the total is scaled by 5. A horizontal speed of
        // 4 with jump held becomes 20 horizontal and 15 up.
        if(isFreecam)
        {
            rBody.useGravity = false;
            currentVelocity.y = 0;
            float oldMagnitude = currentVelocity.magnitude;
            if(oldMagnitude > 20)
            {
                currentVelocity = Vector3.zero;
                Debug.Log("Shadwo Realm Prevented");
            }
            currentVelocity = currentVelocity.normalized * oldMagnitude;
            if (jumpInputAction.IsPressed())
            {
                currentVelocity.y += 3;
            }
            if (downInputAction.IsPressed())
            {
                currentVelocity.y -= 3;
            }
            rBody.velocity = currentVelocity * 5;
        }
    }

    /// <summary>
    /// Casts 1 unit from the transform position along the move direction, and reports true if the
    /// ground-layer surface hit is steeper than maxSlopeAngle.
    /// </summary>
    private bool IsOnSteepSlope(Vector3 moveDirection)
    {
        if (Physics.Raycast(transform.position, moveDirection, out RaycastHit hit, 1f, groundLayer))
        {
            float angle = Vector3.Angle(hit.normal, Vector3.up);
            return angle > maxSlopeAngle;
        }
        return false;
    }

    /// <summary>
    /// Flat ground at 0° returns false, so gravity stays on there. Red debug rays show a hit and
    /// blue ones show a miss.
    /// </summary>
    private bool OnSlope()
    {
        Vector3 playerPosition = transform.position;
        float rayLength = (coll.height / 2) + _slopeRayLength;
        if (Physics.Raycast(playerPosition, Vector3.down, out _slopeHit, rayLength, groundLayer))
        {
            Debug.DrawRay(playerPosition, Vector3.down * rayLength, Color.red, 0.1f);
            float angle = Vector3.Angle(_slopeHit.normal, Vector3.up);
            return angle > 0 && angle <= maxSlopeAngle;
        }
        
        Debug.DrawRay(playerPosition, Vector3.down * rayLength, Color.blue, 0.1f);
        return false;
    }

    /// <summary>
    /// Clearing the ray extension stops slope detection from reaching the ground right after
    /// takeoff. Presses within coyoteTimeDuration of the last jump are ignored, so the coyote
    /// window cannot give a second jump. Vertical speed is set rather than added, and is negated
    /// under reverse gravity. The sound plays only when grounded, so coyote jumps are silent.
    /// </summary>
    void Jump(InputAction.CallbackContext callbackContext)
    {
        _slopeRayLength = 0f; // Reset the slope ray length when jumping
        if (_lastJumpTime + coyoteTimeDuration > Time.time)
            return;
        if (isGrounded || _coyoteTimeTimer > 0)
        {
            if (!IsReverseGravity)
            {
                rBody.velocity = new Vector3(rBody.velocity.x, jumpForce, rBody.velocity.z);
            }
            else
            {
                rBody.velocity = new Vector3(rBody.velocity.x, -jumpForce, rBody.velocity.z);
            }
            _lastJumpTime = Time.time;
        }
        if (!isGrounded)
            return;
        soundController.PlayAnyJumpSound();
    }


    /// <summary>
    /// Casts against all layers and looks only at the first collider hit.
    /// </summary>
    void Use(InputAction.CallbackContext callbackContext)
    {
        // Perform a raycast from the player's position in the direction the camera is facing
        if (Physics.Raycast(new Ray(cam.transform.position, cam.transform.forward), out RaycastHit hit, useDistance))
        {
            if (hit.collider.gameObject.TryGetComponent(out IInteractableObject interactable))
            {
                // We hit an interactable object, so we call the OnInteract method
                interactable.OnInteract(hit, this);
            }
        }
    }

    void ChangeDimension(InputAction.CallbackContext callbackContext)
    {
        // Time.deltaTime is zero when Time.timeScale is 0, and dimension changes are ignored then.
        if (Time.deltaTime == 0)
            return;
        if (!canChangeDimension)
            return;
        dimensionManager.RequestTransition();
    }

    public void RequestDeathSequence()
    {
        // The enabled flag also serves as an in-progress guard, so repeated deaths during a
        // transition play no extra sound.
        if (screenTransition.enabled)
            return;

        soundController.PlayAnyDeathSound();
        screenTransition.enabled = true; // Enabling the screen transition will start the trigger our transition callbacks
    }

    private void OnTransitionStart()
    {
        // Disable the player's input
        inputController.Disable();
    }

    private void OnTransitionUpdateFadeIn()
    {
        // Set the look coefficient to the inverse of the screen transition's opacity
        cameraController.LookCoefficient = screenTransition.InverseOpacity;
    }

    private void OnTransitionFinishFadeIn()
    {
        // Disable the camera controller's input so that the player can't look around while it's opaque
        cameraController.inputController.Disable();

        // Respawning while the screen is fully covered hides the jump in position.
        respawnTracker.Respawn();
    }

    private void OnTransitionFinishFadeOut()
    {
        // Re-enable the player's input
        inputController.Enable();
        // Re-enable the camera controller's input
        cameraController.inputController.Enable();
        // Reset the look coefficient
        cameraController.LookCoefficient = screenTransition.InverseOpacity;
    }

    /// <summary>
    /// The mask test shifts 1 by the layer index, so layer 8 gives 256, and a nonzero AND means
    /// that layer is in groundLayer.
    /// </summary>
    void OnCollisionStay(Collision collision)
    {
        if (((1 << collision.gameObject.layer) & groundLayer) != 0) // Check if the collided object is on the ground layer
        {
            if (collision.gameObject.tag == "Speed Boost")
            {
                stopAirControlChange = false;
            }
            foreach (ContactPoint contact in collision.contacts)
            {
                float angle = Vector3.Angle(contact.normal, Vector3.up);

                // Contacts on the head side of groundPositionTracker are skipped, so walls or
                // ceilings touched there do not ground the player. That is above the tracker
                // normally and below it under reverse gravity.
                if (IsReverseGravity)
                {
                    if (contact.point.y < groundPositionTracker.transform.position.y)
                    { continue; }
                }
                else
                {
                    if (contact.point.y > groundPositionTracker.transform.position.y)

                    { continue; }
                }

                // Taking the angle modulo 180 maps a downward-facing normal at 180° to 0, so
                // ceilings can ground the player under reverse gravity, while 170° still fails.
                if (angle % 180 <= maxSlopeAngle)
                {
                    // The landing sound plays only after an airborne time longer than the coyote
                    // window.
                    if (!isGrounded && _coyoteTimeTimer < 0)
                    {
                        Debug.Log("Landed");
                        soundController.PlayAnyLandSound();
                    }
                    _slopeRayLength = 0.4f;
                    isGrounded = true;
                    var floor = collision.gameObject.GetComponent<BoxCollider>();
                    groundFriction = floor ? floor.material.staticFriction : 1f;
                    // The first qualifying contact decides, and the rest are skipped.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Leaving any ground-layer collider clears the flag; a remaining ground contact sets it again
    /// on its next OnCollisionStay.
    /// </summary>
    void OnCollisionExit(Collision collision)
    {
        if (((1 << collision.gameObject.layer) & groundLayer) != 0) // Check if the collided object is on the ground layer
        {
            Debug.Log("In air");
            _slopeRayLength = 0f;
            isGrounded = false;
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.TryGetComponent(out DimensionBox _))
        {
            canChangeDimension = false;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.TryGetComponent(out DimensionBox _))
        {
            canChangeDimension = true;
        }
    }
    public Vector2 GetMoveInputValue()
    {
        return moveInputAction.ReadValue<Vector2>();
    }

    public bool IsGrounded()
    {
        return isGrounded;
    }

    /// <summary>
    /// The timer starts at 0, so the first frame of input plays a step at once, followed by one
    /// every 0.61 s while input is held. Releasing input resets the timer, so the next press steps
    /// immediately.
    /// </summary>
    void HandleWalkSound()
    {
        if (GetMoveInputValue().magnitude <= 0)
        {
            _moveTime = 0f;
            return;
        }


        _moveTime -= Time.deltaTime;
        if (_moveTime > 0f)
        {
            return;
        }

        soundController.PlayAnyWalkSound();
        _moveTime = 0.61f;
    }

    public GameObject getCamera()
    {
        return cam;
    }
}
