using UnityEngine;

/// <summary>
/// Ends the run on any hit outside layer 8; with colIgnore set it instead stops the traffic bot
/// that was hit.
/// </summary>
public class collision : MonoBehaviour
{
	public GameMenu menuScript;
	AudioFx fx;
	public bool colIgnore = false;

	void Start()
	{
		fx = FindObjectOfType<AudioFx>();
	}

	void OnCollisionEnter(Collision collision) // on collision enter
	{
		if (collision.gameObject.layer != 8) // 8 is for Floor, cause it is never would be an object
		{
			fx.PlaySound(2);
			if(!colIgnore)
			{
				menuScript.GameOver(); // velocity here is not zero yet. only speed
			}else
			if(collision.gameObject.GetComponentInParent<trafficBot>())
			{collision.gameObject.GetComponentInParent<trafficBot>().emergencyStop = true;}
		}
		if (collision.gameObject.tag == "Cone")
		{
			fx.PlaySound(1);
		}
	}
	void Exit()
	{
	}

}
