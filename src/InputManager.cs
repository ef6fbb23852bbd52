/*
 * Samples the movement axes and the left mouse button every frame, storing axes in public fields
 * and raising press, hold and release callbacks for listeners.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public static InputManager Instance;

    public Vector2 moveInputRaw;
    public Vector2 moveInput;
    public System.Action OnMousePressed;
    public System.Action OnMousePressing;
    public System.Action OnMouseReleased;
    public bool MouseButtonPressed;


    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        OnMousePressed = null;
    }

    private void Update()
    {
        // GetAxis gives smoothed values and GetAxisRaw unsmoothed ones, both in the range -1 to 1.
        moveInput = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
        moveInputRaw = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));

        if (Input.GetMouseButtonDown(0))
        {
            MouseButtonPressed = true;
            OnMousePressed?.Invoke();
        }
        // GetMouseButton is also true on the press frame, so OnMousePressing fires alongside
        // OnMousePressed on that frame.
        if (Input.GetMouseButton(0))
        {
            OnMousePressing?.Invoke();
        }
        if (Input.GetMouseButtonUp(0))
        {
            MouseButtonPressed = false;
            OnMouseReleased?.Invoke();
        }
    }
}
