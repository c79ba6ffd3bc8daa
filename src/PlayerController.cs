/*
 * Drives the player from input each physics step: mana regeneration, gravity toggling, turning
 * toward the cursor's point on the floor, movement forces, and animator speeds. In the normal
 * perspective, movement uses the XZ plane. When FlipManager is flipped, world +Z acts as up, and
 * levitation and buffered jumps with coyote time push along it. When ObjectSpawner reports a
 * spawn, the player is moved to the entry portal at the end of that frame. Disabling the component
 * restores the normal perspective.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerController : MonoBehaviour
{
    private PlayerInput playerInput;
    private InputAction moveDirection;
    private InputAction mousePosition;
    private InputAction levitate;
    private InputAction jump;
    /// <summary>
    /// Stored so OnDestroy can remove exactly the delegate instances that Start added.
    /// </summary>
    private Action<InputAction.CallbackContext> onJump;
    private Action<InputAction.CallbackContext> onLevitate;
    private Action<InputAction.CallbackContext> onLevitateEnd;
    private Rigidbody rb;
    private Gravity gravity;
    [HideInInspector] public Animator animator;

    /// <summary>
    /// Current mana, read by ManaFill; regenerates toward PlayerData.mana and drops by one each
    /// flipped step while levitating.
    /// </summary>
    [HideInInspector] public float mana;
    private bool applyLevitation;
    /// <summary>
    /// Physics steps of jump force still to apply; a jump sets it to 10.
    /// </summary>
    private int applyJump = 0;
    /// <summary>
    /// Steps a jump press stays usable; set to 7 by the Jump action.
    /// </summary>
    private int jumpBuffer = 0;

    // Allows jumps with the "Character Controller" feel
    private int coyote = 0;
    /// <summary>
    /// Layers that the cursor ray must hit to produce a look target.
    /// </summary>
    [SerializeField] private LayerMask floorMask;

    private DataManager dataManager;

    private void Awake()
    {
        playerInput = GetComponent<PlayerInput>();
        moveDirection = playerInput.actions["Movement"];
        mousePosition = playerInput.actions["MousePosition"];
        levitate = playerInput.actions["Levitate"];
        jump = playerInput.actions["Jump"];
    }

    private void OnEnable()
    {
        ObjectSpawner.OnSpawned += MovePlayerWrapper;
        levitate.Enable();
        jump.Enable();
    }

    private void OnDisable()
    {
        ObjectSpawner.OnSpawned -= MovePlayerWrapper;
        levitate.Disable();
        jump.Disable();
        // Restores the normal perspective so FlipManager is not left flipped once the player stops
        // running.
        FlipManager.Flip(Perspective.Normal);
    }

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        animator = GetComponent<Animator>();
        gravity = GetComponent<Gravity>();
        dataManager = DataManager.Instance;
        // Start expects PlayerData already loaded; mana starts full.
        mana = dataManager.PlayerData.mana;

        // A press only arms the buffer, so a press up to 7 steps before landing still jumps.
        jump.performed += onJump = _ => jumpBuffer = 7;
        levitate.performed += onLevitate = _ => applyLevitation = true;
        // Levitation stays on from the press until release.
        levitate.canceled += onLevitateEnd = _ => applyLevitation = false;
    }

    /// <summary>
    /// The actions asset outlives the scene, so the handlers go with this object.
    /// </summary>
    private void OnDestroy()
    {
        jump.performed -= onJump;
        levitate.performed -= onLevitate;
        levitate.canceled -= onLevitateEnd;
    }

    /* FixedUpdate.. 
    * Update force to move of player
    * Update Left anf Right rotation of player
    */
    void FixedUpdate()
    {
        float maxMana = dataManager.PlayerData.mana;
        if (dataManager.PlayerOptions.difficulty == Difficulty.peaceful) mana = maxMana;
        bool isGrounded = IsGrounded();

        bool isMoving = moveDirection.ReadValue<Vector2>().magnitude > 0;
        // Mana gains 0.5 per step when grounded and 0.1 when airborne in the normal perspective;
        // it gains nothing while airborne and flipped.
        if (isGrounded && mana < maxMana) mana += 0.5f;
        else if (!FlipManager.flipped && mana < maxMana) mana += 0.1f;

        // Gravity is off only while grounded with movement input, and on in every other case.
        gravity.applyGravity = !(isGrounded && isMoving);

        // Refreshing to 10 while grounded and not mid-jump lets a jump start within 10 steps after
        // leaving the ground.
        if (isGrounded && applyJump == 0) coyote = 10;

        // A cursor ray that misses the floor yields Vector3.one, which is non-zero and still
        // rotates the player.
        Vector3 lookDir = GetLookDirection(transform.position);

        // Rotate player
        if (lookDir != Vector3.zero)
        {
            Vector3 appliedLookDir;
            Vector3 upwards;

            // Normal view turns about world up in the XZ plane; the flipped view keeps only the x
            // component and uses +Z as up, matching the flipped gravity axis.
            if (!FlipManager.flipped)
            {
                appliedLookDir = new Vector3(lookDir.x, 0, lookDir.z);
                upwards = Vector3.up;
            }
            else
            {
                appliedLookDir = new Vector3(lookDir.x, 0, 0);
                upwards = Vector3.forward;
            }

            Quaternion rotation = Quaternion.LookRotation(appliedLookDir, upwards);
            // Each step covers 30% of the remaining angle, so turning eases in rather than
            // snapping.
            rb.rotation = Quaternion.Slerp(rb.rotation, rotation, 0.3f);
        }

        float moveSpeed = 1.2f;
        ForceMode forceMode = ForceMode.Force;

        float inputX = moveDirection.ReadValue<Vector2>().x;
        float inputY = moveDirection.ReadValue<Vector2>().y;

        if (dataManager.PlayerData == null) return;
        float moveForce = dataManager.PlayerData.movement;

        if (!FlipManager.flipped)
        {
            // Normalizing makes force independent of stick magnitude and diagonals no stronger;
            // zero input normalizes to zero and adds no force.
            rb.AddForce(moveForce * moveSpeed * (Vector3.right * inputX + Vector3.forward * inputY).normalized, forceMode);
        }
        else
        {
            rb.AddForce(moveForce * moveSpeed * (Vector3.right * inputX).normalized, forceMode);
            if (applyLevitation && mana > 0)
            {
                mana--;
                // Example: levitation 10 pushes 30 along +Z each step while mana lasts.
                rb.AddForce(dataManager.PlayerData.levitation * 3f * Vector3.forward, forceMode);
            }
            // Consuming the buffer and coyote together means one press starts one jump.
            if (jumpBuffer > 0 && (isGrounded || coyote > 0))
            {
                applyJump = 10;
                jumpBuffer = 0;
                coyote = 0;
            }
            if (applyJump > 0)
            {
                // The jump is spread over 10 steps, each adding jump × 5 along +Z.
                rb.AddForce(dataManager.PlayerData.jump * 5f * Vector3.forward, forceMode);
                applyJump--;
            }
        }
        // Both count down every step, including past zero; only a value above 0 arms a jump.
        jumpBuffer--;
        coyote--;

        // Airborne in the flipped view, the animator gets zero speeds.
        if (!FlipManager.flipped || isGrounded)
        {
            Vector2 lookAngle = GetAnimationDirection();

            animator.SetFloat("SpeedX", lookAngle.x);
            animator.SetFloat("SpeedY", lookAngle.y);
        }
        else
        {
            animator.SetFloat("SpeedX", 0f);
            animator.SetFloat("SpeedY", 0f);
        }
    }

    public Vector3 GetLookDirection(Vector3 start)
    {
        Camera camera = FindObjectOfType<Camera>();
        Vector2 mousePos = mousePosition.ReadValue<Vector2>();
        // A point on the near clip plane under the cursor gives the camera-to-cursor direction for
        // the ray.
        Vector3 mouseWorldPos = camera.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, camera.nearClipPlane));

        if (Physics.Raycast(new Ray(camera.transform.position, Utils.Direction(camera.transform.position, mouseWorldPos)), out var hit, Mathf.Infinity, floorMask))
        {
            return Utils.Direction(start, hit.point);
        }
        else
        {
            return Vector3.one;
        }
    }

    private bool IsGrounded()
    {
        // Starts 0.2 along +Z and casts 0.6 toward -Z, reaching about 0.4 past the position; in
        // the flipped view this is downward. Only hits tagged MeshDisplay or Object count as
        // ground.
        Ray ray = new Ray(transform.position + 0.2f * Vector3.forward, Vector3.back);
        if (Physics.Raycast(ray, out var hit, 0.6f))
        {
            if (hit.collider.CompareTag("MeshDisplay") || hit.collider.CompareTag("Object"))
            { return true; }
            else
            { return false; }
        }
        else
        {
            return false;
        }
    }

    private Vector2 GetAnimationDirection()
    {
        // Below 0.5 speed, the animator is told the player is still.
        if (rb.velocity.magnitude < 0.5f)
        {
            return Vector2.zero;
        }
        // Removes the player's yaw from the velocity to get it in local terms; moving straight
        // ahead gives (0, 1), and strafing right gives (1, 0).
        float angle = Mathf.Atan2(transform.forward.x, transform.forward.z) * Mathf.Rad2Deg;
        Vector3 newDir = Quaternion.Euler(0, -angle, 0) * rb.velocity;
        return new Vector2(newDir.x, newDir.z).normalized;
    }

    private void MovePlayerWrapper()
    {
        // Reads the entry position when the spawn event fires and applies it at the end of that
        // frame.
        StartCoroutine(MovePlayer(ObjectSpawner.entryPortalPosition));
    }

    // Wait for end of frame to move player
    IEnumerator MovePlayer(Vector3 position)
    {
        yield return new WaitForEndOfFrame();
        rb.position = position;
    }
}
