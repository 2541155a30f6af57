using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;

/// <summary>
/// Builds an enlarged copy of parentObject's children under a new parent and makes each copy track
/// its original every frame.
/// </summary>
public class LoopThroughChildrenWithMapping : MonoBehaviour
{
    [Header("Parent object containing the children to instantiate")]
    public GameObject parentObject;

    [Header("Position offset for instantiated objects")]
    public Vector3 positionOffset = Vector3.zero;

    [Header("Rotation offset for instantiated objects")]
    public Vector3 rotationOffset = Vector3.zero;

    [Header("Scale factor for instantiated objects (1 = same scale)")]
    public float scaleFactor = 1f;

    public GameObject clonedParent;

    [Header("big block material")]
    public Material BBmat;
    public float scalePosition = 2f;


    public List<GameObject> originalChildren = new List<GameObject>();
    public List<GameObject> instantiatedChildren = new List<GameObject>();

    void Start()
    {
        // Guards against running when disabled or outside play mode, so no stray clone parent is
        // created.
        if (!enabled || !Application.isPlaying) return;
        if (parentObject == null)
        {
            Debug.LogError("Parent object is not assigned.");
            return;
        }

        if (parentObject.transform.childCount == 0)
        {
            Debug.LogWarning("No children found under the parent object.");
            return;
        }

        // Create a new empty parent gameObject for cloned objects
        clonedParent = new GameObject(parentObject.name + "_Clone");


        // The clone parent sits at positionOffset from the original parent, e.g. parent at (1,0,0)
        // with offset (0,0,5) gives (1,0,5).
        clonedParent.transform.position = positionOffset + parentObject.transform.position; // Apply the offset to the new parent

        Debug.Log("Cloned Parent: " + clonedParent.name);

        // Both lists are cleared together so index i always pairs an original with its copy in
        // Update.
        originalChildren.Clear();
        instantiatedChildren.Clear();

        foreach (Transform child in parentObject.transform)
        {
            if (child == null)
            {
                Debug.LogError("A child is missing or null.");
                continue;
            }

            // Store reference to original child
            originalChildren.Add(child.gameObject);

            // Instantiate the child object and apply offset (position offset now added to the child's position)
            GameObject instantiatedChild = Instantiate(child.gameObject, child.position + positionOffset,
                child.rotation * Quaternion.Euler(rotationOffset), clonedParent.transform); // Set the parent as clonedParent

            // Apply scaling factor
            instantiatedChild.transform.localScale = child.localScale * scaleFactor;

            // Rename for clarity
            instantiatedChild.name = child.name + "_Clone";
            // Requires a Renderer on every child; a child without one throws here and is never
            // added to either list.
            instantiatedChild.GetComponent<Renderer>().material = BBmat;


            // Store reference to instantiated child
            instantiatedChildren.Add(instantiatedChild);

            // Destroy the XRGrabInteractable on the cloned (not original) child
            Destroy(instantiatedChild.GetComponent<XRGrabInteractable>());

            // Copies lose their grab and physics components so they cannot be picked up or fall,
            // leaving Update as the only thing moving them.
            Destroy(instantiatedChild.GetComponent<Rigidbody>());

            Debug.Log("Original: " + child.name + ", Instantiated: " + instantiatedChild.name);
        }
    }

    void Update()
    {
        // Relies on both lists having equal length and matching order, as built in Start.
        for (int i = 0; i < instantiatedChildren.Count; i++)
        {
            if (instantiatedChildren[i] == null) continue;

            // Update position from the original child's local position, scaled
            instantiatedChildren[i].transform.localPosition = originalChildren[i].transform.localPosition * scalePosition;

            // Update rotation every frame to follow the original child's rotation
            instantiatedChildren[i].transform.localRotation = originalChildren[i].transform.localRotation;
        }
    }
}
