/*
 * Drives a first-person character each frame: it reads input through the InputManager singleton,
 * moves a CharacterController relative to the main camera, and swaps Cinemachine noise profiles
 * for head bob and landing. While canMove is set, Update runs HandleMovement, Crouch,
 * HandleFootsteps, Land and HeadBolb in that order, and HandleMovement in turn calls Sprint,
 * ApplyGravity, Jump and Speed, which share the isIdle, isSprinting, velocity and playerSpeed
 * fields. Grounding, footstep and landing checks cast downward from the camera position and skip
 * the "player" layer, while slope checks cast from the transform. Crouching runs as a coroutine
 * that lerps controller height, center and the "follow" child over timeToCrouch. Land raises
 * noiseLandBool after a long fall, and HeadBolb clears it once a second has passed.
 */
using Cinemachine;
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;

public class playerController : MonoBehaviour
{
    [Header("Functional Options")]
    [SerializeField] private bool canMove = true;
    [SerializeField] private bool canSprint = true;
    [SerializeField] private bool canJump = true;
    [SerializeField] private bool canCrouch = true;
    [SerializeField] private bool canGravity = true;

    [SerializeField] private bool canHeadBob = true;
    [SerializeField] private bool canFootSteps = true;
    [SerializeField] private bool canLand = true;
    [SerializeField] private bool WillSlideOnSlope = true;
    [Header("Control Option")]
    [SerializeField] private bool isIdle;
    [SerializeField] private bool isMoving;
    [SerializeField] private bool isSprinting;
    [SerializeField] private bool isJumping;
    [SerializeField] private bool isCrouching;
    [SerializeField] private bool isSloping;
    [SerializeField] private bool isLanding;



    [Header("gravity")]
    [SerializeField] public float jumpForce = 2f;
    /// <summary>
    /// gravity is the downward speed that velocity.y approaches while airborne, not an
    /// acceleration.
    /// </summary>
    [SerializeField] public float gravity = 9.81f;
    /// <summary>
    /// Lerp rate for velocity.y; Jump overwrites it with 0.3 or 0.4 and it keeps that value until
    /// the next jump.
    /// </summary>
    [SerializeField] public float gravityLerpSpeed = 0.5f;
    [SerializeField] public float targetGravity;
    [Header("Look parameter")]
    [SerializeField] private float playerSpeed = 4f;
    [SerializeField] private float sprintSpeed = 8f;
    [SerializeField] private float walkSpeed = 4f;
    [SerializeField] private float crouchSpeed = 2f;
    [Space]
    [SerializeField] private float slopeNormalSpeed = 1f;
    [SerializeField] private float slopeBigSpeed = 3f;
    [Space]
    [Header("Crouch parameter")]
    [SerializeField] private float crouchHeight = .5f;
    [SerializeField] private float standinghHeight = 2f;
    [SerializeField] private float timeToCrouch = 0.25f;
    [SerializeField] private Vector3 crouchingCenter = new Vector3(0, 0.5f, 0);
    [SerializeField] private Vector3 standingCenter = new Vector3(0, 1f, 0);
    [SerializeField] private float slopeSpeed;
    /// <summary>
    /// Local positions read from child transforms in Start; the "follow" child is lerped between
    /// them when crouching.
    /// </summary>
    private Vector3 cameraStartPos;
    private Vector3 cameraTargetPos;
    /// <summary>
    /// Blocks a second crouch coroutine from starting while one is still running.
    /// </summary>
    private bool duringCrouchAnimation;

    [Header("Footstep parameter")]
    [SerializeField] private float baseStepSpeed = 0.5f;
    [SerializeField] private float crouchStepMultiplier = 1.5f;
    [SerializeField] private float sprintStepMultiplier = .6f;
    [SerializeField] private AudioSource footstopAudioSource;
    [SerializeField] private AudioClip[] woodClips;
    [SerializeField] private AudioClip[] metalClips;
    [SerializeField] private AudioClip[] grassClips;
    [SerializeField] private AudioClip[] defaultClips;
    private float footstepTimer;
    /// <summary>
    /// Seconds between footsteps, with crouch checked before sprint; with the defaults crouching
    /// gives 0.5 * 1.5 = 0.75, sprinting 0.5 * 0.6 = 0.3 and walking 0.5.
    /// </summary>
    private float GetCurrentOffset => isCrouching ? baseStepSpeed * crouchStepMultiplier
        : isSprinting ? baseStepSpeed * sprintStepMultiplier : baseStepSpeed;
    private Vector3 slopeMoveDirection = Vector3.zero;
    /// <summary>
    /// Only the y part is ever changed (by Jump and ApplyGravity), and it is added to every Move
    /// call.
    /// </summary>
    private Vector3 velocity = Vector3.zero;
    [Header("Noises Pamrameter")]
    public NoiseSettings noiseIdle;
    public NoiseSettings noiseWalk, noiseSprint, noiseCrouch, noiseLand;


    /// <summary>
    /// Static, so every playerController instance shares these two timers.
    /// </summary>
    private static float fallTimer = 0f;
    private static float landAnimation = 0f;
    private bool noiseLandBool = false;

    private CharacterController controller;
    private InputManager inputManager;
    private CinemachinePOVextension POVextension;
    private CinemachineVirtualCamera virtualCamera;
    private Transform cameraTransform;
    /// <summary>
    /// Needs children named "cameraStartPos", "cameraTargetPos" and "follow", and a scene object
    /// "CM vcamFps" carrying both Cinemachine components; Find returns null otherwise and later
    /// calls throw. InputManager.Instance must already be set by that object's Awake.
    /// </summary>
    void Start()
    {
        controller = GetComponent<CharacterController>();
        inputManager = InputManager.Instance;
        cameraTransform = Camera.main.transform;
        cameraStartPos = transform.Find("cameraStartPos").localPosition;
        cameraTargetPos = transform.Find("cameraTargetPos").localPosition;

        POVextension = GameObject.Find("CM vcamFps").GetComponent<CinemachinePOVextension>();

        virtualCamera = GameObject.Find("CM vcamFps").GetComponent<CinemachineVirtualCamera>();



    }

    // Update is called once per frame
    void Update()
    {
        // With canMove off none of the per-frame methods run, so velocity and the noise profile
        // keep their last values.
        if (canMove)
        {
            HandleMovement();
            Crouch();
            HandleFootsteps();
            Land();
            HeadBolb();
        }
    }


    private void HandleMovement()
    {
        // isMoving and isIdle are opposite readings of the same input magnitude, and both are
        // written before Sprint, which clears sprinting only when isIdle is set.
        if (inputManager.GetPlayerMovement().magnitude > 0 || inputManager.GetPlayerMovement().magnitude < 0)
        {
            isMoving = true;
        }
        else
        {
            isMoving = false;
        }


        if (inputManager.GetPlayerMovement().magnitude == 0)
        {
            isIdle = true;
        }
        else
        {
            isIdle = false;
        }


        Sprint();
        // Read value from "Movement" action
        var readValue = inputManager.GetPlayerMovement();
        // Assigning Read value to new x and y variable
        float x = readValue.x;
        // The input's y axis becomes forward movement (z) relative to the camera.
        float y = readValue.y;

        // Make a movement direction Vector 3 based off the x,y values                              
        Vector3 moveDirection = new Vector3(x, 0, y);


        // Transform it's direction based off where the camera is facing
        moveDirection = cameraTransform.forward * moveDirection.z + cameraTransform.right * moveDirection.x;

        // Make it so player can't go up - this is for slope and we want normal movement to be behind
        moveDirection.y = 0f;


        // Gravity runs before Jump, so on a jump frame the new velocity.y reaches Move without
        // being lerped down first.
        ApplyGravity();



        // On a steep or tagged slope, an extra Move pushes along the surface normal, whose
        // horizontal part points downhill; for example, a 50 degree slope with slopeSpeed 3 gives
        // about 3 * sin(50) = 2.3 units per second downhill. The regular Move below still runs in
        // the same frame.
        if (IsOnSlope() && WillSlideOnSlope)
        {


            Jump();
            slopeMoveDirection = GetSlopeDirection() * slopeSpeed;

            controller.Move((slopeMoveDirection + velocity) * Time.deltaTime);
        }
        else
        {
            // Off a slope the slide is switched off by zeroing slopeSpeed.
            isSloping = false;
            slopeSpeed = 0f;

        }


        // Jump is also called in the slope branch; on a jump frame this second call writes the
        // same values again.
        Jump();
        Speed();



        // Actual move function
        controller.Move((moveDirection * playerSpeed + velocity) * Time.deltaTime);


        // View movement
        Vector2 mouseMovement = inputManager.GetMouseDelta();

        // Make out mouse value a 3d vector instead of 2d ~~~ Vector2 -> Vector 3
        Vector3 rotateValue = new Vector3(0, mouseMovement.x, 0);

        // Make sure we are rotating all character object
        if (rotateValue != Vector3.zero)
        {
            // Yaws the whole body by the mouse x delta, scaled by the POV extension's
            // verticalSpeed.
            transform.Rotate(rotateValue * Time.deltaTime * POVextension.verticalSpeed);
        }

    }



    private void CheckMoveSlope(ref Vector3 moveDirection)
    {

        Vector3 cameraDirection = cameraTransform.forward;
        Vector3 slopeDirection = GetSlopeDirection();

        if (Mathf.Sign(cameraDirection.x) != Mathf.Sign(slopeDirection.x) && cameraDirection.z == Mathf.Sign(slopeDirection.z))
        {
            Debug.Log("Good");
            moveDirection = moveDirection * 3;
        }
    }

    /// <summary>
    /// Casts half the controller height down from the transform. A "slope" tag counts whatever the
    /// angle; otherwise the normal must tilt past slopeLimit (with a limit of 45, a 50 degree hit
    /// returns true). It also writes slopeSpeed and isSloping, so calling it from Crouch updates
    /// them too.
    /// </summary>
    private bool IsOnSlope()
    {
        if (Physics.Raycast(transform.position, Vector3.down, out RaycastHit hit, (controller.height * .5f)))
        {
            if (hit.transform.CompareTag("slope"))
            {
                slopeSpeed = slopeNormalSpeed;
                isSloping = true;
                return true;
            }

            float angle = Vector3.Angle(hit.normal, Vector3.up);
            if (angle > controller.slopeLimit)
            {
                slopeSpeed = slopeBigSpeed;
                isSloping = true;
            }

            return angle > controller.slopeLimit;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns the ground normal below, or straight up when the ray misses.
    /// </summary>
    private Vector3 GetSlopeDirection()
    {
        if (Physics.Raycast(transform.position, Vector3.down, out RaycastHit hit, (controller.height * .5f)))
        {
            return hit.normal;
        }
        else
        {
            return Vector3.up;
        }
    }


    /// <summary>
    /// The checks run in order, so a later match replaces an earlier one in the same frame: walk is
    /// set first, then sprint or crouch overrides it. All of them are skipped while the landing
    /// profile is active.
    /// </summary>
    public void HeadBolb()
    {
        if (canHeadBob)
        {
            if (isMoving && canMove && !noiseLandBool)
            {
                virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_NoiseProfile = noiseWalk;

            }


            if (isIdle && !isMoving && canMove && !noiseLandBool)
            {
                virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_NoiseProfile = noiseIdle;



            }

            if (isSprinting && canSprint && isMoving && canMove && !noiseLandBool)
            {

                virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_NoiseProfile = noiseSprint;


            }


            if (isCrouching && canCrouch && isMoving && canMove && !noiseLandBool)
            {


                virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_NoiseProfile = noiseCrouch;


            }

            // Keeps the landing shake for one second of accumulated time, after which the movement
            // profiles take over again.
            if (noiseLandBool == true)
            {

                landAnimation += Time.deltaTime;

                if (landAnimation >= 1)
                {
                    noiseLandBool = false;
                    landAnimation = 0;
                }
            }

        }
        else
        {
            // A null profile turns the camera noise off.
            virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_NoiseProfile = null;

        }













    }



    /// <summary>
    /// Sprinting latches: once on, it is cleared only when the player stands idle, so letting go of
    /// the button while moving keeps sprinting. Crouching stops it from starting but does not clear
    /// it.
    /// </summary>
    public void Sprint()
    {
        if (inputManager.PlayerSprint() && !isCrouching)
        {
            isSprinting = true;
        }



        else if (isIdle)
        {
            isSprinting = false;
        }


    }

    /// <summary>
    /// Sprint wins over crouch, and canSprint is only checked here, so isSprinting can be true
    /// while walk speed is used.
    /// </summary>
    public void Speed()
    {
        if (isSprinting && canSprint)
        {
            playerSpeed = sprintSpeed;
        }
        else if (isCrouching)
        {
            playerSpeed = crouchSpeed;
        }
        else
        {
            playerSpeed = walkSpeed;
        }
    }



    /// <summary>
    /// A sprint jump is lower and slower to fall: with jumpForce 2 it gives velocity.y = 1.33 and a
    /// lerp rate of 0.3, against 2 and 0.4 from standing.
    /// </summary>
    public void Jump()
    {
        // if the player's feet are touching the ground && theyre pressing the jump button, then jump 
        if (CheckFeetGrounded() && inputManager.PlayerJumpedThisFrame() && canJump)
        {

            if (isSprinting)
            {

                gravityLerpSpeed = 0.3f;
                velocity.y = jumpForce / 1.5f;

            }
            else
            {
                gravityLerpSpeed = 0.4f;
                velocity.y = jumpForce;

            }

            isJumping = true;


        }
    }

    /// <summary>
    /// velocity.y eases toward -targetGravity rather than snapping. Because the grounded target is
    /// 0, a fresh jump velocity decays gradually while the long ground ray still hits, which lets
    /// the body rise. For example, at a rate of 0.4 and 60 fps, each frame closes about 0.67
    /// percent of the gap.
    /// </summary>
    private void ApplyGravity()
    {
        if (canGravity)
        {
            if (CheckFeetGrounded())
            {
                targetGravity = 0f;
                isJumping = false;
            }
            else
            {
                targetGravity = gravity;
            }
            velocity.y = Mathf.Lerp(velocity.y, -targetGravity, gravityLerpSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Crouching toggles only on solid, non-sloped ground, while not sprinting and with no crouch
    /// animation running.
    /// </summary>
    public void Crouch()
    {
        if (canCrouch)
        {
            if (inputManager.PlayerCrouch() && !duringCrouchAnimation && CheckFeetGrounded() && !IsOnSlope() && !isSprinting)
            {
                StartCoroutine(CrouchStand());
            }
        }

    }
    // Coroutines are special function where we can pause the function to complete later
    private IEnumerator CrouchStand()
    {
        // Standing up is refused when something lies within 1 unit above the camera; this exit
        // happens before the lock is set, so crouch can be retried at once.
        if (isCrouching && Physics.Raycast(cameraTransform.position, Vector3.up, 1f))
        {
            yield break;
        }

        duringCrouchAnimation = true;

        float timeElapsed = 0f;

        // Targets come from the pre-toggle isCrouching, which flips only at the end, so Speed and
        // the footstep interval keep the old pose while the animation runs.
        float targetHeight = isCrouching ? standinghHeight : crouchHeight;
        float currentHeight = controller.height;

        Vector3 targetCenter = isCrouching ? standingCenter : crouchingCenter;
        Vector3 currentCenter = controller.center;

        Transform followTransform = transform.Find("follow");

        while (timeElapsed < timeToCrouch)
        {
            float timeHandler = timeElapsed / timeToCrouch;

            // With timeToCrouch 0.25 and 0.1 seconds elapsed, t is 0.4, so standing 2 to crouching
            // 0.5 gives a height of 1.4.
            controller.height = Mathf.Lerp(currentHeight, targetHeight, timeElapsed / timeToCrouch);
            controller.center = Vector3.Lerp(currentCenter, targetCenter, timeElapsed / timeToCrouch);

            if (!isCrouching)
            {
                followTransform.localPosition = Vector3.Lerp(cameraStartPos, cameraTargetPos, timeHandler);
            }
            else
            {
                followTransform.localPosition = Vector3.Lerp(cameraTargetPos, cameraStartPos, timeHandler);
            }



            timeElapsed += Time.deltaTime;

            yield return null;
        }

        // The loop ends before t reaches 1, so the final values are set exactly here.
        controller.height = targetHeight;
        controller.center = targetCenter;
        followTransform.localPosition = isCrouching ? cameraStartPos : cameraTargetPos;


        isCrouching = !isCrouching;

        duringCrouchAnimation = false;
    }
    /// <summary>
    /// The countdown starts at 0, so the first step sounds on the first grounded, moving frame.
    /// </summary>
    private void HandleFootsteps()
    {
        if (canFootSteps)
        {


            if (!CheckFeetGrounded())

                return;

            if (isIdle)
                return;


            // Decrement timer, once it reaches 0 play a footstep sound
            footstepTimer -= Time.deltaTime;

            if (footstepTimer <= 0)
            {
                // We are going to ignore playe and enemy layer in Fistpersoncamera
                var playerLayer = LayerMask.NameToLayer("player");
                // Mask of the player layer, inverted in the raycast so the ray hits every other
                // layer.
                var layerToIgnore = 1 << playerLayer;
                Physics.IgnoreLayerCollision(playerLayer, playerLayer);

                if (Physics.Raycast(cameraTransform.position, Vector3.down, out var hit, 3, ~layerToIgnore))
                {
                    // The tag on the surface below selects the clip set. Each array needs at least
                    // one clip: with an empty array Random.Range(0, 0) returns 0 and the index is
                    // out of range.
                    switch (hit.collider.tag)
                    {
                        case "Footstep/WOOD":
                            footstopAudioSource.PlayOneShot(woodClips[Random.Range(0, woodClips.Length)]);
                            break;
                        case "Footstep/METAL":
                            footstopAudioSource.PlayOneShot(metalClips[Random.Range(0, metalClips.Length)]);
                            break;
                        case "Footstep/GRASS":
                            footstopAudioSource.PlayOneShot(grassClips[Random.Range(0, grassClips.Length)]);
                            break;
                        default:
                            footstopAudioSource.PlayOneShot(defaultClips[Random.Range(0, defaultClips.Length)]);
                            break;
                    }
                }

                // The timer resets even when the ray misses, so a missing floor delays the next
                // attempt rather than retrying each frame.
                footstepTimer = GetCurrentOffset;
            }



        }
    }
    /// <summary>
    /// Treats the player as grounded when anything other than the player layer lies within 2.25
    /// units below the camera, instead of using controller.isGrounded.
    /// </summary>
    private bool CheckFeetGrounded()
    {
        var heigthFootstep = 2.25f;

        var playerLayer = LayerMask.NameToLayer("player");
        var layerToIgnore = 1 << playerLayer;
        Physics.IgnoreLayerCollision(playerLayer, playerLayer);

        // Out of the Ground - True else False
        if (Physics.Raycast(cameraTransform.position, Vector3.down, out var hit, heigthFootstep, ~layerToIgnore))
            return true;

        return false;
    }



    /// <summary>
    /// isLanding means nothing lies within 4 units below the camera. Half a second of such a fall
    /// starts the landing shake, which is applied once controller.isGrounded reports contact.
    /// </summary>
    private void Land()
    {
        if (canLand)
        {
            // we have to say a new variablerfoundthe ground   
            var gorundDistance = 4f; //heigthFallLand

            // We are going to ignore playe and enemy layer in Fistpersoncamera
            var playerLayer = LayerMask.NameToLayer("player");
            var layerToIgnore = 1 << playerLayer;
            Physics.IgnoreLayerCollision(playerLayer, playerLayer);

            // Out of the Ground - True else False
            if (Physics.Raycast(cameraTransform.position, Vector3.down, out var hit, gorundDistance, ~layerToIgnore))
            {
                isLanding = false;
            }
            else
            {
                isLanding = true;
            }

            // if player not see ground but player landing this is mean player landing on the ground and the camera not land with

            if (!CheckFeetGrounded() && isLanding)
            {
                fallTimer += Time.deltaTime;
            }
            else // Player is on the ground - nolanding, noMoving, noCameraFall
            {
                fallTimer = 0f;
            }


            // if player landing the camera will land - mean player and camera land together
            if (fallTimer >= 0.5f)
            {
                fallTimer = 0f;
                noiseLandBool = true;

            }

            // Setting the profile here waits for the controller to touch down, and HeadBolb's
            // timer then runs for one second.
            if (noiseLandBool == true && controller.isGrounded == true)
            {

                virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_NoiseProfile = noiseLand;

            }




        }
    }







}
