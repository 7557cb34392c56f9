using UnityEngine;

/// <summary>
/// Drives the car in FixedUpdate from brake, gas button, keyboard, tilt or on-screen steering, and
/// sets engine pitch from speed.
/// </summary>
public class carMovement : MonoBehaviour
{
	public Transform[] wheels;           
	public GameGui guiScript;              
	public float enginePower = 6000;
	bool isGasPressed = true;
	// brake system
	bool isBrakePressed = false;
	// config
	[HideInInspector]
	public bool isReloading = true;
	float speedBoost;
	private float engineBoost;
	public Transform com;
	
	float power;
	float brake;
	public float brakeBoost;
	float steer;            
	float maxSteer = 4;
	public float speedLimit = 20;
	AudioSource audio;
	public carLoader carLoad;
	// android control
	int buttonSteer;
	int buttonAccelerate;
	float laststeer;
	// gear box RPM approximation
	float[] gearRatio = new float[] {.2f, .4f, .6f, .8f};
	
	void Awake ()
	{
		if(GetComponent<Rigidbody>().centerOfMass!=com.localPosition)
		{GetComponent<Rigidbody>().centerOfMass = com.localPosition;}
	}
	
	void Start ()
	{
		DefineCom();
		audio = GetComponent<AudioSource>();
	}
 
	public void DefineCom()
	{
		GetComponent<Rigidbody>().centerOfMass = com.localPosition;
	}

	/// <summary>
	/// Calls must alternate true and false, since brakeBoost is added to and subtracted from rather
	/// than set.
	/// </summary>
	public void Boost(bool active)
	{
		if(active)
		{
			speedBoost = 20;
			engineBoost = 3000;
			brakeBoost += 500;
		}else
		{
			speedBoost = 0;
			engineBoost = 0;
			brakeBoost -= 500;
		}
	}
	
	public void Brake(bool pressed)
	{
		isBrakePressed = pressed;
	}

	public void Gas(bool pressed)
	{
		isGasPressed = pressed;
	}

	public void ButtonSteer(int value)
	{
		buttonSteer = value;
	}

	void Update()
	{
		
	}
	
	void FixedUpdate ()
	{
		// Set while wheels are rebuilt, so no collider is read from a destroyed wheel transform.
		if(isReloading)
		{return;}
		// apply forces
		float curspeedLimit = speedLimit + speedBoost;
		// override gas button
		float curGasAxis = 0;
		if(isBrakePressed)
		{
			curGasAxis = -1f;
		}else
		if(isGasPressed && Input.GetAxis("Vertical")==0)
		{
			curGasAxis = 1f;
		}else // grab vertical axis 
		{
			curGasAxis = Input.GetAxis("Vertical");
		}
		// if forward pressed AND current velocity plus
		// || forward pressed AND current velocity minus
		float crv = Vector3.Dot(GetComponent<Rigidbody>().velocity, transform.forward);
		// crv is the signed speed along the car's forward direction, so this is true when gas meets
		// rolling back or braking meets going forward, above 1 m/s.
		if((curGasAxis > 0 && crv < -1f) || (curGasAxis < 0 && crv > 1))
		{
			brake = 150f + brakeBoost;
		}else
		{
			brake = 0f;
		}
		// define power
		power = curGasAxis * (enginePower + engineBoost) * Time.deltaTime;
		if(crv > curspeedLimit || crv < -curspeedLimit) // if current speed is more then max speed
		{
			// Beyond 22 over the limit, brakes are forced to 200 regardless of input.
			if(crv > curspeedLimit + 22f  || crv < -curspeedLimit - 22f) // emergend
			{
				brake = 200f; // maximum brake
			}else
			if(crv > curspeedLimit)
			{
				power = 0f; // just cant accelerate anymore
			}
		}
		// calc real max turn power
		float crvAbs = crv < 0 ? -crv : crv; 
		// Steering narrows with speed: 14 at rest, 0 at 1.5 times the limit, floored at 2.5. With
		// limit 20 and speed 15, 14*(1-15/30) = 7.
		maxSteer = 14f * (1 - crvAbs / (speedLimit + speedLimit / 2));
		if(maxSteer < 2.5f){maxSteer = 2.5f;}
		// get steer input
		if(guiScript.isAxisButtonsEnabled())
		{
			steer = buttonSteer * maxSteer;
		}else
		if(Input.acceleration.x!=0)// mobile control  
		{
			steer = Input.acceleration.x * maxSteer;
		}else{
			// else Move.x
			steer = Input.GetAxis("Horizontal") * maxSteer;
		}
		laststeer = steer;
		// Apply Steer
		for(int i = 0; i < 2; i++)
		{
			GetCollider(i).steerAngle = laststeer;
		}
		// Brake special case
		if(brake > 0)
		{
			// brake the car and cut of gas
			carLoad.ChangeBrakeMat(true);
			for(int i = 0; i < 4; i++)
			{
				GetCollider(i).brakeTorque = brake;
				GetCollider(i).motorTorque = 0;
			}
		}else
		{
			// change brake lights too
			if(power<0){carLoad.ChangeBrakeMat(true);}else{carLoad.ChangeBrakeMat(false);}

			for(int i = 0; i < 4; i++)
			{
				GetCollider(i).brakeTorque = 0;
				GetCollider(i).motorTorque = power;
			}
		}
		// calc engine sound
		EngineSound();
	}

	public WheelCollider GetCollider(int n)
	{
		// After wheelRender clears wheels on reload, they are fetched again on first use.
		if(wheels==null)
		{
			// wheel reload
			wheels = GetComponentInChildren<wheelRender>().GetWheelsTransform();
		}
		return wheels[n].gameObject.GetComponentInParent<WheelCollider>();
	}

	void EngineSound ()
	{
		// calc engine sound
		float speed = GetComponent<Rigidbody>().velocity.magnitude;
		// pitch approximation
		float pitch = 0f;
		float loLimit, hiLimit;
		float gearOffset = 0f;
		// Above 0.8 of the limit the top band uses offset 1.6; with limit 20 and speed 18, pitch =
		// (18-16)/(20.2-16)+1.6 ≈ 2.08.
		if (speed > speedLimit * gearRatio[gearRatio.Length -1])
		{
			loLimit = speedLimit * gearRatio[gearRatio.Length -1];
			hiLimit = speedLimit + 0.2f;
			gearOffset = 1.6f;
		}
		else
		{
			// determine which gearRatio to use
			float gearfactor = speed / speedLimit;
			int gear = 0;
			while (gear < gearRatio.Length)
			{
				if (gearfactor < gearRatio[gear]) break;
				gear ++;
			}
			if (gear == 0)
			{
				loLimit = 0;
				hiLimit = speedLimit * gearRatio[0];
			}
			else
			{
				loLimit = speedLimit * gearRatio[gear-1];
				hiLimit = speedLimit * gearRatio[gear];
			}
			// gear offset
			gearOffset = gear * (0.5f / gearRatio.Length) + 1f;
		}
		pitch = ( speed - loLimit ) / ( hiLimit - loLimit ) + gearOffset;
		audio.pitch = pitch;
	}
}
