/*
 * When a collider leaves this trigger, disables its grab interaction for a moment, lifts it above
 * this object if it fell below zero height, and pushes it with an impulse based on the closest
 * point on this object's collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;

public class youcrosedtheline : MonoBehaviour
{
    IEnumerator Rebound(Collider tar)
    {
        if (tar != null)
        {
            // A zero-second wait still suspends the coroutine, so grabbing returns no earlier than
            // a later frame.
            yield return new WaitForSeconds(0f);

            tar.GetComponent<XRGrabInteractable>().enabled = true;
        }
    }


    void OnCollisionStay(Collision collision)
    {
        // Debug-draw all contact points and normals
        foreach (ContactPoint contact in collision.contacts)
        {
            print(contact.thisCollider.name + " hit " + contact.otherCollider.name);
            Debug.DrawRay(contact.point, contact.normal, Color.white);
        }
    }

    void OnTriggerExit(Collider other)
    {
        Collider quadCollider = GetComponent<Collider>();

        Vector3 contactPoint = Physics.ClosestPoint(other.transform.position, quadCollider, transform.position, transform.rotation);

        if (other != null && other.GetComponent<XRGrabInteractable>() != null)
        {
            other.GetComponent<XRGrabInteractable>().enabled = false;
            StartCoroutine(Rebound(other));
        }

        if (other.transform.position.y < 0)
        {
            // Replaces x and z too, placing the object three units above this one.
            Vector3 newPosition = transform.position;
            newPosition.y += 3f;
            other.transform.position = newPosition;
        }

        // Requires a Rigidbody on the leaving collider or one of its parents.
        ApplyForceTowardsPoint(contactPoint, other.attachedRigidbody);

        Debug.Log(string.Format("Contact point: {0} with: {1}", contactPoint, other));
    }

    private void ApplyForceTowardsPoint(Vector3 point, Rigidbody rb)
    {
        Vector3 dir = (point - transform.position).normalized;

        // Impulse is twice the current speed, aimed from the point toward this object's centre; at
        // speed 3 it is 6.
        rb.AddForce(dir * rb.velocity.magnitude * -2, ForceMode.Impulse);
    }
}
