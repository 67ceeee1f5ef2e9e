/*
 * Sits on the player's camera. mouseLook gathers the mouse's X and Y movement each frame; the
 * camera turns up and down by mouseLook.y and the player's body left and right by mouseLook.x.
 * Recoil changes mouseLook to lift the view, and PlayerTakeDamage disables this on death.
 */
using UnityEngine;

public class MouseLook : MonoBehaviour
{
    public Vector2 mouseLook;
    PlayerMove body;

    void Start()
    {
        body = FindObjectOfType<PlayerMove>();
    }

    void Update()
    {
        mouseLook += new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
        transform.localRotation = Quaternion.Euler(-mouseLook.y, 0, 0);
        body.transform.localRotation = Quaternion.Euler(0, mouseLook.x, 0);
    }
}
