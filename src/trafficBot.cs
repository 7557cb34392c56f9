/*
 * Drives one traffic car through its wheel colliders. Unfreeze prepares it (power, speed cap,
 * lane, wheels, player reference) and must run before Start, which copies the brake-light
 * materials from the trafficArr that Unfreeze found. Each Update counts the player overtaking it,
 * keeps the car in its lane, asks its trafficEye sensors whether to brake, sets brake and drive
 * torque, and swaps the brake-light material when braking starts or stops.
 */
using UnityEngine;

public class trafficBot : MonoBehaviour {
  float power = 250f;
  /// <summary>
  /// Wheel transforms are fetched lazily, and each index maps to the WheelCollider above that
  /// wheel; colliders 0 and 1 take steering, while 2 and 3 take the drive torque.
  /// </summary>
  WheelCollider GetCollider (int n) {
    if (wheels == null) {
      wheels = GetComponentInChildren<wheelRender>().GetWheelsTransform();
    }
    return wheels[n].gameObject.GetComponentInParent<WheelCollider>();
  }
  Transform[] wheels;
  public trafficEye[] teyes;
  int line = 4, maxSpeed = 80;
  bool chill = true;
  public bool Chill {
    get {
      return chill;
    }
  }
  public int Line {
    get {
      return line;
    }
    set {
      line = value;
      LoadLine();
    }
  }
  void LoadLine () {
    linepos = roadLines.getLineX(line);
    transform.position = new Vector3(linepos, transform.position.y, z);
  }
  int isLeaded = -1;
  bool isFrozen = true;
  trafficArr tarr;
  public Material brakesColor, brakesColor2;
  void Start () {
    brakesColor = tarr.brakesColor;
    brakesColor2 = tarr.brakesColor2;
  }
  public void Unfreeze () {
    chillTime = Time.time;
    power = Random.Range(100, 300);
    tarr = GetComponentInParent<trafficArr>();
    GetComponent<Rigidbody>().centerOfMass = new Vector3(0, 0.2f, 0.3f);
    LoadLine();
    maxSpeed = Random.Range(50, 70);
    transform.rotation = Quaternion.identity;
    wheels = GetComponentInChildren<wheelRender>().GetWheelsTransform();
    car = GameObject.Find("car").transform;
    if (car.position.z > transform.position.z) {
      isLeaded = 0;
    }
    else isLeaded = -1;
    isFrozen = false;
  }
  float powerdyn, steer;
  public float linepos;
  float chillTime;
  public float z;
  Transform car;
  bool toBrakes = false, brakeMat = true;
  public bool emergencyStop = false;
  void Update () {
    if (isFrozen) return;
    // isLeaded starts at 0 for a car behind the player and -1 for one ahead. A car at -1 reports
    // one TrafficLead when the player passes it and then stays at 1, while a car at 0 first turns
    // to -1 once the player drops behind it.
    if (car.position.z < transform.position.z && isLeaded == 0) isLeaded = -1;
    else if (car.position.z > transform.position.z && isLeaded == -1) {
      isLeaded = 1;
      FindObjectOfType<GameGui>().TrafficLead();
    }
    if (! emergencyStop) {
      // For the first second after Unfreeze the car creeps at 1 unit/s and gets no torque. Until
      // 10 s its rotation stays frozen and x is held on the lane; after that, any drift of more
      // than 0.1 from the lane snaps it back with zero steer.
      if ((Time.time - chillTime) < 1f){
        transform.rotation = Quaternion.identity;
        GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 1);
        return;
      }
      else if ((Time.time - chillTime) < 10f) {
        GetComponent<Rigidbody>().freezeRotation = true;
        transform.position = new Vector3(linepos, transform.position.y, transform.position.z);
      }
      else if (GetComponent<Rigidbody>().freezeRotation) GetComponent<Rigidbody>().freezeRotation = false;
      if ((transform.position.x > linepos + 0.1f) || (transform.position.x < linepos - 0.1f)) {
        transform.rotation = Quaternion.identity;
        transform.position = new Vector3(linepos, transform.position.y, transform.position.z);
        steer = 0f;
      }
    }
    GetCollider(0).steerAngle = steer;
    GetCollider(1).steerAngle = steer;
    int activeEye = 0;
    if (emergencyStop) {
      activeEye = 3;
      GetComponent<Rigidbody>().freezeRotation = false;
    }
    else if (GetComponent<Rigidbody>().velocity.magnitude >= 0) {
      for (int c = 0; c < teyes.Length; c++) {
        // The look range grows with speed, so at 12 m/s each eye casts 20 units, and the first eye
        // that reports anything decides.
        activeEye = teyes[c].slowerObjectInFront((int)(8 + GetComponent<Rigidbody>().velocity.magnitude));
        if (activeEye > 0) break;
      }
    }
    // Case 1 brakes gently and case 2 brakes with 10000 torque, both trimming maxSpeed toward 50.
    // Case 3, set by emergencyStop, brakes at 100, or at 1 when nearly stopped. Each case drops
    // the drive torque to 0.
    if (activeEye == 1) {// big braking
      for (int c = 0; c < 4; c++) GetCollider(c).brakeTorque = 100f;
      if (maxSpeed > 50) maxSpeed --;
      powerdyn = 0f;
    }
    else if (activeEye == 2) {// hard
      GetCollider(0).brakeTorque = 10000f;
      GetCollider(1).brakeTorque = 10000f;
      GetCollider(2).brakeTorque = 10000f;
      GetCollider(3).brakeTorque = 10000f;
      powerdyn = 0f;
      if (maxSpeed > 50) maxSpeed --;
      GetCollider(0).motorTorque = powerdyn;
      GetCollider(1).motorTorque = powerdyn;
    }
    else if (activeEye == 3) {// high
      int strength = 100;
      if (GetComponent<Rigidbody>().velocity.magnitude > -0.01) {
        if (GetComponent<Rigidbody>().velocity.magnitude < 0.01) {
          strength = 1;
        }
      }
      for (int c = 0; c < 4; c++) GetCollider(c).brakeTorque = strength;
      if (maxSpeed > 50) maxSpeed --;
      powerdyn = 0f;
      GetCollider(0).motorTorque = powerdyn;
      GetCollider(1).motorTorque = powerdyn;
    }
    else if (GetComponent<Rigidbody>().velocity.magnitude * 3.6 > maxSpeed) powerdyn = 0f;
    else {
      GetCollider(0).brakeTorque = 0f;
      GetCollider(1).brakeTorque = 0f;
      GetCollider(2).brakeTorque = 0f;
      GetCollider(3).brakeTorque = 0f;
      powerdyn = power;
    }
    if (GetCollider(0).brakeTorque > 0 || powerdyn < 0) toBrakes = true;
    else toBrakes = false;
    // brakeMat starts true, so the first Update without braking already applies brakesColor.
    if (brakeMat != toBrakes) {
      brakeMat = toBrakes;
      MeshRenderer[] mrs = GetComponentsInChildren<MeshRenderer>();
      for (int c = 0; c < mrs.Length; c++) {
        Material[] mts = mrs[c].materials;
        for (int d = 0; d < mts.Length; d++) {
          if (mts[d].name == "lights2 (Instance)") mts[d].CopyPropertiesFromMaterial(toBrakes ? brakesColor2 : brakesColor);
        }
      }
    }
    GetCollider(2).motorTorque = powerdyn;
    GetCollider(3).motorTorque = powerdyn;
  }
}
