using System.IO;
using UnityEngine;

public class CameraScreenshot : MonoBehaviour
{
    public Camera cameraToCapture;      // The camera whose view you want to capture
    public int imageWidth = 1920;        // Width of the output image
    public int imageHeight = 1080;       // Height of the output image
    public string fileName = "Screenshot"; // Name of the output image file

    /// <summary>
    /// Renders the camera off-screen at the given size and writes a PNG named fileName into the
    /// data folder, overwriting any earlier file of that name.
    /// </summary>
    public void CaptureScreenshot()
    {
        // Create a RenderTexture with the specified width and height
        RenderTexture renderTexture = new RenderTexture(imageWidth, imageHeight, 24);

        // Assign the camera's target texture to the created RenderTexture
        cameraToCapture.targetTexture = renderTexture;

        // Create a Texture2D to read the pixels from the camera
        Texture2D screenshot = new Texture2D(imageWidth, imageHeight, TextureFormat.RGB24, false);

        // Render the camera's view onto the RenderTexture
        cameraToCapture.Render();

        // Read pixels from the RenderTexture into the Texture2D
        RenderTexture.active = renderTexture;
        // ReadPixels copies from the active RenderTexture, so it must follow both Render and
        // setting RenderTexture.active.
        screenshot.ReadPixels(new Rect(0, 0, imageWidth, imageHeight), 0, 0);
        screenshot.Apply();

        // Clean up: Reset camera target texture and active RenderTexture
        cameraToCapture.targetTexture = null;
        // Clearing the target lets the camera draw to the screen again.
        RenderTexture.active = null;

        // Destroy the RenderTexture when done
        Destroy(renderTexture);

        // Encode the screenshot into a PNG (or JPG if desired)
        byte[] bytes = screenshot.EncodeToPNG();
        // The texture is destroyed after encoding because the byte array already holds the image.
        Destroy(screenshot);

        // Save the screenshot to the project folder
        string path = Path.Combine(Application.dataPath, fileName + ".png");
        File.WriteAllBytes(path, bytes);

        // Log the path for clarity
        Debug.Log("Screenshot saved to: " + path);
    }

    void Update()
    {
        // Capture screenshot when the Spacebar is pressed
        if (Input.GetKeyDown(KeyCode.Space))
        {
            CaptureScreenshot();
        }
    }
}
