/*
 * Tracks a run's distance, money and traffic-lead count and shows them on the HUD. LateUpdate
 * raises the distance record from the car's z position, refreshes the length and speed text, and
 * pays a level bonus for each new kilometre. TrafficLead is called from elsewhere and pays
 * according to the car's current speed. Both payouts go through moneyAddUpdate, which shows a
 * "+amount" popup that LateUpdate hides once its timeout passes. Awake creates the CryptoInt
 * counters, so it must run before any payout, and Start reads the car's Rigidbody, so the car must
 * already be assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameGui : MonoBehaviour
{
	public Transform car;
	public Text pointsText;
	public Text moneyText;
	public Text speedText;
	public Text versionText;
	int points;
	int trafficlead;
	int levelProgress;
	int speed;
	int enableAxisButtons = 1;
	int enableGasButton = 1;
	public GameObject ControlButtons;
	CryptoInt trafficMoney;
	CryptoInt moneyC;
	CryptoInt multiplier;
	GameObject keeperObj;
	Keeper keeper;
	public float rot;
	Material sky;
	public GameObject moneyAdd;
	float moneyAddTimeout;
	int moneyAddLastAmount;
	int moneyAddLastId;
	public Image moneyAddIcon;
	public Sprite[] moneyAddIcons;
	public GameObject gasButton;
	public RectTransform brakesButton;
	public Font[] fonts;
	public void TrafficLead()
	{
		++trafficlead; // ++ cause there is always 1 traffic lead
		int amount = 2;
		float spd = 2.5f;
		// Pay grows with speed: amount starts at 2 and gains one for each 2.5 m/s step the speed
		// passes. At 6 m/s, spd goes 2.5, 5, 7.5 and amount ends at 4, so a Multiplier of 2 pays
		// 8, while trafficMoney records only the unmultiplied 4.
		while(car.GetComponent<Rigidbody>().velocity.magnitude > spd)
		{
			spd+=2.5f;
			++amount;
		}
		int allmoney = amount * Multiplier;
		moneyC.Value += allmoney;
		trafficMoney.Value += amount; // *for statisics
		// update gui
		moneyText.text = moneyC.Value.ToString();
		moneyAddUpdate(1, allmoney);
	}
	private void LevelProgress(int add)
	{
		// levelProgress counts the kilometres already paid, and LateUpdate compares it against
		// points/1000.
		levelProgress += add;
		int allmoney = add * 50 * Multiplier;
		moneyC.Value += allmoney; // per kilometer you can get 50 for success flight level
		moneyText.text = moneyC.Value.ToString();
		moneyAddUpdate(0, allmoney);
	}

	void moneyAddUpdate(int id, int amount)
	{
		// While the popup is still shown for the same source id, the new amount is added to the
		// shown one, so two leads of 8 and 10 display "+18". A different id starts a new total,
		// and every call restarts the 2-second timeout.
		if(moneyAdd.activeSelf && id==moneyAddLastId)
		{amount+=moneyAddLastAmount;}
		moneyAddLastId = id;
		moneyAddLastAmount = amount;
		// Update sprite
		moneyAddIcon.sprite = moneyAddIcons[id];
		moneyAdd.GetComponentInChildren<Text>().text = "+"+amount.ToString();
		// Active Add transform
		moneyAdd.SetActive(true);
		moneyAddTimeout = Time.time + 2;
	}

	public void DefineCar(Transform tr)
	{
		car = tr;
	}
	// info calls
	public int getPoints()
	{
		return points;
	}
	public int getMoney()
	{
		return moneyC.Value;
	}
	public int getProgress()
	{
		return levelProgress;
	}
	public int getTraffic()
	{
		return trafficlead;
	}
	public int getTrafficMoney()
	{
		return trafficMoney.Value;
	}
	/// <summary>
	/// Doubles only the current balance and its label. trafficMoney and the other statistics are
	/// left unchanged.
	/// </summary>
	public void multiplyMoney()
	{
		moneyC.Value = moneyC.Value*2;
		moneyText.text = moneyC.Value.ToString();
	}
	public int Multiplier
	{
		get{return multiplier.Value;}
		set{multiplier.Value = value;}
	}
	
	/// <summary>
	/// A setting of 2 means shown; any other value hides the panel.
	/// </summary>
	public void UpdateAxisButtons()
	{
		if(enableAxisButtons==2)
		{
			ControlButtons.SetActive(true);
		}else
		{
			ControlButtons.SetActive(false);
		}
	}

	/// <summary>
	/// Reads the panel's active state rather than the setting, so it reflects whatever
	/// UpdateAxisButtons last applied. carMovement checks this on every physics step to choose its
	/// steering input.
	/// </summary>
	public bool isAxisButtonsEnabled()
	{
		return ControlButtons.activeSelf;
	}

	/// <summary>
	/// A setting of 2 hides the gas button, turns on constant gas in carMovement and moves the
	/// brake button to x -75. Otherwise gas is manual and the brake button sits at -220. A
	/// carMovement must exist in the scene.
	/// </summary>
	public void UpdateGasBrakeButtons()
	{
		// brake button is always there
		if(enableGasButton==2)
		{
			// if button selected, then auto gas is true too
			gasButton.SetActive(false); // if true - Gas will be autoapplied
			FindObjectOfType<carMovement>().Gas(true); // update
			brakesButton.anchoredPosition = new Vector2(-75, 75);
		}else
		{
			gasButton.SetActive(true); // if true - Gas will be autoapplied
			FindObjectOfType<carMovement>().Gas(false); // update
			brakesButton.anchoredPosition = new Vector2(-220, 75);
		}
	}

	public bool isGasButtonEnabled()
	{
		return gasButton.activeSelf;
	}
	
	public void Awake()
	{
		// The object is renamed "Keeper" after loading so that later Find calls reuse it instead
		// of loading another.
		keeperObj = GameObject.Find("Keeper"); // to reserve values
		if(keeperObj==null)
		{keeperObj = Instantiate(Resources.Load("Keeper", typeof(GameObject))) as GameObject; keeperObj.name = "Keeper";}
		keeper = keeperObj.GetComponent<Keeper>();
		// money
		moneyC = new CryptoInt(0);
		multiplier = new CryptoInt(1);
		trafficMoney = new CryptoInt(0);
		// background skybox rotation
		sky = RenderSettings.skybox;
		rot = sky.GetFloat("_Rotation");
	}
	
	public void Start()
	{
		// preconfigure
		enableAxisButtons = UserPrefs.CarAxisControl;
		enableGasButton = UserPrefs.CarGasButton;
		UpdateAxisButtons(); // call always, null contains easy
		UpdateGasBrakeButtons(); // then you can turn it off
		// no money icon in goal
		moneyAdd.SetActive(false);
		// onstart load
		if(keeper.GetCurrentLang()=="EN")
		{
			speedText.font = fonts[0];
		}else
		{
			speedText.font = fonts[1];
			speedText.alignment = TextAnchor.MiddleCenter;
			speedText.fontSize = 32;
		}
		pointsText.text = points.ToString() + keeper.GWord("m"); // length
		// Speed in m/s times 3.6 gives km/h, truncated: 25 m/s shows 90.
		speedText.text = ((int)(car.GetComponent<Rigidbody>().velocity.magnitude * 3.6)).ToString() + " " + keeper.GWord("kmph"); // speed
	}
  	
  	void LateUpdate()
	{
	if(car == null)
	{return;}
	// The record only rises, so driving backwards never lowers it. Both labels refresh only on a
	// new record.
	if((int)car.position.z > points)
	{
		points = (int)car.position.z;
		pointsText.text = points.ToString() + keeper.GWord("m");
		speedText.text = ((int)(car.GetComponent<Rigidbody>().velocity.magnitude * 3.6)).ToString() + " " + keeper.GWord("kmph");
		// At most one kilometre is paid per frame. At 2300 m, points/1000 is 2, so levelProgress
		// climbs to 2 over two frames.
		if(levelProgress < points/1000)
		{LevelProgress(1);}
	}
    // background rotation
	rot += 0.2f * Time.deltaTime;
    // Keeps the angle within 0 to 360 while it turns 0.2 degrees per second.
    rot %= 360;
    sky.SetFloat("_Rotation", rot);
	// money panel close
	if(moneyAdd.activeSelf && Time.time > moneyAddTimeout){moneyAdd.SetActive(false);}
	}
}
