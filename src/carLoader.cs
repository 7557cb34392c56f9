/*
 * Runs the car-selection garage. It keeps a selected index carI into ItemsData.list[0], steps past
 * entries with a negative price, handles buying with UserPrefs money, and rebuilds the displayed
 * car. Load destroys the old model and instantiates the entry's prefab. With
 * carMovement.isReloading set, it then loads the wheels through wheelRender, applies grip, power
 * and brake values from the upgrade levels, and resets the centre of mass before disabling
 * carMovement again. Paint and brake lights are changed by matching material names on the model's
 * renderers. Start disables movement and audio, so the car stays still in the menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class carLoader : MonoBehaviour
{
	GameObject model;
	public Material brakesColor;
	public Material brakesColor2;
	/// <summary>
	/// Caches the brake-light state so that ChangeBrakeMat can skip repeated calls. Load sets it to
	/// true so its following false call forces the lights back to normal.
	/// </summary>
	bool brakeMat = true;
	UserPrefs up;
	int carI;

	private void Start()
	{
		carI = UserPrefs.Car;
		up = FindObjectOfType<UserPrefs>();
		GetComponent<carMovement>().enabled = false;
		GetComponent<AudioSource>().enabled = false;
		LoadNext(0);
	}

	public void CheckBefore()
	{
		// Runs when the stored choice differs from carI or CarBoughtGet(-1) is not 1. It keeps the
		// stored car only if that car is bought and its index lies from 1 to Count-1; otherwise it
		// falls back to car 0, writes the choice back and reloads.
		if(UserPrefs.Car!=carI || up.CarBoughtGet(-1)!=1)
		{
			int car = 0;
			if(up.CarBoughtGet(UserPrefs.Car)==1 && UserPrefs.Car > 0 && UserPrefs.Car < ItemsData.list[0].Count)
			{
				car = UserPrefs.Car;
			}
			carI = UserPrefs.Car = car;
			Load(car);
		}
	}

	public void CheckCar()
	{
		bool isBought = up.CarBoughtGet(carI)==1;
		FindObjectOfType<menuNavigations>().CarBoughtStatPans(isBought);
		if(!isBought)
		{
			GameObject.Find("PanelCarBuy/Money").GetComponent<Text>().text = ItemsData.list[0][carI].price.ToString();
			// The buy button works, and the price shows gold, only when the balance covers the
			// price; otherwise the price shows red.
			bool enoughtMoney = up.Money >= ItemsData.list[0][carI].price;
			GameObject.Find("PanelCarBuy/Button").GetComponent<Button>().interactable = enoughtMoney;
			GameObject.Find("PanelCarBuy/Money").GetComponent<Text>().color = enoughtMoney ? new Color(1f,0.8f,0.1f) : new Color(0.75f,0f,0f);
		}
	}

	public void CarBuy()
	{
		int money = up.Money;
		if(money >= ItemsData.list[0][carI].price)
		{
			// Money is deducted before the car is marked as bought. If the balance is short,
			// nothing changes.
			up.Money = (money - ItemsData.list[0][carI].price);
			up.CarBoughtSet(carI);
			FindObjectOfType<menuNavigations>().CarBoughtStatPans(true);
			FindObjectOfType<AudioFx>().PlaySound(0);
			FindObjectOfType<menuNavigations>().UpdateMoney();
		}
	}

	public void LoadNext(int plus)
	{
		// fix if click on next from first car and last is bought
		do
		{
			// Steps with wrap-around at both ends and repeats until the entry has a price that is
			// not negative. With plus 0 and a negative-priced current entry, it steps backward
			// instead. Example: with 4 cars, carI 3 and plus 1, carI becomes 0.
			int carloaderPlusFix = plus;
			if(ItemsData.list[0][carI].price < 0 && plus==0)
			carloaderPlusFix = -1;
			if(carI+carloaderPlusFix < 0)
			{
				carI = ItemsData.list[0].Count - 1;
			}else
			if(carI+carloaderPlusFix > ItemsData.list[0].Count-1)
			{
				carI = 0;
			}else{
				carI+=carloaderPlusFix;
			}
		}while(ItemsData.list[0][carI].price<0);
		// forcefix load if car are not choosed and car was not bought
		if(plus == 0 && up.CarBoughtGet(UserPrefs.Car) != 1)
		{
			// On the initial load (plus 0), an unbought stored car falls back to car 0.
			carI = 0;
		}

		UserPrefs.Car = carI;

		// Only stepping with the arrows resets the shop panel to its default category.
		if(plus != 0)
		{
		// check shop categories
		menuNavigations mN = FindObjectOfType<menuNavigations>();
		// forcefix if car shop panel were closed
		if(!mN.panels[1].activeSelf){mN.PanelActive(1);}
		// default active cat is 0
		mN.panels[1].GetComponent<ShopPan>().toDefault();
		// reactivate because #3 is only for stat panels
		mN.PanelActive(1);
		}
		CheckCar();
		Load(carI);
	}

	public void Load(int carId = 0)
	{
		GetComponent<carMovement>().enabled = false;
		if(model!=null){DestroyImmediate(model);}
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
		model = Instantiate(Resources.Load(ItemsData.list[0][carId].path)) as GameObject;
		model.transform.parent = transform;
		// Entry 3 gets a mass of 1500; all other entries get 1200.
		GetComponent<Rigidbody>().mass = 1200;
		if(carId == 3)
		{
			GetComponent<Rigidbody>().mass = 1500;
		}
		// reload wheels, parts& mass
		GetComponent<carMovement>().enabled = true;
		// freeze wheels render
		GetComponent<carMovement>().isReloading = true;
		// isReloading makes carMovement.FixedUpdate return early while the wheel array is replaced
		// and the stats are applied.
		LoadParts();
		EngineReload();
		GetComponent<carMovement>().DefineCom();
		GetComponent<carMovement>().isReloading = false;
		GetComponent<carMovement>().enabled = false;
		foreach(Transform t in GetComponentsInChildren<Transform>())
		{
			// Every child, including the new model, takes the root object's tag.
			t.tag = gameObject.tag;
		}
		ChangeColor(ItemsData.list[1][up.CarColor].path); // default baloon color
		brakeMat = true;
		ChangeBrakeMat(false); // reset brake meterial both sides
	}

	public void LoadParts(int categoryId = -1, int id = -1)
	{
		// -1 loads every category from 2 upward, but only category 2 (wheels) has an effect.
		if(categoryId==-1) // all
		{for(int i = 2; i < ItemsData.list.Length; i++){LoadParts(i);}}
		else
		{
			if(id==-1) // default
			{
				// The default id is always read from category 2's stored choice.
				id = _getChoosedValByCat(2);
			}
			if(id>=0)
			{
				if(categoryId==2) // wheels
				{
					GetComponentInChildren<wheelRender>().LoadWheels(id);
				}
			}
		}
	}

	private int _getChoosedValByCat(int categoryId)
	{
		int id = -1;
		// Reads the stored string for the current car and category. An empty value picks the
		// default: -1 (load nothing) if the first entry costs more than 0, else 0. A non-numeric
		// value is logged, and the method returns -1.
		string value = up.elGetbyVal(up._carId(-1), categoryId, 3); // get value by <car & category element>
		if(value==string.Empty) // define def value
		{
			return ItemsData.list[categoryId][0].price > 0 ? -1 : 0;
		}
		try{
			id = Convert.ToInt32(value);
		}catch(Exception e){print(e.Message);}
		return id;
	}

	public void EngineReload(int type = -1)
	{
		if(type==-1 || type==0) // handling
		{
			// get wheels
			GetComponent<carMovement>().wheels = GetComponentInChildren<wheelRender>().GetWheelsTransform();
			WheelFrictionCurve grip = new WheelFrictionCurve();
			grip.extremumSlip = 0.2F;
			grip.extremumValue = 1.0F;
			grip.asymptoteSlip = 0.5F;
			grip.asymptoteValue = 0.75F;
			// handling calc
			int add = up.CarEngineGet(0, -1)+1;
			float startfrict = 0.5f;
			float front = startfrict + 0.02f * add; // 2.0 on max
			float rear = startfrict + 0.04f * add; // 4% more front
			grip.stiffness = front;
			// set front & rear (yeah baby) friction
			for(int i =0;i<GetComponent<carMovement>().wheels.Length;i++)
			{
				if(i>=2)// is a rear wheel
				{
					grip.stiffness = rear;
				}
				GetComponent<carMovement>().wheels[i].gameObject.GetComponentInParent<WheelCollider>().sidewaysFriction = grip;
			}
		}
		if(type==-1 || type==1) // speed
		{
			int add = up.CarEngineGet(1, -1)+1;
			// At level 0, add is 1, giving an engine power of 7000 and a speed limit of 21.8.
			int pow = (6000 + 1000 * add); // 60 000 on max
			GetComponent<carMovement>().speedLimit =  20f + 1.8f * add;
			GetComponent<carMovement>().enginePower = pow;
		}
		if(type==-1 || type==2) // brakes
		{
			int add = up.CarEngineGet(2, -1)+1;
			// At level 0, add is 1, giving a brake boost of 30.
			int pow = add * 30; //300 on max
			GetComponent<carMovement>().brakeBoost = pow;
		}
	}

	public void ChangeColor(string path)
	{
		MeshRenderer[] mr = model.GetComponentsInChildren<MeshRenderer>();
		// The loaded material serves only as a color source. Its color is written to "_bodyColor"
		// on each per-renderer material named "color (Instance)", and the copy is then destroyed.
		Material newc = Instantiate(Resources.Load(path, typeof(Material))) as Material;
		for (int k=0;k<mr.Length;k++)
		{
			Material[] mats = mr[k].materials;
			for(int i=0;i<mats.Length;i++)
			{
				if(mats[i].name=="color (Instance)")
				{mats[i].SetColor("_bodyColor", newc.color);}
			}
		}
		Destroy(newc);
	}

	public void ChangeBrakeMat(bool toBrakes)
	{
		// Returns early when there is no model or the lights already match. true copies
		// brakesColor2 into the "lights2" materials, and false copies brakesColor.
		if(model==null || brakeMat==toBrakes)
		{return;}
		brakeMat = toBrakes; // hold
		MeshRenderer[] mr = model.GetComponentsInChildren<MeshRenderer>();
		for (int k=0;k<mr.Length;k++)
		{
			Material[] mats = mr[k].materials;
			for(int i=0;i<mats.Length;i++)
			{
				if(mats[i].name=="lights2 (Instance)")
				{mats[i].CopyPropertiesFromMaterial(toBrakes ? brakesColor2 : brakesColor);}
			}
		}
	}

}
