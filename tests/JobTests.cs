/*
 * Drives the example through Program.Step, one frame per line, with Console output caught in a
 * StringWriter so logged text can be checked, and finds objects by name in the shared object list.
 * Each test starts with Program.Load, whose LoadScene clears every object and rebuilds the menu,
 * and most then send startup, which the tests expect to build the sample scene. State that Load
 * leaves alone, such as Program.quit, the subsystem list and Application.dataPath, is set by the
 * tests that depend on it.
 */
using System;
using System.IO;
using BigGustave;
using UnityEngine;
using UnityEngine.XR;
using UnityEngine.XR.Interaction.Toolkit;
using Xunit;

// One class: the tests share the stand-in's static state, so they must not run in parallel.
public class JobTests
{
    /// <summary>
    /// Step prints no object list, so the returned text holds only what scripts log during these
    /// lines; Console stays redirected afterwards.
    /// </summary>
    static string Run(params string[] lines)
    {
        var log = new StringWriter();
        Console.SetOut(log);
        foreach (var line in lines) Program.Step(line);
        return log.ToString();
    }

    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    [Fact]
    public void MenuButtonsLoadScenesAndQuit()
    {
        Program.Load();
        // An earlier nvm may have left quit true, and Load does not reset it.
        Program.quit = false;
        Run("startup");
        Assert.NotNull(GameObject.Find("Boundary"));
        Run("backup");
        // backup reloads the menu scene, which clears everything else.
        Assert.Null(GameObject.Find("Boundary"));
        Assert.NotNull(GameObject.Find("Menu"));
        Run("nvm");
        Assert.True(Program.quit);
    }

    [Fact]
    public void SpaceWritesPngOfTheCameraOverTheOldOne()
    {
        Program.Load();
        Application.dataPath = Directory.CreateTempSubdirectory().FullName;
        var path = Path.Combine(Application.dataPath, "Screenshot.png");
        // A file already there shows that the screenshot overwrites it.
        File.WriteAllText(path, "old");
        var log = Run("startup", "space");
        var png = Png.Open(File.ReadAllBytes(path));
        var shot = Find<CameraScreenshot>("Screenshot");
        Assert.Equal((shot.imageWidth, shot.imageHeight), (png.Width, png.Height));
        // The camera's background (0.2, 0.4, 0.8) times 255 gives 51, 102 and 204.
        Assert.Equal(new Pixel(51, 102, 204), png.GetPixel(0, 0));
        Assert.Contains("Screenshot saved to: " + path, log);
    }

    [Fact]
    public void InputActionsAreEnabledAtLoad()
    {
        Program.Load();
        Run("startup");
        Assert.True(Find<InputActionEnabler>("Input").inputActions.enabled);
        // An enabler with no asset, awakened at once by AddComponent, must not throw.
        new GameObject("Unassigned").AddComponent<InputActionEnabler>();
    }

    [Fact]
    public void MappingBuildsEnlargedCopiesThatFollowTheirOriginals()
    {
        Program.Load();
        Run("startup");
        var mapping = Find<LoopThroughChildrenWithMapping>("Mapping");
        var parent = mapping.parentObject.transform;
        var clone = GameObject.Find("Blocks_Clone").transform;
        Assert.Equal(parent.position + mapping.positionOffset, clone.position);
        foreach (Transform child in parent)
        {
            var copy = GameObject.Find(child.name + "_Clone");
            Assert.Same(clone, copy.transform.parent);
            Assert.Equal(child.localScale * mapping.scaleFactor, copy.transform.localScale);
            Assert.Same(mapping.BBmat, copy.GetComponent<Renderer>().material);
            Assert.Null(copy.GetComponent<Rigidbody>());
            Assert.Null(copy.GetComponent<XRGrabInteractable>());
            Assert.NotNull(child.GetComponent<Rigidbody>());
            Assert.NotNull(child.GetComponent<XRGrabInteractable>());
        }

        var original = GameObject.Find("Block0").transform;
        // Turns the original so the copy's local rotation can be seen to follow it after the next
        // frame.
        original.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
        Run("move Block0 1 2 3");
        var moved = GameObject.Find("Block0_Clone").transform;
        Assert.Equal(new Vector3(2, 4, 6), moved.localPosition);
        Assert.Equal(original.localRotation, moved.localRotation);

        int count = Engine.objects.Count;
        new GameObject("NoParent").AddComponent<LoopThroughChildrenWithMapping>();
        new GameObject("Childless").AddComponent<LoopThroughChildrenWithMapping>().parentObject = new GameObject("Empty");
        var log = Run("");
        Assert.Contains("Error: Parent object is not assigned.", log);
        Assert.Contains("Warning: No children found under the parent object.", log);
        // Only the three new objects are added: mapping scripts with no parent or no children log
        // and build nothing.
        Assert.Equal(count + 3, Engine.objects.Count);
    }

    [Fact]
    public void WelcomeTextShowsOnceWithADisplayAndGripHidesIt()
    {
        // The headset command of another test leaves a running display behind; this test starts
        // with one display that is not running.
        SubsystemManager.instances.Clear();
        SubsystemManager.instances.Add(new XRDisplaySubsystem());
        Program.Load();
        Run("startup", "");
        var text = GameObject.Find("WelcomeText");
        Assert.False(text.activeSelf);
        Run("headset");
        Assert.True(text.activeSelf);
        Run("grip", "");
        Assert.False(text.activeSelf);
        // A welcome UI with no text assigned must survive a grip frame.
        new GameObject("Unassigned").AddComponent<VRWelcomeUI>();
        Run("grip");
    }

    [Fact]
    public void BoundaryLiftsAFallenBlockAndPushesItBack()
    {
        Program.Load();
        // Block1 goes to (0, -1, 0), below the boundary box, and leaves it falling at (0, -3, 0).
        Run("startup", "move Block1 0 -2 0", "exit Block1 0 -3 0");
        var block = GameObject.Find("Block1");
        // The block is put 3 above the boundary's centre and its velocity turned upward.
        Assert.Equal(GameObject.Find("Boundary").transform.position + new Vector3(0, 3, 0), block.transform.position);
        Assert.Equal(new Vector3(0, 3, 0), block.GetComponent<Rigidbody>().velocity);
        Assert.False(block.GetComponent<XRGrabInteractable>().enabled);
        // One more frame turns grabbing back on.
        Run("");
        Assert.True(block.GetComponent<XRGrabInteractable>().enabled);
        new GameObject("Handle").AddComponent<Collider>().transform.parent = block.transform;
        Run("exit Handle 0 0 -1");
        Assert.Equal(new Vector3(0, -2, -1), block.GetComponent<Rigidbody>().velocity);
        Assert.Contains("Boundary hit Block1", Run("touch Block1"));
        // Block0 starts at (-1, 1, 0), inside the box, and must stay there after an exit with zero
        // velocity.
        Run("exit Block0 0 0 0");
        Assert.Equal(new Vector3(-1, 1, 0), GameObject.Find("Block0").transform.position);
    }
}
