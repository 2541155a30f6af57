// Stand-in for Unity's scene manager and XR module, and its Input System, UI and XR Interaction Toolkit packages:
// scenes are built by code that the example registers, and the XR devices are what the example sets.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static void LoadScene(string sceneName)
        {
            Engine.objects.Clear();
            scenes[sceneName]();
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : Object
    {
        public bool enabled;
        public void Enable() => enabled = true;
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour { }
}

namespace UnityEngine.XR.Interaction.Toolkit
{
    public class XRGrabInteractable : MonoBehaviour { }
}

namespace UnityEngine.XR
{
    public enum XRNode { LeftHand, RightHand, Head }

    public class XRDisplaySubsystem
    {
        public bool running;
    }

    public class InputFeatureUsage<T> { }

    public static class CommonUsages
    {
        public static readonly InputFeatureUsage<bool> gripButton = new InputFeatureUsage<bool>();
    }

    public record struct InputDevice(XRNode node)
    {
        public bool TryGetFeatureValue(InputFeatureUsage<bool> usage, out bool value)
        {
            value = usage == CommonUsages.gripButton && InputDevices.grips.Contains(node);
            return true;
        }
    }

    // The grips held for this frame; the frame releases them.
    public static class InputDevices
    {
        public static HashSet<XRNode> grips = new HashSet<XRNode>();
        public static InputDevice GetDeviceAtXRNode(XRNode node) => new InputDevice(node);
    }
}
