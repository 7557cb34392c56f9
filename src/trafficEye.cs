/*
 * Casts a ray straight ahead and rates any non-trigger rigidbody it hits: 2 when the hit is within
 * half the range and slower than the own car, 1 when it is slower but farther away, and 0
 * otherwise.
 */
using UnityEngine;

public class trafficEye : MonoBehaviour {
  public int slowerObjectInFront(int distance = 10) {
    RaycastHit hit;
    Ray ray = new Ray(transform.position, transform.TransformDirection(Vector3.forward));
    if (Physics.Raycast(ray, out hit, distance)) {
      if ((hit.rigidbody != null) && (! hit.collider.isTrigger)) {
          try {
            // distance is an int, so half of 21 is 10.
            if (hit.distance <= distance / 2) {// attacking
              if (GetComponentInParent<Rigidbody>().velocity.magnitude > hit.collider.attachedRigidbody.velocity.magnitude) return 2;
            }
            if (GetComponentInParent<Rigidbody>().velocity.magnitude > hit.collider.attachedRigidbody.velocity.magnitude) return 1;
          }
          catch (System.NullReferenceException) {
            return 2;
          }
      }
    }
    return 0;
  }
}
