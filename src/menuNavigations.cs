/*
 * Switches a single loaded scene between menu mode (0) and game mode (1) and drives the menu UI.
 * Awake finds or creates the Keeper object, Start applies keeper.CurrentScene through LoadLevel,
 * and LoadStatic changes that value and reloads scene 1 so the next Start applies it. The rest
 * keeps the menu panels, shop buttons, config switches and the score and money labels in step with
 * UserPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class menuNavigations : MonoBehaviour {
  public GameObject[] canvases;
  public AudioSource[] audioSource;
  public GameObject[] panels;
  public RectTransform ImageConfig;
  public Text Score, Money;
  public GameObject ButtonPlayLevel;
  public GameObject[] configButtons, InGame, InMenu;
  public GameGui guiScript;
  public Button buttonShopColor, buttonShopParts, buttonShopEngine, buttonConfig;
  public PromptPan promptPan;
  GameObject keeperObj;
  Keeper keeper;
  UserPrefs up;
  public GameObject panelCarBuy;
  public GameObject panelCarChange;

  void Awake () {
    keeperObj = GameObject.Find("Keeper");
    if (keeperObj == null) {
      // The copy loaded from Resources is named "Keeper" so the Find above matches it next time.
      keeperObj = Instantiate(Resources.Load("Keeper", typeof(GameObject))) as GameObject;
      keeperObj.name = "Keeper";
    }
    keeper = keeperObj.GetComponent<Keeper>();
    up = GetComponent<UserPrefs>();
  }
	void Start () {
    LoadLevel(keeper.CurrentScene);
    // delE is a one-shot flag: it is cleared before prompt 1 is shown, so the prompt appears once.
    if (keeper.delE) {
      keeper.delE = false;
      promptPan.Show(1);
    }
  }
  public void audioSourceActivate (int id) {
    // activate audioSource[id]
    for (int c = 0; c < audioSource.Length; c++) if (c == id) {
      audioSource[c].gameObject.SetActive(true);
      if (!audioSource[c].GetComponent<audioList>().LoadMute()) audioSource[c].GetComponent<audioList>().Play();
    }
    else {
      audioSource[c].Stop();
      audioSource[c].gameObject.SetActive(false);
    }
  }
  public void ShowCanvas (int id) {
    for (int c = 0; c < canvases.Length; c++) {
      if (c == id) {
        canvases[c].SetActive(true);
        if (c == 0) {
          UpdateCar();
          UpdateConfigButtons();
          panels[0].SetActive(false);
        }
      }
      else canvases[c].SetActive(false);
    }
  }
  /// <summary>
  /// type true means the car is owned, so the play and shop buttons show and the buy panel hides;
  /// false reverses this.
  /// </summary>
  public void CarBoughtStatPans (bool type) {
    ButtonPlayLevel.SetActive(type);
    panelCarBuy.SetActive(! type);
    buttonShopColor.gameObject.SetActive(type);
    buttonShopParts.gameObject.SetActive(type);
    if (type) UpdateButtonColor();
    buttonShopEngine.gameObject.SetActive(type);
  }
  public void LoadLevel (int id) {
    audioSourceActivate(id);
    if (id == 1) {// to game
      FindObjectOfType<carLoader>().CheckBefore();
      Camera.main.GetComponent<cameraFollow>().toGame();
      InGame[1].GetComponent<GameMenu>().Reload(); //gameMenu
      InGame[0].GetComponentInChildren<endlessObjects>().Reload();// endlessStuff
    }
    else if (id == 0) {// to menu
      promptPan.gameObject.SetActive(true);
      Camera.main.GetComponent<cameraFollow>().toMenu();
      UpdateCar();
      UpdateConfigButtons();
      // Each panel is switched on and then off, which runs its components' Awake and OnEnable once
      // while leaving the panel hidden.
      for (int c = 0; c < panels.Length; c++) {
        panels[c].SetActive (true);
        panels[c].SetActive(false);
      }
      UpdateButtonColor();
    }
    canvases[0].SetActive(id != 1); // PreGameCanvas
    GameObject.Find("car").GetComponent<carMovement>().enabled = id == 1;
    GameObject.Find("car").GetComponent<AudioSource>().enabled = id == 1;
    for (int c = 0; c < InGame.Length; c++) InGame[c].SetActive(id == 1);
    for (int c = 0; c < InMenu.Length; c++) {
      InMenu[c].SetActive(id == 0);
      // In game mode the menu-only objects are destroyed rather than hidden, so they exist again
      // only after the scene is reloaded.
      if (id == 1) Destroy(InMenu[c]);
    }
    if (id == 0) {
      keeper.showOnLoad = true;
      carLoader loader = FindObjectOfType<carLoader>();
      for (int c = 0; c < ItemsData.list[0].Count; c++) loader.LoadNext(1);
    }
  }
  public void LoadStatic (int id) {
    Time.timeScale = 1f;
    keeper.CurrentScene = id;
    SceneManager.LoadScene(1);
  }
  public void UpdateButtonColor() {
    // up.CarColor indexes ItemsData.list[1]; the material is copied only to read its colour, and
    // the copy is destroyed right away.
    Material mat2 = Instantiate(Resources.Load(ItemsData.list[1][up.CarColor].path, typeof(Material))) as Material;
    buttonShopColor.GetComponent<GUISwitch>().object1.GetComponent<UnityEngine.UI.Image>().color = mat2.color;
    buttonShopColor.GetComponent<GUISwitch>().object2.GetComponent<UnityEngine.UI.Image>().color = mat2.color;
    Destroy(mat2);
  }
  public void UpdateCar () {
    Score.text = keeper.GWord("score") + up.Score + "m";
    UpdateMoney();
  }
  public void UpdateMoney () {
    Money.text = up.Money.ToString();
  }
  public void AddMoney (int amount) {
    GameObject cpan = GameObject.Find("CPan");
    // Money is added only while an object named "CPan" exists and is active; otherwise the amount
    // is dropped.
    if (cpan == null || ! cpan.activeSelf) return;
    up.Money = up.Money + amount;
    UpdateMoney();
  }
  public void SaveProgress () {
    // Progress counts only when the points do not exceed the car's z. For example, with the car at
    // z 400, 340 points are saved and 450 are not.
    if (guiScript.getPoints() <= guiScript.car.transform.position.z) {
      if (guiScript.getPoints() > up.Score) up.Score = guiScript.getPoints();
      up.Money = guiScript.getMoney() + up.Money;
    }
  }
  public void ResetPrefs(bool prompt = true) {
    // With prompt set, the reset waits for confirmation on prompt panel 0.
    if (! prompt) {
      UserPrefs.Reset();
      LoadStatic(0);
    }
    else promptPan.Show(0);
  }
  public void PanelActive (int id) {
    // An id whose panel is already open closes that panel. For shops, index 2 resets through
    // ShopPan3d and index 1 through ShopPan, index 3 keeps its state, and the play and config
    // buttons come back.
    if ((id != -1) && (panels[id].activeSelf)) {// если выбора нет - выходим
      if (id >= 1) {// сохраняем выбор
		if (id == 2) panels[id].GetComponent<ShopPan3d>().toDefault();
        else if (id != 3) panels[id].GetComponent<ShopPan>().toDefault();
		ButtonPlayLevel.SetActive(true);
        buttonConfig.gameObject.SetActive(true);
      }
      panelCarChange.SetActive(true);
      panels[id].SetActive(false);
    }
    else {
      panelCarChange.SetActive(true);
      if (id >= 1) ButtonPlayLevel.SetActive(false);
      // Otherwise panel id opens and every other open panel from 0 to 3 is closed through a
      // synthetic click on its own button, while higher panels are simply hidden; id -1 opens
      // nothing and only closes.
      for (int c = 0; c < panels.Length; c++) {// поочерёдно показываем панели и прячем все прежние
        if (c == id) {
          panels[c].SetActive(true);
          if (id == 2) panels[c].GetComponent<ShopPan3d>().toDefault();
          else if (id >= 1) panels[c].GetComponent<ShopPan>().Refresh(false);
        }
        else if (panels[c].activeSelf) {// выбор/не выбор
          switch (c) {
            case 0: buttonConfig.OnPointerClick (new UnityEngine.EventSystems.PointerEventData (UnityEngine.EventSystems.EventSystem.current)); break;
            case 1: buttonShopColor.OnPointerClick(new UnityEngine.EventSystems.PointerEventData (UnityEngine.EventSystems.EventSystem.current)); break;
            case 2: buttonShopParts.OnPointerClick(new UnityEngine.EventSystems.PointerEventData (UnityEngine.EventSystems.EventSystem.current)); break;
            case 3: buttonShopEngine.OnPointerClick(new UnityEngine.EventSystems.PointerEventData (UnityEngine.EventSystems.EventSystem.current)); break;
            default: panels[c].SetActive(false); break;
          }
        }
      }
      // While a shop panel (id 1 and up) is open, the play and config buttons and the car-change
      // panel stay hidden.
      if (id >= 1) {
        ButtonPlayLevel.SetActive(false);
        buttonConfig.gameObject.SetActive(false);
        panelCarChange.SetActive(false);
      }
    }
  }
  public void UpdateConfigButtons() {// visual settings
    // Each GUISwitch shows state 1 for muted channels 0 and 1 and for the "RU" language, and state
    // 0 otherwise.
    if (UserPrefs.isMusicMuted(0)) configButtons[0].GetComponent<GUISwitch>().ChangeObjectTo(1);
    else configButtons[0].GetComponent<GUISwitch>().ChangeObjectTo(0);
    if (UserPrefs.isMusicMuted(1)) configButtons[1].GetComponent<GUISwitch>().ChangeObjectTo(1);
    else configButtons[1].GetComponent<GUISwitch>().ChangeObjectTo(0);
    if (keeper.GetCurrentLang() == "RU") configButtons[2].GetComponent<GUISwitch>().ChangeObjectTo(1);
    else configButtons[2].GetComponent<GUISwitch>().ChangeObjectTo(0);
  }
}
