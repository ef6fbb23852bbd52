/*
 * Turns mouse motion into first-person look: vertical motion pitches this transform, horizontal
 * motion yaws the player body.
 */
using UnityEngine;

public class MouseLook : MonoBehaviour
{
    [SerializeField]
    private float mouseSensitivity = 100f;

    [SerializeField]
    Transform playerBody;

    float xRotation = 0f;

    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
    }
    void Update()
    {
        float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity * Time.deltaTime;
        float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity * Time.deltaTime;

        xRotation -= mouseY;
        // Pitch is accumulated and clamped to -90..90 degrees, so the view cannot tip past
        // straight up or down.
        xRotation = Mathf.Clamp(xRotation, -90, 90);


        transform.localRotation = Quaternion.Euler(xRotation, 0, 0);
        playerBody.Rotate(Vector3.up*mouseX);
    }
}
