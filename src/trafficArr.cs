using UnityEngine;
public class trafficArr : MonoBehaviour {
  public GameObject[] traffic;
  public Transform car;
  public Material brakesColor, brakesColor2;
  public void DefineCar (Transform g) {
    car = g;
  }
	void Start () {
    traffic = new GameObject[10];
    int line = 1;
    for (int c = 0; c < traffic.Length; c++) {// place traffic in other places at start
      if (line == 3) {
        int z = Random.Range(0, 2) == 1? Random.Range(6, 60): Random.Range(-6, -60);
        traffic[c] = Place(line, z);
      }
      else traffic[c] = Place(line, Random.Range(-60, 60));
      traffic[c].name = "Traffic" + c;
      // A clash destroys the new car, and c-- retries the same slot with a fresh random z; line
      // advances only after the second slot of a pair succeeds.
      if (isTrafficNear(traffic[c])) {
        Destroy(traffic[c]);
        c--;
      }
      else {
        if ((c + 1) % 2 == 0) {
          line++;
        }
        traffic[c].GetComponent<trafficBot>().Unfreeze();
      }
    }
	}
	void Update () {
    if (car == null) return;
    for (int c = 0; c < traffic.Length; c++) {// place active traffic in front of player
      if (traffic[c].activeSelf == false) {
        // Parked cars wake only between 100 behind and 120 ahead of the player. A car that would
        // start within 20 units of its partner is rebuilt ahead or behind instead, and cars left
        // further back are pulled to 99 behind so the next frame finds them inside the window.
        if (car.position.z + 120f > traffic[c].transform.position.z) {
          if (car.position.z - 100f < traffic[c].transform.position.z) {
            if ((traffic[c].transform.position.z > car.position.z) && (isTrafficNear(traffic[c]))) {
              traffic[c] = PlaceIn(traffic[c].GetComponent<trafficBot>().Line, traffic[c], true);
            }
            else if ((traffic[c].transform.position.z < car.position.z) && (isTrafficNear(traffic[c]))) {
              traffic[c] = PlaceIn(traffic[c].GetComponent<trafficBot>().Line, traffic[c], false);
            }
            else {
              traffic[c].SetActive(true);
              traffic[c].GetComponent<trafficBot>().Unfreeze();
              traffic[c].GetComponent<Rigidbody>().velocity = Vector3.forward * Random.Range(2, 20);
            }
          }
          else if (traffic[c].transform.position.z < car.position.z) {
            SetTrafficPosition(traffic[c], car.position.z - 99f);
          }
        }
      }
      else if (car.position.z + 150f < traffic[c].transform.position.z) {// place traffic that is too far away on a new place with new settings.
        traffic[c] = PlaceIn(traffic[c].GetComponent<trafficBot>().Line, traffic[c], false);
      }
      else if (car.position.z - 120f > traffic[c].transform.position.z) {
        traffic[c] = PlaceIn(traffic[c].GetComponent<trafficBot>().Line, traffic[c], true);
      }
    }
	}
  bool isTrafficNear (GameObject traf) {
    int[] ids = GetTrafficIdsFromLine(traf.GetComponent<trafficBot>().Line);
    try {
      for (int a = 0; a < ids.Length; a++) {
        // A car skips itself by name, which PlaceIn preserves; a slot that is still null throws,
        // and the catch reports no car near.
        if (traf.name == traffic[ids[a]].name) continue;
        if (! traffic[ids[a]].activeSelf) continue;
        if (traffic[ids[a]].transform.position.z > traf.transform.position.z - 20) {
          if (traffic[ids[a]].transform.position.z < traf.transform.position.z + 20) {
            return true;
          }
        }
      }
    }
    catch (System.NullReferenceException) {
      return false;
    }
    return false;
  }
  GameObject Place (int line, float z) {
    GameObject traffic = Instantiate(Resources.Load("trafficQ", typeof(GameObject))) as GameObject;
    int r = Random.Range(0, ItemsData.list[0].Count);
	
	
	GameObject model = Instantiate(Resources.Load(ItemsData.list[0][r].path)) as GameObject;
	model.transform.parent = traffic.transform;
	
	MeshRenderer[] mrs = model.GetComponentsInChildren<MeshRenderer>();
	// Picks one of Color0–Color7, whose copy is destroyed once its colour is read. Only materials
	// named "color (Instance)" are tinted; Unity appends " (Instance)" to copies returned by
	// .materials.
	Material mat = Instantiate(Resources.Load("carPrefabs/Colors/Color" + Random.Range(0, 8), typeof(Material))) as Material;
	for (int c = 0; c < mrs.Length; c++) {
	  Material[] mts = mrs[c].materials;
	  for (int d = 0; d < mts.Length; d++) {
	    if (mts[d].name == "color (Instance)") mts[d].SetColor("_bodyColor", mat.color);
	  }
	}
	Destroy(mat);
	
	traffic.transform.parent = transform;
    // z is set before Line because the Line setter moves the car to the lane's x at the stored z.
    traffic.GetComponent<trafficBot>().z = z;
    traffic.GetComponent<trafficBot>().Line = line;
    return traffic;
  }
  GameObject PlaceIn (int line, GameObject traf, bool ahead) {
    string oldName = traf.name;
    // The renderers' own material copies, tinted in Place, go with the car.
    foreach (MeshRenderer mr in traf.GetComponentsInChildren<MeshRenderer>()) foreach (Material m in mr.materials) Destroy(m);
    Destroy(traf);
    int rz = ahead ? Random.Range(120, 220) : -100;
        traf = Place(line, car.position.z + rz);
    traf.name = oldName;
    traf.SetActive(false);
    return traf;
  }
  void SetTrafficPosition (GameObject traf, float z) {
    traf.transform.position = new Vector3(traf.transform.position.x, traf.transform.position.y, z);
    traf.GetComponent<trafficBot>().z = z;
  }
  int[] GetTrafficIdsFromLine (int line) {
    return new int[] {line * 2 - 2, line * 2 - 1};
  }
}
