/*
 * Runs one paged category of the car parts shop, where each button shows one item with its price,
 * a status caption and a 3D preview model. A page offset turns button slots into item indices. The
 * selected index, the money in UserPrefs and the saved item status for the current car decide each
 * caption and color. PressButton buys the selected item when it can; otherwise it selects the
 * pressed item, loads its mesh on the car and installs it if already bought, then refreshes every
 * button. Start sets the page arrows and loads the installed item before the first Refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopPan3d : MonoBehaviour {

	// Ссылки в интерфейса
	private Keeper keeper;
	public GameObject[] buttons;
	public GameObject buttonNext;
	public GameObject buttonPrev;
	public int categoryId = 2;// 0 - корпус, 1 - диск, 2 - спойлер
	public UserPrefs up;
	private GameObject keeperObj;

	// Параметры и данные
	private int page;
	/// <summary>
	/// Item index picked in this panel, not a button slot; -1 means none, which _getChoosed returns
	/// when nothing is installed and item 0 has a price.
	/// </summary>
	private int selected = -1;
	/// <summary>
	/// Shader taken from a copy of the UI3dItem material and put on every material of each preview
	/// model.
	/// </summary>
	private Shader item3dShader;

	// Инициализация ссылок
	void Awake()
	{
		keeperObj = GameObject.Find ("Keeper");
		if (keeperObj == null) 
		{
			keeperObj = Instantiate(Resources.Load("Keeper", typeof(GameObject))) as GameObject;
			keeperObj.name = "Keeper";
		}
		keeper = keeperObj.GetComponent<Keeper> ();

		if (up == null) 
		{
			up = FindObjectOfType<UserPrefs>();
		}
		item3dShader = (Instantiate(Resources.Load("Materials/UI3dItem", typeof(Material))) as Material).shader; 
	}

	void Start () {
		ChangePage (0);
		toDefault ();
	}

	public void toDefault()
	{
		selected = _getChoosed ();
		load3dMesh (selected);
		Refresh ();
	}
	
	public void Refresh ()
	{
		for (int i = 0; i < buttons.Length; i++) {
			buttonUpdate(i);
		}
	}
	
	private void buttonUpdate (int buttonId) {
		
		// Slots past the end of the category are hidden and skipped; for example, 5 items with 4
		// buttons on page 1 leave only slot 0 shown, as index 4.
		buttons [buttonId].SetActive ((_globalValue(buttonId) < _getItemsAmount()));
		if (!buttons [buttonId].activeSelf)
			return;
		ShopBut3d shopButton = buttons [buttonId].GetComponent< ShopBut3d > ();

		// Free or negative prices are shown as "0".
		shopButton.Price = getPrice(buttonId) > 0 ? getPrice(buttonId).ToString() : "0";
		// Price is red when the item is not owned and the money is short, black when it is
		// installed or bought, and yellow when it is affordable.
		string color = "#E81937FF"; //red
		if (_isChoosedOrBought (buttonId)) {
			color = "#000000FF"; //black
		} else if (_isMoneyEnough(buttonId) && !_isChoosedOrBought(buttonId)) {
			color = "#EEB742FF"; //yellow
		}
		shopButton.PriceColor = _getColorFromHex (color);

		// Branches are tried in order: a selected, affordable, unowned item reads Buy. A selected
		// item that is bought but not installed, or one that is unaffordable, falls through to
		// Disabled.
		if (_isSelected (buttonId) && _isMoneyEnough(buttonId) && !_isChoosedOrBought(buttonId)) { // Надпись "купить"
			shopButton.ButtonText = keeper.GWord("Buy");
			shopButton.Interactable = true;
			shopButton.ButtonColor = _getColorFromHex ("#EEB742FF"); //yellow
		} else if (_isSelected (buttonId) && _isChoosed (buttonId)) { // Надпись "установлено"
			shopButton.ButtonText = keeper.GWord("Installed");
			shopButton.Interactable = false;
			shopButton.ButtonColor = _getColorFromHex ("#42EE4AFF"); //green
		} else if (!_isSelected (buttonId) && _isBought (buttonId)) { // Надпись "установить"
			shopButton.ButtonText = keeper.GWord("Install");
			shopButton.Interactable = true;
			shopButton.ButtonColor = _getColorFromHex ("#42AEEEFF"); //blue
		} else if (!_isSelected (buttonId) && !_isBought (buttonId)) { // Надпись "выбрать"
			shopButton.ButtonText = keeper.GWord("Select");
			shopButton.Interactable = true;
			shopButton.ButtonColor = _getColorFromHex ("#42AEEEFF"); //blue
		} else { // Надпись "недоступно"
			shopButton.ButtonText = keeper.GWord("Disabled");
			shopButton.Interactable = false;
			shopButton.ButtonColor = _getColorFromHex ("#E81937FF"); //red
		}

		load3dUI (buttonId);
	}
	
	public void PressButton(int buttonId) {
		// This is the same test as the Buy caption, so a press buys only when the button shows
		// Buy; any other press previews and selects the item.
		if (_isSelected (buttonId) && _isMoneyEnough(buttonId) && !_isChoosedOrBought(buttonId))
		{//Покупка
			Buy ();
		} else {
			load3dMesh(_globalValue(buttonId));
			selected = _globalValue (buttonId);
			// Selecting an already bought item also installs it for the current car; unbought
			// items are only previewed.
			if(_isBought (buttonId)){
				up.itemSet(up._carId(-1), categoryId, selected);
			}
		}
		Refresh ();
	}

	private void load3dMesh(int id)
	{
		FindObjectOfType<carLoader> ().LoadParts (categoryId, id);
	}

	private void load3dUI (int buttonId) {
		// Removes the previous preview under this button by its hierarchy path, with the material
		// copies made for it below, before adding the new one.
		GameObject oldItem = GameObject.Find (this.name + "/" + buttons [buttonId].name + "/3dItem");
		if (oldItem != null) foreach (Renderer oldRend in oldItem.GetComponentsInChildren<Renderer> ()) foreach (Material m in oldRend.materials) Destroy (m);
		Destroy (oldItem);
		// The preview prefab is loaded from the item's path in ItemsData and parented to the
		// button, then scaled by 100 and turned 270 degrees about Y.
		GameObject item = Instantiate (Resources.Load (ItemsData.Get(categoryId, _globalValue(buttonId)).path, typeof(GameObject))) as GameObject;
		item.transform.parent = buttons [buttonId].transform;
		item.AddComponent<RectTransform> ();
		item.GetComponent<RectTransform> ().localScale = Vector3.one * 100;
		item.GetComponent<RectTransform> ().localRotation = Quaternion.identity;
		item.GetComponent<RectTransform> ().Rotate (0, 270, 0);
		item.GetComponent<RectTransform> ().localPosition = new Vector3 (-65.8f, 0.5f);
		item.name = "3dItem";
		item.layer = 5;// 5 - UI
		
		Transform[] modelObj = item.GetComponentsInChildren<Transform> (); 
		// Layer 5 is set on every child too, since a child does not take its layer from its
		// parent.
		for (int i = 0; i < modelObj.Length; i++) {
			modelObj[i].gameObject.layer = 5;
			Renderer objRend = modelObj[i].GetComponent<Renderer> ();
			if(objRend != null){
				// Errors while swapping shaders are printed and skipped, so one renderer that
				// fails does not stop the rest.
				try {
					Material[] objMats = objRend.materials;
					for(int j = 0; j < objMats.Length; j++){
						objMats[j].shader = item3dShader;
					}
				} catch (System.Exception ex) {print(ex.Message); }
			}
		}
	}
	
	
	private void Buy ()
	{
		// Statuses 2 and 3 are the ones _isBought and _isChoosed test, so an owned item is not
		// charged again.
		int itemstat = up.itemGet (up._carId (-1), categoryId, selected);
		if (itemstat == 2 || itemstat == 3)
			return;

		int cost = ItemsData.list [categoryId] [selected].price;
		if (up.Money >= cost) {
			// A negative price is refused even though any balance covers it, so a purchase cannot
			// raise the money.
			if(cost < 0){
				return;
			}
			up.Money -= cost;
			up.itemSet (up._carId (-1), categoryId, selected);
			FindObjectOfType<AudioFx> ().PlaySound (0);
			FindObjectOfType<menuNavigations> ().UpdateMoney ();
		} 
	}

	
	public void ChangePage(int next)
	{
		page += next;
		// Next is hidden when the first index of the following page is past the end; for example,
		// 4 buttons, 8 items and page 1 give 8 >= 8.
		if (_globalValue (buttons.Length) >= _getItemsAmount()) {
			buttonNext.SetActive(false);
		} else {
			buttonNext.SetActive (true);
		}
		
		// Prev is hidden on page 0, where slot 0 maps to index 0.
		if (_globalValue (0) <= 0) {
			buttonPrev.SetActive(false);
		} else {
			buttonPrev.SetActive (true);
		}
		
		// ChangePage(0) from Start only sets the arrows, and toDefault does the first Refresh.
		if (next != 0) {
			Refresh();//Обновить всю панель
		}
	}

	private bool _isSelected (int buttonId)
	{
		if (selected == _globalValue (buttonId)) {
			return true;
		}
		return false;
	}

	private int _globalValue (int value)
	{
		// Turns a slot into an item index: slot 2 on page 1 with 4 buttons is item 6.
		return value + page * buttons.Length;
	}

	private bool _isChoosedOrBought (int buttonId)
	{
		if (_isChoosed (buttonId) || _isBought (buttonId)) {return true;}
		return false;
	}
	
	private bool _isChoosed (int buttonId)
	{
		// A free item 0 counts as installed when no item is saved as installed, as in _getChoosed.
		if (_globalValue (buttonId) == 0 && ItemsData.list [categoryId][0].price <= 0 && up.elGetbyVal (up._carId (-1), categoryId, 3) == string.Empty) {
			return true;
		}
		return up.itemGet(up._carId(-1), categoryId, _globalValue (buttonId)) == 3;
	}

	private bool _isBought (int buttonId)
	{
		// A free item 0 counts as bought on every car, even without a saved status.
		if (_globalValue (buttonId) == 0 && ItemsData.list [categoryId][0].price <= 0) {
			return true;
		}
		return up.itemGet(up._carId(-1), categoryId, _globalValue (buttonId)) == 2;
	}

	private int _getChoosed ()
	{
		int id = -1;
		string stored = up.elGetbyVal (up._carId (-1), categoryId, 3);
		if (stored == string.Empty) {
			// With nothing stored, a free item 0 is taken as installed, and a priced one leaves
			// nothing selected (-1).
			return (ItemsData.list [categoryId] [0].price > 0) ? -1 : 0;
		} else {
			// A stored value that is not a number is printed and leaves -1.
			try {id = System.Convert.ToInt32(stored);} catch ( System.Exception ex ) {print(ex.Message); };
		}
		return id;
	}

	private int _getItemsAmount()
	{
		return ItemsData.list [categoryId].Count;
	}

	private bool _isMoneyEnough(int buttonId)
	{
		// Past-the-end indices never count as affordable, which also keeps the list lookup in
		// range.
		if (_globalValue (buttonId) >= _getItemsAmount())
			return false;
		return (up.Money >= ItemsData.list [categoryId] [_globalValue (buttonId)].price);
	}

	private int getPrice (int buttonId)
	{
		if (_globalValue (buttonId) >= _getItemsAmount())
			return -1;
		return ItemsData.list [categoryId] [_globalValue (buttonId)].price;
	}

	private Color _getColorFromHex(string hex)
	{
		Color newcolor = new Color();
		ColorUtility.TryParseHtmlString (hex, out newcolor);
		return newcolor;
	}
}
