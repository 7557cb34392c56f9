/*
 * Runs the loading screen. Start fills the version label, a random icon and one of two annotation
 * texts, then LoadLevel starts LoadLevelStep, which loads scene 1 asynchronously while animating
 * the loading bar and unloads scene 0 once the load is done. CheckVer, when started, fetches a
 * version text through DoWWW, shows PanelVersion if that text differs from the running version,
 * and then moves on to LoadLevel. Download opens a fixed store link and ends the process.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Diagnostics;

public class Loading : MonoBehaviour {
  public Keeper keeper;
  public GameObject PanelVersion;
  public Text[] version;
  public Image icon;
  public Sprite[] sprites;
  public Image LoadingBar;
  public Text annotationText;
	void Start () {
    version[0].text = keeper.GWord("app_name") + " " + UnityEngine.Application.version;
    icon.sprite = sprites[Random.Range(0, sprites.Length)];
    // Random.Range with ints excludes the upper bound, so the key is always "anno_0" or "anno_1".
    annotationText.text = keeper.GWord("anno_" + Random.Range(0, 2));
    PanelVersion.SetActive(false);
    LoadLevel();
	}
  public void LoadLevel () {
    PanelVersion.SetActive(false);
    StartCoroutine(LoadLevelStep());
  }
  IEnumerator LoadLevelStep ()
  {
    AsyncOperation async = SceneManager.LoadSceneAsync(1);
 
 
    // While the asynchronous operation to load the new scene is not yet complete, continue waiting until it's done.
    while (!async.isDone)
    {
      // The fill ping-pongs by 0.01 per frame: it shrinks while fillClockwise until it reaches 0,
      // then grows to 1 and flips back, so one sweep takes about 100 frames.
      if (LoadingBar.fillClockwise) {
        if (LoadingBar.fillAmount <= 0) {
          LoadingBar.fillAmount = 0f;
          LoadingBar.fillClockwise = false;
        }
        else LoadingBar.fillAmount -= 0.01f;
      }
      else {
        if (LoadingBar.fillAmount >= 1) {
          LoadingBar.fillAmount = 1f;
          LoadingBar.fillClockwise = true;
        }
        else LoadingBar.fillAmount += 0.01f;
      }
      LoadingBar.transform.Rotate(Vector3.forward * 2f);
      yield return null;
    }
    SceneManager.UnloadScene(0);
  }
  public void Download () {
    Application.OpenURL("https://play.google.com/store/apps/details?id=com.Valtenex.Cargame");
    Process proc = Process.GetCurrentProcess();
    proc.Kill();
    Application.Quit();
  }
  void CheckVer () {
    StartCoroutine(DoWWW("http://updates.example/DriverInAHurry/version.php", delegate(WWW hs_post) {
      version[1].text = hs_post.text;
      if (version[1].text != "Новая Версия: Обновление.." && version[1].text != string.Empty && hs_post.text != string.Empty && hs_post.text != UnityEngine.Application.version) {
        PanelVersion.SetActive(true);
        
      }
      if (hs_post.progress == 1f) {
        LoadLevel();
      }
    }));
  }
  IEnumerator DoWWW (string post_url, System.Action<WWW> complete) {
    WWW hs_post = new WWW(post_url);
    // Yielding the WWW pauses the coroutine until the request has finished, so the callback always
    // sees a completed request.
    yield return hs_post;
    complete(hs_post);
  }
}
