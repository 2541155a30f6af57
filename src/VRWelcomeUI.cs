using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;

/// <summary>
/// Shows welcome text once when an XR display starts, and hides it on a grip press.
/// </summary>
public class VRWelcomeUI : MonoBehaviour
{
    public Text welcomeText; // Reference to the Text UI element
    private bool isHeadsetOn = false;
    public XRNode inputSource = XRNode.RightHand; // Set the input source for button input (you can change to LeftHand or Head)

    void Update()
    {
        // Check if the VR headset is present and on
        if (IsHeadsetPresent() && !isHeadsetOn)
        {
            ShowWelcomeText();
            // The flag stops the text being shown again on later frames, so after a grip press it
            // stays hidden.
            isHeadsetOn = true;
        }

        // Check if the grip button is pressed (can be changed to any button based on input source)
        InputDevice device = InputDevices.GetDeviceAtXRNode(inputSource);
        // Checked every frame, so holding grip keeps the text hidden.
        if (device.TryGetFeatureValue(CommonUsages.gripButton, out bool isPressed) && isPressed)
        {
            HideWelcomeText();
        }
    }

    // Method to check if the headset is present and on
    bool IsHeadsetPresent()
    {
        var xrDisplaySubsystems = new System.Collections.Generic.List<XRDisplaySubsystem>();
        SubsystemManager.GetInstances(xrDisplaySubsystems);

        // Any running display subsystem counts as a headset being on; an empty list means none.
        foreach (var subsystem in xrDisplaySubsystems)
        {
            if (subsystem.running)
            {
                return true; // Headset is on
            }
        }

        return false; // No headset found or it is off
    }

    // Method to show the welcome text
    void ShowWelcomeText()
    {
        if (welcomeText != null)
        {
            welcomeText.gameObject.SetActive(true); // Show text
        }
    }

    // Method to hide the welcome text
    void HideWelcomeText()
    {
        if (welcomeText != null)
        {
            welcomeText.gameObject.SetActive(false); // Hide text
        }
    }
}
