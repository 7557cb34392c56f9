/*
 * Shows a modal prompt and hides the car change panel while it is open; any button restores that
 * panel. Show picks the text and the button set by id: id 1 gives a fixed two-language notice with
 * only OK, and every other id gives the translated "prom_0" text with Yes and No. Awake gets the
 * Keeper object, closes a panel left active in the scene and sets the button captions.
 */
using UnityEngine;
using UnityEngine.UI;

public class PromptPan : MonoBehaviour {
	
	public Text text;
	public GameObject canvasImg;
	public menuNavigations menuNav;
	public GameObject buttonYes;
	public GameObject buttonNo;
	public GameObject buttonOK;

	/// <summary>
	/// Holds the raw id passed to Show, and ButtonYes acts on it.
	/// </summary>
	private int promptId = -1;
	private GameObject keeperObj;
	private Keeper keeper;

	public void Show(int id)
	{
		promptId = id;
		switch (promptId) {
		case 1: {
			WindowType(1);
			text.text = ("Because of the configuration changes all your data was removed except 'Coins' and 'Distance'. Because of these inconveniences we added you '20 000 coins' as a bonus.\r\nВ связи с изменением в настройках, мы удалили все ваши данные, кроме 'Монет' и 'Дистанции'. В связи с этими неудобствами мы добавили вам '20 000 монет' в качестве бонуса");
			break;
		}
		
		default: {
			WindowType(0);
			text.text = keeper.GWord ("prom_" + 0);
			break;
		}
		}

		canvasImg.SetActive (true);
		menuNav.panelCarChange.SetActive (false);
	}

	private void WindowType(int id)
	{
		if (id == 0) {
			buttonYes.SetActive (true);
			buttonNo.SetActive (true);
			buttonOK.SetActive (false);		
		} else {
			buttonYes.SetActive (false);
			buttonNo.SetActive (false);
			buttonOK.SetActive (true);
		}
	}

	public void ButtonYes()
	{
		// Only a prompt opened with id 0 resets prefs; other ids that reach the default branch
		// show the same Yes and No buttons, but Yes just closes the panel.
		if (promptId == 0) {
			menuNav.ResetPrefs(false);
		}
		canvasImg.SetActive (false);
		menuNav.panelCarChange.SetActive (true);
	}

	public void ButtonOK()
	{
		canvasImg.SetActive (false);
		menuNav.panelCarChange.SetActive (true);
	}

	public void ButtonNo()
	{
		canvasImg.SetActive (false);
		menuNav.panelCarChange.SetActive (true);
	}

	void Awake()
	{
		keeperObj = GameObject.Find ("Keeper");
		if (keeperObj == null) 
		{
			keeperObj = Instantiate(Resources.Load("Keeper", typeof(GameObject))) as GameObject;
			keeperObj.name = "Keeper";
		}
		keeper = keeperObj.GetComponent<Keeper> ();

		if (canvasImg.activeSelf) {
			canvasImg.SetActive (false);
			menuNav.panelCarChange.SetActive (true);
		}

		LocalizeStatic ();
	}

	public void LocalizeStatic ()
	{
		// Skips relabelling while Awake has not yet set keeperObj.
		if (keeperObj == null) {
			return;
		}
		buttonYes.GetComponentInChildren<Text>().text = keeper.GWord("Yes");
		buttonNo.GetComponentInChildren<Text>().text = keeper.GWord("No");
	}
}
