/*
 * Bobs and spins the gift every frame, and when an object tagged "Car" enters its trigger it
 * reports a pickup to the endlessObjects component above it.
 */
using UnityEngine;

public class giftBox : MonoBehaviour {
  float target = 1f;
	void Start () {}
  void Update () {
    float speed = 1f * Time.deltaTime;
    if (transform.position.y >= 0.8f) {
      target = 0.2f;
    }
    else if (transform.position.y <= 0.4f) {
      target = 1f;
    }
    transform.Rotate(speed * Vector3.forward * 45f);
    transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, target, transform.position.z), speed);
  }
  void OnTriggerEnter (Collider col) {
    if (col.tag == "Car") {
      GetComponentInParent<endlessObjects>().GiftPickup();
    }
  }
}
