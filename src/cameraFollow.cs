/*
 * Drives the camera in two modes. In the menu the main camera orbits the world origin, following
 * mouse drags while mousePressed is set and otherwise drifting in the last drag direction. In
 * game, camera 0 follows the car along z in Update and eases toward its x in FixedUpdate, while
 * camera 1 is parented to the car at a fixed offset; ChangeCamera switches modes and saves the
 * choice.
 */
using UnityEngine;

public class cameraFollow : MonoBehaviour {

    public  Transform car;
    public Vector3[] camerasPosition;
    public Vector3[] camerasRotation;
    private int dragDirection = 1;

    private int camnow = 0;

    private Vector3 firstpoint;
    private Vector3 secondpoint;

    private float xAngle;

    public bool mousePressed = false;

    public float positionStart = 0.0f;

    private bool isGame = false;
	private bool punch = false;

    /// <summary>
    /// Resetting positionStart to 0 makes the next Update take the current mouse x as the drag
    /// start.
    /// </summary>
    public void ChangeMouseStatus() {
        mousePressed = !mousePressed;
        positionStart = 0.0f;
    }

	// Use this for initialization
	void Start () {

	}
    public void toGame() {
        // easter eggs
        if (UserPrefs.Car == 3) {
            // For car position 3 the camera 1 offset is raised by 0.15 in the array itself.
            camerasPosition[1].y += 0.150f;
        }

        // Since camnow starts at 0, ChangeCamera moves to camera 1 when that was the saved choice.
        if (UserPrefs.GameCamera == 1) {
            ChangeCamera();
        }
        else {
            transform.position = Vector3.right * 0.0f;
        }

        Update();
        isGame = true;
    }

    public void toMenu() {
        isGame = false;

        Camera.main.transform.position = new Vector3(3.5f, 2.0f, 3.5f);
        // Rotate is relative, so these angles are added to the current rotation.
        Camera.main.transform.Rotate(6.381533f, 226.9987f, 0);
    }

    public void MenuCustomize(bool flag) {
        float height = (flag) ? 1 : 2;
        Camera.main.transform.position = Vector3.up * height;
    }

    void FixedUpdate() {
        if (car == null) {
            return;
        }

        if (!isGame) {
            return;
        }

        if (camnow == 0) {
            // The step is the x gap times deltaTime: a gap of 2 with deltaTime 0.02 moves 0.04, so
            // the camera closes a fixed fraction of the gap each fixed update.
            float x = (transform.position.x - car.position.x);
            if (x < 0) {
                x = x * -1;
            }
            float xs = x * Time.deltaTime;

            transform.position = Vector3.MoveTowards(transform.position, new Vector3(car.position.x, transform.position.y, transform.position.z), xs);
        } 
    }

    public void PunchMenuCam() {
    }

    // Update is called once per frame
    void Update() {

        if (car == null) {
            return;
        }

        if (!isGame) {
            

            if (mousePressed) {
                if (positionStart == 0.0f) {
                    positionStart = Input.mousePosition.x;
                }
                // xAngle is the mouse x movement since the last frame: moving left 4 pixels gives
                // xAngle 4, direction 1 and a turn of 20*deltaTime degrees.
                xAngle = positionStart - Input.mousePosition.x;

                if (xAngle > 0.0f) {
                    dragDirection = 1;
                }
                else if (xAngle < 0.0f) {
                    dragDirection = -1;
                }

                Camera.main.transform.RotateAround(new Vector3(0.0f, 0.0f, 0.0f), Vector3.down, xAngle * 5.0f * Time.deltaTime);
                positionStart = Input.mousePosition.x;
            }
            else {
                Camera.main.transform.RotateAround(new Vector3(0.0f, 0.0f, 0.0f), Vector3.down, dragDirection * 5 * Time.deltaTime);
            }

            // back button
            if (Input.GetKeyDown(KeyCode.Escape)) {
                // is alert open
                if (GameObject.FindObjectOfType<PromptPan>().canvasImg.activeSelf) {
                    GameObject.FindObjectOfType<PromptPan>().ButtonOK();
                }
                else {
                    GameObject.FindObjectOfType<menuNavigations>().PanelActive(-1);
                }
            }

            return;
        } 
        else {

            if (camnow == 0) {
                // Takes y and the z offset from camerasPosition[0]; x is left to FixedUpdate.
                transform.position = new Vector3(transform.position.x, camerasPosition[camnow].y, camerasPosition[camnow].z + car.position.z);
                transform.rotation = Quaternion.Euler(camerasRotation[camnow]);
            }
        }
    }

    public void ChangeCamera() {
        if (camnow == 1) {
            camnow = 0;
            transform.parent = null;
            transform.localScale = Vector3.one;
        }
        else {
            camnow = 1;
            transform.parent = car;
            transform.localScale = Vector3.one;

            transform.localPosition = camerasPosition[camnow];
            transform.localRotation = Quaternion.identity;
        }

        // to memory
        UserPrefs.GameCamera = camnow;
    }
}
