/*
 * On Awake, enables all actions in the assigned asset, unless none is assigned.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InputActionEnabler : MonoBehaviour
{
    public InputActionAsset inputActions;

    void Awake()
    {
        if (inputActions != null)
        {
            inputActions.Enable();
        }
    }
}
