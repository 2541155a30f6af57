// The start: does Unity's part. Builds the scenes in code, then runs a frame for each typed line (README).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR;
using UnityEngine.XR.Interaction.Toolkit;

public static class Program
{
    public static bool quit;

    public static void Main()
    {
        Load();
        string line;
        // Stops at end of input or once quit is set; an exception from a line is printed here,
        // after Step has already run that line's frame, and the loop goes on with the next line.
        while (!quit && (line = Console.ReadLine()) != null)
        {
            try { Step(line); }
            catch (Exception e) { Console.WriteLine("Exception: " + e.GetBaseException().Message); }
            // After each line every object is printed with its world position, plus hidden when
            // inactive, its velocity when it has a Rigidbody, and grab off only when an
            // XRGrabInteractable is present and disabled, since a missing one gives null rather
            // than false.
            foreach (var o in Engine.objects)
                Console.WriteLine(o.name + " " + o.transform.position + (o.activeSelf ? "" : " hidden")
                    + (o.GetComponent<Rigidbody>() is Rigidbody body ? " velocity " + body.velocity : "")
                    + (o.GetComponent<XRGrabInteractable>()?.enabled == false ? " grab off" : ""));
        }
    }

    public static void Load()
    {
        SceneManager.scenes["menu"] = () => Make<menu>("Menu");
        SceneManager.scenes["SampleScene"] = SampleScene;
        Application.quitting += () => quit = true;
        SceneManager.LoadScene("menu");
    }

    static void SampleScene()
    {
        Make<menu>("Menu");
        var input = new GameObject("Input");
        // The object stays inactive while the enabler is added, so its Awake waits for
        // SetActive(true) below, when inputActions is already set.
        input.SetActive(false);
        input.AddComponent<InputActionEnabler>().inputActions = new InputActionAsset();
        input.SetActive(true);
        var camera = Make<Camera>("Camera");
        camera.backgroundColor = new Color(0.2f, 0.4f, 0.8f);
        // Fields set after Make miss Awake, which AddComponent has already run, but are in place
        // for Start, which first runs in Engine.Frame.
        Make<CameraScreenshot>("Screenshot").cameraToCapture = camera;
        var text = Make<Text>("WelcomeText");
        text.gameObject.SetActive(false);
        Make<VRWelcomeUI>("WelcomeUI").welcomeText = text;
        var blocks = new GameObject("Blocks");
        blocks.transform.position = new Vector3(0, 1, 0);
        // With Blocks at (0, 1, 0) the three blocks end at world (-1, 1, 0), (0, 1, 0) and (1, 1,
        // 0).
        for (int i = 0; i < 3; i++)
        {
            var block = Make<Renderer>("Block" + i);
            block.transform.parent = blocks.transform;
            block.transform.localPosition = new Vector3(i - 1, 0, 0);
            block.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            block.gameObject.AddComponent<Collider>();
            block.gameObject.AddComponent<Rigidbody>();
            block.gameObject.AddComponent<XRGrabInteractable>();
        }
        var mapping = Make<LoopThroughChildrenWithMapping>("Mapping");
        mapping.parentObject = blocks;
        mapping.BBmat = new Material();
        mapping.positionOffset = new Vector3(0, 0, 5);
        mapping.scaleFactor = 3;
        // Physics.ClosestPoint reads a collider's localScale as a box, so this one spans x and z
        // from -2 to 2 and y from 0 to 2.
        var boundary = Make<Collider>("Boundary");
        boundary.transform.position = new Vector3(0, 1, 0);
        boundary.transform.localScale = new Vector3(4, 2, 4);
        boundary.gameObject.AddComponent<youcrosedtheline>();
    }

    static T Make<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    // Delivers the line's input, then runs the frame even if the line can't be read.
    public static void Step(string line)
    {
        // An empty line gives no words, so no case matches and only the frame runs.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var target = GameObject.Find(words.ElementAtOrDefault(1) ?? "");
        var collider = target?.GetComponent<Collider>();
        var boundary = GameObject.Find("Boundary");
        var buttons = GameObject.Find("Menu")?.GetComponent<menu>();
        // Reads the third to fifth words in invariant culture; too few words or a bad number
        // throws, which Main reports.
        Vector3 At() => new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));
        try
        {
            switch (words.FirstOrDefault())
            {
                // Keys and grips last only for the frame that follows, since Engine.Frame clears
                // them; a headset stays added.
                case "space": Input.pressed.Add(KeyCode.Space); break;
                case "headset": SubsystemManager.instances.Add(new XRDisplaySubsystem { running = true }); break;
                case "grip": InputDevices.grips.Add(XRNode.RightHand); break;
                case "startup": buttons?.startup(); break;
                case "backup": buttons?.backup(); break;
                case "nvm": buttons?.nvm(); break;
                // This is a local position, so move Block1 0 -2 0 puts Block1 at world (0, -1, 0)
                // under Blocks at (0, 1, 0).
                case "move" when target != null: target.transform.localPosition = At(); break;
                case "exit" when collider != null && boundary != null:
                    // attachedRigidbody is the collider's own body or its nearest ancestor's, so a
                    // child collider sets its parent's velocity.
                    collider.attachedRigidbody.velocity = At();
                    boundary.SendMessage("OnTriggerExit", collider);
                    break;
                case "touch" when collider != null && boundary != null:
                    // The boundary's collider is thisCollider and the target's is the other,
                    // meeting at the target's world position with a zero normal.
                    var contact = new ContactPoint(boundary.GetComponent<Collider>(), collider, target.transform.position, Vector3.zero);
                    boundary.SendMessage("OnCollisionStay", new Collision { contacts = new[] { contact } });
                    break;
            }
        }
        finally { Engine.Frame(); }
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);
}
