using UnityEngine;

/// <summary>
/// Shows the hints of the first ride. One hint is up at a time, over the control it speaks of;
/// tapping it saves "tutorN" = N so it is not shown again, and shows the hint that follows it.
/// </summary>
public class Tutorial : MonoBehaviour {
	public GameObject tutorialMenu;
	public GameObject gameMenu;

	string currentTutor;
	Transform currentButton;
	int currentButtonIndex;

	/// <summary>
	/// Shows only the hint named tutor, placed at the screen point (x, y), and brings the control
	/// named button to the front of its siblings in gameMenu until the hint is closed.
	/// </summary>
	public void showTutor (string tutor, string button, int x, int y) {
		closeAllTutor ();
		tutorialMenu.SetActive (true);
		GameObject hint = SFun.getChildGameObject (tutorialMenu, tutor);
		hint.SetActive (true);
		hint.transform.position = new Vector3 (x, y, 0);
		currentTutor = tutor;
		currentButton = SFun.getChildGameObject (gameMenu, button).transform;
		currentButtonIndex = currentButton.GetSiblingIndex ();
		currentButton.SetAsLastSibling ();
	}

	/// <summary>
	/// The tap on the hint. A cab-2 copy such as tutor7_cabin2 saves tutor7 = 7. The first ride's
	/// hints follow each other from tutor1 to tutor6, and tutor8 leads to tutor10; a hint already
	/// saved is not shown again.
	/// </summary>
	public void tapTutor () {
		if (currentTutor == null) return;
		string tutor = currentTutor.Replace ("_cabin2", "");
		int number = int.Parse (tutor.Substring ("tutor".Length));
		PlayerPrefs.SetInt (tutor, number);
		closeAllTutor ();

		int next = number + 1;
		if (number == 8) next = 10;
		if ((number > 5 && number != 8) || PlayerPrefs.GetInt ("tutor" + next) != 0) return;

		// Each hint points at the control its text speaks of, placed in fractions of the screen
		// width as Manager's hints are: the door lamp, the doors button, the horn, the
		// headlights, the lever and the mission ticker. tutor2 and tutor10 have no cab-2 copy.
		bool cabin2 = GetComponent<Manager> ().choose == 2;
		string cabin = cabin2 ? "2" : "";
		string hint = "tutor" + next + (cabin2 && next != 2 && next != 10 ? "_cabin2" : "");
		if (next == 2) {
			showTutor (hint, "red" + cabin, (int)(Screen.width * 0.5), (int)(Screen.width * 0.2));
		} else if (next == 3) {
			showTutor (hint, "doors" + cabin, (int)(Screen.width * 0.5), (int)(Screen.width * 0.15));
		} else if (next == 4) {
			showTutor (hint, "beep" + cabin, (int)(Screen.width * 0.3), (int)(Screen.width * 0.15));
		} else if (next == 5) {
			showTutor (hint, "lighton" + cabin, (int)(Screen.width * 0.3), (int)(Screen.width * 0.2));
		} else if (next == 6) {
			showTutor (hint, "speed_slider" + cabin, (int)(Screen.width * 0.7), (int)(Screen.width * 0.25));
		} else {
			showTutor (hint, "mission" + (cabin2 ? 2 : 1), (int)(Screen.width * 0.5), (int)(Screen.width * 0.3));
		}
	}

	/// <summary>
	/// Every hint and the overlay off, and the control back in its place; nothing is saved.
	/// </summary>
	public void closeAllTutor () {
		foreach (Transform hint in tutorialMenu.transform) hint.gameObject.SetActive (false);
		tutorialMenu.SetActive (false);
		if (currentButton != null) currentButton.SetSiblingIndex (currentButtonIndex);
		currentButton = null;
		currentTutor = null;
	}
}
