/*
 * Drives a Unity shop panel whose buttons show one page of items and let the player buy or equip
 * them. The id field picks the mode: 1 is car colors, values above 1 are item categories stored
 * per car in UserPrefs, and 0 or less turns each button into a performance upgrade slot from
 * ItemsData.Performance. Awake locates Keeper and UserPrefs, and Start resets the selection and
 * does a full Refresh. Pressing a button either previews a color through carLoader or calls Buy,
 * which charges UserPrefs.Money, saves the result and refreshes. The fields choosed and loaded
 * hold global item indexes that Refresh compares to pick each button's look.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
public class ShopPan : MonoBehaviour {
	/// <summary>
	/// Found by name, or created from the Keeper prefab in Resources when the scene has none.
	/// </summary>
	private GameObject keeperObj;
	private Keeper keeper;

	public GameObject[] buttons;
	public GameObject buttonNext;
	public GameObject buttonPrev;

	private int page;
	/// <summary>
	/// Global index of the selected item, where choosed is page * 4 + button; loaded is the owned
	/// or equipped one, and -1 means nothing is owned.
	/// </summary>
	private int choosed;
	private int loaded;
	private UserPrefs up;
	public int id = -1;

	/// <summary>
	/// Lets Refresh tell whether Start has run yet.
	/// </summary>
	bool isLoaded = false;


	public int Page
    {
		get { return page; }
		set { page = value; }
	}

	void Awake()
	{
		keeperObj = GameObject.Find("Keeper");
		if(keeperObj==null)
		{
			keeperObj = Instantiate(Resources.Load("Keeper", typeof(GameObject))) as GameObject;
			// Renaming drops the "(Clone)" suffix that Instantiate adds, so later lookups by the
			// name "Keeper" find this object.
			keeperObj.name = "Keeper";
		}
		keeper = keeperObj.GetComponent<Keeper>();
		up = FindObjectOfType<UserPrefs>();
	}

	void Start()
    {
		choosed = loaded = 0;
		isLoaded = true;
		Refresh(true);
    }

    public void PressButton(int buttonId)
    {
		// For example, page 2 and button 1 give choosed 9.
		choosed = page * 4 + buttonId;
		if (id >= 1) {
			// Item modes only preview the color on the car and move the highlight, with no charge.
			FindObjectOfType<carLoader>().ChangeColor(ItemsData.list[id][choosed].path);
			Refresh(false);
		} else {
            Buy();
        }
	}

    int getGlobalValue(int value)
    {
        // With 4 buttons on page 1, value 2 maps to global index 6.
        return value + (page * buttons.Length);
    }

	public void Refresh(bool isFull = false)
	{
		if(isLoaded==false)
		{
			// Start runs the full Refresh itself, so this call returns right after it.
			Start();
			return;
		}
		int balance = up.Money;
		int status;
		string stored;
        if (isFull)
        {
			//first run
            if (id == 1)
            {
                loaded = choosed = up.CarColor;
            }
            else if (id > 1)
            {
				stored = up.elGetbyVal(up._carId(), id, 3);
				if(stored!=string.Empty)
                {
					try
					{
						// A stored value that fails to parse counts as missing.
						loaded = choosed = Convert.ToInt32(stored);
					}
					catch(Exception)
                    {
						stored = string.Empty;
                    }
                }
                // With no saved value, a free first item counts as owned (0) and a paid one leaves
                // nothing owned (-1).
                if(stored==string.Empty) loaded = choosed = (ItemsData.list[id][0].price > 0 ? -1 : 0);
			}

        }
        for (int i = 0; i < buttons.Length; i++)
        {
            status = 0;
            if (id > 0)
            {
                //update global value;
                int currValue = getGlobalValue(i);

                if(id >= (ItemsData.list.Length))
                {
					buttons[i].SetActive(false);
					continue;
				}
                if (currValue < ItemsData.list[id].Count && currValue >= 0)
                {
                    buttons[i].SetActive(true);
                }
                else
                {

                    buttons[i].SetActive(false);
                    continue;
                }

                int price = ItemsData.list[id][currValue].price;
                // Loads a copy of the material only to read its color, then destroys the copy.
                Material iconMaterial = Instantiate(Resources.Load(ItemsData.list[id][currValue].path, typeof(Material))) as Material;
                GameObject.Find(this.name + "/" + buttons[i].name + "/icon").GetComponent<Image>().color = iconMaterial.color;
                Destroy(iconMaterial);

                // Example: loaded 0, choosed 3, balance 100, price 50 gives status 2. A selected
                // owned item gives 0, an unaffordable unowned item gives 1, and anything else
                // gives -1.
                if (currValue != loaded && currValue == choosed && balance >= price)
                {
                    status = 2;
                }
                else if (currValue == choosed && currValue == loaded)
                {
                    status = 0;
                }
                else if (currValue != loaded && balance < price)
                {
                    status = 1;
                }
                else
                {
                    status = -1;
                }

                // The selected button is disabled, so pressing it again has no effect.
                buttons[i].GetComponent<Button>().interactable = currValue != choosed;
                buttons[i].GetComponentInChildren<Text>().text = price.ToString();

                if (currValue == loaded)
                {
                    // The owned item's price is tinted gold and the others are black.
                    buttons[i].GetComponentInChildren<Text>().color = new Color(0.78f, 0.7f, 0.35f);
                }
                else
                {
                    buttons[i].GetComponentInChildren<Text>().color = new Color(0f, 0, 0);
                }
            }
            else
            {
				//Cent-Title Text
                Text costText = buttons[i].transform.Find("TextCost").GetComponent<Text>();
				//Down Left-Text : Level
                Text levelLabel = GameObject.Find(this.name + "/" + buttons[i].name + "/TextLevel").GetComponent<Text>();
                string levelText = keeper.GWord("Level");
				//Get the car's current level
                int currValue = up.CarEngineGet(i);
                int max = new ItemsData.Performance().getAmount(i);
                // Example: max 5 and level 4 give 4 + 1 >= 5, so the slot counts as maxed.
                if (currValue + 1 >= max) //if current level is maximum, disable the button and does nothing.
				{
					buttons[i].GetComponent<Button>().interactable = false;
                    status = 0;
                    levelLabel.text = levelText + " Maxed";
                    costText.gameObject.SetActive(false);

				}

				else //else, show the price and check if the balance is enough to level up.
                {

					int price = new ItemsData.Performance().getPrice(i, currValue + 1);
                    levelLabel.text = levelText + " " + (currValue + 1) + "/" + new ItemsData.Performance().getAmount(i);
                    if(costText.gameObject.activeSelf==false)
                        costText.gameObject.SetActive(true);
                    costText.text = price.ToString();
                    if (balance < price)
                    {
                        buttons[i].GetComponent<Button>().interactable = false;
                        status = 1;
                    }
                    else if (balance >= price)
                    {
                        buttons[i].GetComponent<Button>().interactable = true;
                        status = -1;
                    }
                    else
                    {
                        status = -1;
                    }
                }

			}
			//Status
			//status: result
			//0: buyed
			//1: not enough balance!
			//2: canbuy
			//-1: hide
            GameObject statusObj;
            try
            {
                statusObj = GameObject.Find(this.name + "/" + buttons[i].name + "/Status");
            }
            catch (Exception e)
            {
				print(e.Message);
                buttonNext.SetActive(false);
                continue;
            }
            // GUISwitch shows the state that matches the status code listed above.
            statusObj.GetComponent<GUISwitch>().ChangeObjectTo(status);
		}

	}

	bool isChoosedOrBought(int buttonId)
    {
		// States 2 and 3 mean the item is already held, the same test Buy uses.
		if (up.itemGet(up._carId(), id, buttonId) == 2 || up.itemGet(up._carId(), id, buttonId) == 3) return true;
		return false;
    }

    public void toDefault()
    {
        if (id > 0) {
			Start();
            // Turns the global index back into a button index, so PressButton rebuilds the same
            // choosed value. With nothing equipped (-1) there is no item to go back to.
            if (loaded >= 0) PressButton(loaded - (page * 4));

        } else Refresh(false);
    }
	
	public void Buy()
    {
		int price;
        if (id > 0)
        {
			if (id > 1){
				// An item already held is equipped with no charge.
				int state = up.itemGet(up._carId(),id, choosed);
				if (state == 2 || state == 3) {
                    loaded = choosed;
                    up.itemSet(up._carId(), id, choosed);
                    Refresh(false);
                    return;
                }
			}
            price = ItemsData.list[id][choosed].price;

        }else
        {
            // Price of the next level for the chosen slot.
            price = new ItemsData.Performance().getPrice(choosed, up.CarEngineGet(choosed) + 1);
        }
		if(up.Money>=price)
		{
            // A price of -1 ends the purchase with no money taken.
            if (price == -1) return;
            up.Money -= price;
			if(id==1)
			{
                // The color is saved as CarColor and the menu's color button is updated to match.
                loaded = up.CarColor = choosed;
                FindObjectOfType<menuNavigations>().UpdateButtonColor();
            }
			else if(id>1)
            {
				loaded = choosed;
				up.itemSet(up._carId(), id, choosed);
			}
            else
            {

                // Raises the slot's level by one and reloads the car's engine to apply it.
                up.CarEngineSet(choosed, up.CarEngineGet(choosed) + 1);
                FindObjectOfType<carLoader>().EngineReload(choosed);
            }
            // Every successful purchase plays a sound, updates the money display and redraws the
            // buttons.
            FindObjectOfType<AudioFx>().PlaySound(0);
			FindObjectOfType<menuNavigations>().UpdateMoney();
			Refresh(false);
		}
	}

	public void ChangePage(int next) //next arrow.
	{
        page += next;
        // Hides Next when the first index of the following page is past the list; with 4 buttons,
        // page 1 and 8 items, index 8 >= 8 hides it.
        if (getGlobalValue(4) >= ItemsData.list[id].Count)
        {
            buttonNext.SetActive(false);
        }
        else
        {
            buttonNext.SetActive(true);

        }
        // Prev is hidden only on page 0.
        if (getGlobalValue(0) <= 0)
        {
            buttonPrev.SetActive(false);
        }
        else
        {
            buttonPrev.SetActive(true);

        }
        // Uses the default isFull false, so loaded and choosed keep their values across pages.
        Refresh();
    }

	void Update () {
	
	}
}
