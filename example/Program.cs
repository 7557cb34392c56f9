// The start: registers the scenes, loads the loading scene and then runs the frames that the
// commands on standard input ask for, one command a line, until the input ends.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program {
	public static void Main () {
		Start ();
		string line;
		while ((line = Console.In.ReadLine ()) != null) Command (line, Console.Out);
	}

	/// <summary>Registers the scenes and runs the frame that loads the loading scene.</summary>
	public static void Start () {
		Scenes.Register ();
		SceneManager.LoadScene (0);
		Engine.Frame ();
	}

	/// <summary>
	/// Runs one command: wait S, click NAME, down NAME, up NAME, key NAME, axis NAME V, tilt X,
	/// mouse X Y, show. A command that can't be done is reported on stderr.
	/// </summary>
	public static void Command (string line, TextWriter output) {
		string[] a = line.Split ((char[]) null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return;
		try {
			switch (a [0]) {
			case "wait": Engine.Run (Number (a [1])); break;
			case "click":
				Button button = GameObject.Find (a [1])?.GetComponent<Button> ();
				if (button == null) throw new ArgumentException ("no active button " + a [1]);
				Do (() => button.OnPointerClick (new PointerEventData (EventSystem.current)));
				break;
			case "down":
			case "up":
				HoldButton hold = GameObject.Find (a [1])?.GetComponent<HoldButton> ();
				if (hold == null) throw new ArgumentException ("no active hold button " + a [1]);
				Do (() => hold.hold (a [0] == "down"));
				break;
			case "key":
				Input.PressKey ((KeyCode) Enum.Parse (typeof (KeyCode), a [1], true));
				Engine.Frame ();
				break;
			case "axis": Input.SetAxis (a [1], Number (a [2])); break;
			case "tilt": Input.acceleration = new Vector3 (Number (a [1]), 0f, 0f); break;
			case "mouse": Input.mousePosition = new Vector3 (Number (a [1]), Number (a [2]), 0f); break;
			case "show": output.Write (Show ()); break;
			default: throw new ArgumentException ("unknown command");
			}
		} catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException) {
			Console.Error.WriteLine (line + ": " + (e is IndexOutOfRangeException ? "missing argument" : e.Message));
		}
	}

	/// <summary>The screen: each active Text as "path: text", in hierarchy order.</summary>
	public static string Show () {
		StringBuilder screen = new StringBuilder ();
		foreach (GameObject root in Engine.Roots) Show (root.transform, root.name, screen);
		return screen.ToString ();
	}

	static void Show (Transform t, string path, StringBuilder screen) {
		if (!t.gameObject.activeSelf) return;
		Text text = t.GetComponent<Text> ();
		if (text != null && text.enabled) {
			screen.Append (path).Append (": ").Append ((text.text ?? "").Replace ("\r", "").Replace ("\n", "\\n")).Append ('\n');
		}
		for (int i = 0; i < t.childCount; i++) Show (t.GetChild (i), path + "/" + t.GetChild (i).name, screen);
	}

	// An input handler that throws is logged, as the engine does, and the frame still runs.
	static void Do (Action input) {
		try {
			input ();
		} catch (Exception e) {
			Debug.LogError (e);
		}
		Engine.Frame ();
	}

	static float Number (string s) {
		return float.Parse (s, CultureInfo.InvariantCulture);
	}
}
