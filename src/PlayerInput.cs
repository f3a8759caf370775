/*
 * Copies keyboard and mouse input into FirstPersonController each frame. Input is zeroed while the
 * cursor is unlocked, or whenever the game manager's current state does not allow mouse, movement
 * or jump input to be sent.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerInput : MonoBehaviour
{
    public FirstPersonController player;
    public Transform handheldParent;
    public List<GameObject> handhelds;

    private GameManager manager;

    void Start()
    {
        manager = GameManager.Instance;
    }

    void Update()
    {
        // An unlocked cursor means input is not going to the game, so the player is stopped
        // instead of keeping its last input.
        if (Cursor.lockState == CursorLockMode.None)
        {
            player.mouseInput = Vector2.zero;
            player.movementInput = Vector2.zero;

            return;
        }

        if (manager.currentState.sendMouse)
            player.mouseInput = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
        else
            player.mouseInput = Vector2.zero;

        if (manager.currentState.sendMovement)
            player.movementInput = new Vector3(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"), Input.GetAxisRaw("Jump"));
        else
            player.movementInput = Vector3.zero;

        if (Input.GetButtonDown("Jump") && manager.currentState.sendJump)
        {
            player.JumpOrMantle();
        }
    }

    private void ActivateHandheld(int index)
    {
        // Shows only the child at index among the first handhelds.Count children of
        // handheldParent; an out-of-range index hides them all.
        for (int i = 0; i < handhelds.Count; i++)
        {
            handheldParent.GetChild(i).gameObject.SetActive(i == index);
        }
    }

    private void OnDisable()
    {
        // Clears input so the controller does not keep moving with the last values after this
        // component stops.
        player.mouseInput = Vector2.zero;
        player.movementInput = Vector2.zero;
    }
}
