/*
 * Moves a CharacterController each frame from the horizontal and vertical axes, taken relative to
 * the object's facing. Jumping and gravity go through a separate vertical velocity, which is
 * applied by a second Move call in the same frame. Footstep audio and animator parameters follow
 * the input.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    #region Public Variables
    [SerializeField] private float playerSpeed = 2.0f;
    [SerializeField] private float gravity = -9.81f;
    [SerializeField] private float jumpHeight = 1.0f;
    #endregion

    #region Private Variables
    private CharacterController controller;
    private float HorizontalInput;
    private float VerticalInput;
    [SerializeField] private SoundPlayer soundPlayer;
    private bool groundedPlayer;
    private bool moving;
    private Vector3 playerVelocity;
    private AudioSource stepLoop;

    [SerializeField] private Animator anim;
    [SerializeField] private Animator haxAnim;

    private int gatherHash = Animator.StringToHash("GatherChoclo");
    private int axeHash = Animator.StringToHash("Axe");


    #endregion

    #region Setup Methods

    void Start()
    {
        controller = GetComponent<CharacterController>();
    }
    #endregion
    // Update is called once per frame
    void Update()
    {
        groundedPlayer = controller.isGrounded;

        // Resets downward velocity on landing so gravity does not keep accumulating while
        // grounded.
        if (groundedPlayer && playerVelocity.y < 0)
        {
            playerVelocity.y = 0f;
        }

        HorizontalInput = Input.GetAxis("Horizontal");
        VerticalInput = Input.GetAxis("Vertical");

        Vector3 move = transform.right * HorizontalInput + transform.forward * VerticalInput;
        


       if(groundedPlayer && move != Vector3.zero)
        {
            // The moving flag makes the step loop start once per walk instead of every frame.
            if(!moving)
            {
                moving = true;
                stepLoop = soundPlayer.PlaySoundLooped(0);
            }
            

        }
        else
        {
            // Footsteps keep playing while airborne with input held; they stop only when input
            // returns to zero.
            if(moving && move == Vector3.zero)
            {
                moving = false;
                if(stepLoop != null)
                    stepLoop.Stop();
            }
        }

        controller.Move(move * playerSpeed * Time.deltaTime);

        if (Input.GetButtonDown("Jump") && groundedPlayer)
        {
            // Takes the square root of jumpHeight × -3 × gravity; with the defaults 1 and -9.81
            // that is sqrt(29.43) ≈ 5.42 units per second upward.
            playerVelocity.y += Mathf.Sqrt(jumpHeight * -3.0f * gravity);
        }

        // Gravity is added every frame, grounded or not, so while grounded y holds one frame's
        // worth of gravity and presses the controller against the ground.
        playerVelocity.y += gravity * Time.deltaTime;

        controller.Move(playerVelocity * Time.deltaTime);

        // Only forward and back input feeds Speed, so strafing alone leaves it at zero.
        anim.SetFloat("Speed", VerticalInput);

        if (Input.GetButton("Fire1"))
        {
            haxAnim.SetTrigger("HaxCortar");
        }


    }
}
