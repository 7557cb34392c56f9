/*
 * Fills the main menu's buy and performance labels with translated words from the Keeper object,
 * which is found by name or created from the "Keeper" resource prefab. ChangeLocalization loads
 * the other language into Keeper first, then asks each menu part to redo its labels so they all
 * read the new words.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuScript : MonoBehaviour {
	
	private GameObject keeperObj;
	private Keeper keeper;

	public GameMenu gameMenu;
	public PromptPan promptPan;
	public menuNavigations menuNav;
	public Text[] buyText;
	public Text[] perfText;
	public Font[] font1;
	
	
	void Start(){
		keeperObj = GameObject.Find ("Keeper");
		if (keeperObj == null) 
		{
			keeperObj = Instantiate(Resources.Load("Keeper", typeof(GameObject))) as GameObject;
			keeperObj.name = "Keeper";
		}
		keeper = keeperObj.GetComponent<Keeper> ();

		if (menuNav == null) 
		{
			menuNav = FindObjectOfType<menuNavigations>();
		}

		LocalizeStatic ();
	
	}
	
	public void LocalizeStatic ()
	{
		
		for (int i = 0; i < buyText.Length; i++) {
			buyText[i].text = keeper.GWord("Buy");
		}
		perfText [0].text = keeper.GWord ("Tires");
		perfText [1].text = keeper.GWord ("Engine");
		perfText [2].text = keeper.GWord ("Brakes");

		// Only the first three perfText entries are styled, matching the three labels set above;
		// English uses font1[0] at size 21 and any other language uses font1[1] at size 29.
		for (int i = 0; i < 3; i++) {

			if (keeper.GetCurrentLang() == "EN"){
				
				perfText[i].font = font1[0];
				perfText[i].fontSize = perfText[i].resizeTextMaxSize = 21;
				perfText[i].alignment = TextAnchor.UpperCenter;
				
			} else   {
				
				perfText[i].font = font1[1];
				perfText[i].fontSize = perfText[i].resizeTextMaxSize = 29;
				perfText[i].alignment = TextAnchor.MiddleCenter;
				
			}
		}
	}
	
	public void ChangeLocalization(){ 
		
		// Toggles between codes[0] and codes[1]. Any current code other than codes[0] switches to
		// codes[0].
		string code = (Lang.codes [0] == keeper.GetCurrentLang ()) ? Lang.codes [1] : Lang.codes [0];
		keeper.LoadLang (code);
		gameMenu.LocalizeStatic ();
		promptPan.LocalizeStatic ();
		LocalizeStatic ();
		menuNav.UpdateCar ();
	}
	
}
