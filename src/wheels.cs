using UnityEngine;
 
 public class wheelCol : MonoBehaviour {
 
	bool isgrounded;

	public bool isGrounded
	{
		get{return isgrounded;}
		set{isgrounded = value;}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if(collision.gameObject.tag == "Ground")
		{
			isGrounded = true;
		}
	}
	 
	void OnCollisionExit(Collision collision)
	{
		if(collision.gameObject.tag == "Ground")
		{
			isGrounded = false;
		}
	}
 }
 
 /// <summary>
 /// Spawns a wheel model and a brake pad under each WheelCollider and syncs them to the collider
 /// pose every frame.
 /// </summary>
 public class wheelRender : MonoBehaviour {
 
 private WheelCollider[] WheelCol;
 private Transform[] WheelTr;
 private Transform[] WheelPad;
 private bool freeze = true;

 //передние колеса делаем на 00 нету угла
 //задни 180 к ротейшн

	public void LoadWheels(int wheelId = 0)
	{
		// Stops Update from reading WheelTr while it is destroyed and rebuilt.
		freeze = true; // not updated untill end
		// Setup Wheels
		if(WheelTr != null)
		{
			// destroy existed
			for(int i = 0; i < WheelTr.Length; i++)
			{
				if(WheelTr[i]!=null)
				{
					Destroy(WheelTr[i].gameObject);
				}
			}
			// ASSIGN NEW WHEELS!
			GetComponentInParent<carMovement>().wheels = null;// prevent READ ERRORS IN UPDATE!
			WheelTr = null;
		}
		// Colliders and the pad array are found once; later reloads reuse them, so collider order
		// stays fixed.
		if(WheelCol==null)
		{
			WheelPad = new Transform[gameObject.GetComponentsInChildren<WheelCollider>().Length];
			WheelCol = gameObject.GetComponentsInChildren<WheelCollider>();
		}
		WheelTr = new Transform[WheelCol.Length];
		for(int i = 0; i < WheelCol.Length; i++)
		{
			WheelCol[i].enabled = true; // make refresh/shock effect
			// Load wheels from resources
			GameObject go = Instantiate(Resources.Load("carPrefabs/wheels/wheel"+wheelId, typeof(GameObject))) as GameObject;
			WheelTr[i] = go.transform;
			// By Start hold first transform then disparent->use->reparent
			Vector3 defaultLocalPos = WheelTr[i].localPosition;
			WheelTr[i].parent = WheelCol[i].transform;
			// Setup parent transform
			WheelTr[i].localScale = Vector3.one;
			WheelTr[i].localPosition = defaultLocalPos + Vector3.down * 0.06f;
			WheelTr[i].localRotation = Quaternion.identity;
			// define side pads
			// null check. dont reload! too long
			if(WheelPad[i]==null)
			{
				go = Instantiate(Resources.Load("carPrefabs/wheels/brake_pads", typeof(GameObject))) as GameObject;
				WheelPad[i] = go.transform;
				WheelPad[i].transform.parent = WheelCol[i].transform;
				WheelPad[i].transform.localScale = Vector3.one;
				WheelPad[i].transform.localPosition = WheelTr[i].localPosition;
				//remove brakeleft
				if(i>1)
				{
					MeshRenderer[] mr = WheelPad[i].GetComponentsInChildren<MeshRenderer>();
					for (int k=0;k<mr.Length;k++){if(mr[k].name=="_pad"){Destroy(mr[k]);}}
				}
			}
		}
		// Release freeze
		freeze = false;
	}

	public Transform[] GetWheelsTransform()
	{
		// return transform
		if(WheelCol==null)
		{
			LoadWheels();
		}
		return WheelTr;
	}
 
	 //Rotation fix
	 void Update()
	 {
		// Dangerous!
		if(WheelCol==null || WheelTr == null || freeze)
		{return;}
		// WheelMovement
		 for( int i=0; i<WheelCol.Length; i++ )
		 {	         
			 Vector3 vPos;
			 Quaternion qRot;
			 WheelCol[i].GetWorldPose( out vPos, out qRot);
			 WheelTr[i].position = vPos;
			 // REAR wheels have 180 rotation
			if(i%2==1){qRot *= Quaternion.Euler(new Vector3(0, 180, 0));}
			 WheelTr[i].rotation = qRot;
			 // Forward wheels pads is steerable
			 if(i==0 || i==1)
			 {
				WheelPad[i].localRotation = Quaternion.Euler(new Vector3(0, WheelCol[i].steerAngle));
				if(i%2==1){WheelPad[i].localRotation *= Quaternion.Euler(new Vector3(0, 180, 0));}
			 }
		 }
	 }
}
