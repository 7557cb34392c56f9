/*
 * Shows one of up to three assigned objects at a time, toggles between the first two, and flips
 * object1 back and forth about its z axis; unassigned object slots are skipped.
 */
using UnityEngine;

public class GUISwitch : MonoBehaviour {
    public GameObject    object1;
    public GameObject    object2;
    public GameObject    object3;
    public bool showOnLoad = true;

    private bool isRotated = false;
    private int state = 0;

	// Use this for initialization
	void Start () {
	    // With showOnLoad set, only object1 is active after Start.
	    if (showOnLoad) {
            ChangeObjectTo(0);
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Ids 0, 1 and 2 activate the matching object and deactivate the others; any other id
    /// deactivates all three, yet it is still stored as state.
    /// </summary>
    public void ChangeObjectTo(int id) {
        if (id == 0) {
            if (object1 != null) object1.SetActive(true);
            if (object2 != null) object2.SetActive(false);
            if (object3 != null) object3.SetActive(false);
        }
        else if (id == 1) {
            if (object1 != null) object1.SetActive(false);
            if (object2 != null) object2.SetActive(true);
            if (object3 != null) object3.SetActive(false);
        }
        else if (id == 2) {
            if (object1 != null) object1.SetActive(false);
            if (object2 != null) object2.SetActive(false);
            if (object3 != null) object3.SetActive(true);
        }
        else {
            if (object1 != null) object1.SetActive(false);
            if (object2 != null) object2.SetActive(false);
            if (object3 != null) object3.SetActive(false);
        }

        state = id;
    }

    public void RotateObject1(float angle) {
        if (object1 == null) {
            Debug.Log("ERROR:Object1NotFound");
            return;
        }

        // Each call alternates between rotating by +angle and -angle, so two calls with the same
        // angle restore the original rotation.
        if (isRotated) {
            isRotated = false;
            object1.transform.Rotate(0.0f, 0.0f, -angle);
        }
        else {
            isRotated = true;
            object1.transform.Rotate(0.0f, 0.0f, angle);
        }
    }

    public void SwitchObjects() {
        int newID;

        // Only state 0 moves to 1; state 1, 2 or any other value goes to 0.
        if (state == 0) {
            newID = 1;
        }
        else {
            newID = 0;
        }

        ChangeObjectTo(newID);
    }
}
