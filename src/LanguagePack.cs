/*
 * Localizes the game's menus when the scene starts and builds localized station and mission lists
 * for callers. Start checks whether the device's system language is Russian. If it is, Start swaps
 * sprites and texts to Russian assets; otherwise it writes only English tutorial texts. In both
 * cases it then hides indicator lights, cabins, tutorial steps and several panels. The three
 * mission builders return index-aligned 13-entry string lists, and the station builder returns 11
 * materials and puts one of them on the game screen's station sign. Each method repeats the same
 * language check on every call, so nothing is cached between calls.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Every child lookup in this class passes one of the seven GameObject fields as the parent, and
/// Start also deactivates some of them directly, so all seven must be assigned in the Inspector
/// before Start runs.
/// </summary>
public class LanguagePack : MonoBehaviour {

	/// <summary>
	/// Parent objects whose named children are localized or hidden; the child names used below must
	/// exist under these parents in the scene.
	/// </summary>
	public GameObject mainMenu;
	public GameObject gameMenu;
	public GameObject tutorialMenu;
	public GameObject gameScreen;
	public GameObject chooseMenu;
	public GameObject nextMission;
	public GameObject achieveMenu;

	// Use this for initialization
	void Start () {
	
		// The check compares the name of the SystemLanguage enum value, so only an exact "Russian"
		// selects this branch; every other value, including Unknown, falls through to the English
		// branch.
		if (Application.systemLanguage.ToString ().Equals ("Russian")) {
			// Sprites are loaded by path from a Resources folder; Resources.Load returns null when
			// no asset matches the path, and that would leave the Image without a sprite.
			// GetComponentInChildren accepts an Image on the named object or on any of its
			// children.
			SFun.getChildGameObject (mainMenu, "start").GetComponentInChildren<Image> ().sprite = Resources.Load<Sprite> ("RU/start_ru");
			SFun.getChildGameObject (mainMenu, "more").GetComponentInChildren<Image> ().sprite = Resources.Load<Sprite> ("RU/more_ru");
			SFun.getChildGameObject (mainMenu, "achieve").GetComponentInChildren<Image> ().sprite = Resources.Load<Sprite> ("RU/achievements_ru");
			SFun.getChildGameObject (mainMenu, "logo").GetComponentInChildren<Image> ().sprite = Resources.Load<Sprite> ("RU/logo_ru");
			SFun.getChildGameObject (mainMenu, "adv_text").GetComponentInChildren<Text> ().text = "Стреляй по целям из кабины танка!";
			SFun.getChildGameObject (chooseMenu, "logo").GetComponentInChildren<Image> ().sprite = Resources.Load<Sprite> ("choose/choose_ru");
			// This line uses GetComponent rather than GetComponentInChildren, so the Text must sit
			// on the "achieve" object itself, unlike the Image lookups above.
			SFun.getChildGameObject (achieveMenu, "achieve").GetComponent<Text> ().text = "Достижения";

			// These cabin display sprites are replaced even though four of these objects are
			// hidden further down, so they already carry the Russian art whenever they are
			// activated later.
			SFun.getChildGameObject (gameMenu, "display_cabin").GetComponentInChildren<Image> ().sprite = Resources.Load<Sprite> ("RU/stop_panel_ru");
			SFun.getChildGameObject (gameMenu, "display_cabin_light").GetComponentInChildren<Image> ().sprite = Resources.Load<Sprite> ("RU/stop_panel_on_1_ru");
			SFun.getChildGameObject (gameMenu, "display_cabin_yes_light").GetComponentInChildren<Image> ().sprite = Resources.Load<Sprite> ("RU/stop_panel_on_2_ru");

			SFun.getChildGameObject (gameMenu, "display_cabin_passed_light2").GetComponentInChildren<Image> ().sprite = Resources.Load<Sprite> ("RU/passed-station_ru");
			SFun.getChildGameObject (gameMenu, "display_cabin_yes_light2").GetComponentInChildren<Image> ().sprite = Resources.Load<Sprite> ("RU/display_place-stop_ru");

			SFun.getChildGameObject (nextMission, "start").GetComponentInChildren<Image> ().sprite = Resources.Load<Sprite> ("RU/button_start_mission");

			// The "\n" sequences are hard line breaks that shape the tutorial bubbles, so reworded
			// text needs its breaks placed again by hand.
			SFun.getChildGameObject (tutorialMenu, "tutor1_text").GetComponent<Text> ().text = "Следи за количеством пассажиров\nв поезде, общим числом перевезенных\nпассажиров и пройденным расстоянием";
			SFun.getChildGameObject (tutorialMenu, "tutor2_text").GetComponent<Text> ().text = "Проверить, свободны ли двери";
			SFun.getChildGameObject (tutorialMenu, "tutor3_text").GetComponent<Text> ().text = "Закрой двери, прежде, чем отправиться в путь";
			SFun.getChildGameObject (tutorialMenu, "tutor4_text").GetComponent<Text> ().text = "Дай гудок перед отправлением поезда";
			SFun.getChildGameObject (tutorialMenu, "tutor5_text").GetComponent<Text> ().text = "Не забудь включить свет";
			SFun.getChildGameObject (tutorialMenu, "tutor6_text").GetComponent<Text> ().text = "Оправляйся, направив рычаг вверх";
			SFun.getChildGameObject (tutorialMenu, "tutor7_text").GetComponent<Text> ().text = "Опусти рычаг вниз,\nчтобы начать тормозить\nи остановиться у станции";
			SFun.getChildGameObject (tutorialMenu, "tutor8_text").GetComponent<Text> ().text = "Открой двери, чтобы выпустить\nпассажиров, в впустить новых";
			SFun.getChildGameObject (tutorialMenu, "tutor9_text").GetComponent<Text> ().text = "Если скорость поезда слишком\nвысокая,при приближении к станции\nиспользуй кнопку экстренного торможения";
			// The _cabin2 objects repeat tutorial steps 3 to 9 with the same wording, so a text
			// change must be made in both the plain line and its _cabin2 twin.
			SFun.getChildGameObject (tutorialMenu, "tutor3_text_cabin2").GetComponent<Text> ().text = "Закрой двери, прежде, чем отправиться в путь";
			SFun.getChildGameObject (tutorialMenu, "tutor4_text_cabin2").GetComponent<Text> ().text = "Дай гудок перед отправлением поезда";
			SFun.getChildGameObject (tutorialMenu, "tutor5_text_cabin2").GetComponent<Text> ().text = "Не забудь включить свет";
			SFun.getChildGameObject (tutorialMenu, "tutor6_text_cabin2").GetComponent<Text> ().text = "Оправляйся, направив рычаг вверх";
			SFun.getChildGameObject (tutorialMenu, "tutor7_text_cabin2").GetComponent<Text> ().text = "Опусти рычаг вниз,\nчтобы начать тормозить\nи остановиться у станции";
			SFun.getChildGameObject (tutorialMenu, "tutor8_text_cabin2").GetComponent<Text> ().text = "Открой двери, чтобы выпустить\nпассажиров, в впустить новых";
			SFun.getChildGameObject (tutorialMenu, "tutor9_text_cabin2").GetComponent<Text> ().text = "Если скорость поезда слишком\nвысокая,при приближении к станции\nиспользуй кнопку экстренного торможения";
			SFun.getChildGameObject (tutorialMenu, "tutor10_text").GetComponent<Text> ().text = "Выполняй миссии и стань\nпрофессиональным машинистом\nметро! Удачи!";
		} else {
			SFun.getChildGameObject (tutorialMenu, "tutor1_text").GetComponent<Text> ().text = "Look how many passengers\non the train, the total number of passengers\ncarried and the distance traveled";
			SFun.getChildGameObject (tutorialMenu, "tutor2_text").GetComponent<Text> ().text = "Check doors";
			SFun.getChildGameObject (tutorialMenu, "tutor3_text").GetComponent<Text> ().text = "Lock the doors before hitting the road";
			SFun.getChildGameObject (tutorialMenu, "tutor4_text").GetComponent<Text> ().text = "Give the whistle before train departure";
			SFun.getChildGameObject (tutorialMenu, "tutor5_text").GetComponent<Text> ().text = "Do not forget to\nturn on the lights";
			SFun.getChildGameObject (tutorialMenu, "tutor6_text").GetComponent<Text> ().text = "Start by pointing the level up";
			SFun.getChildGameObject (tutorialMenu, "tutor7_text").GetComponent<Text> ().text = "Put lever down\nto start to slow down\nand stop at the station";
			SFun.getChildGameObject (tutorialMenu, "tutor8_text").GetComponent<Text> ().text = "Open doors to release passengers\nand to allow new";
			SFun.getChildGameObject (tutorialMenu, "tutor9_text").GetComponent<Text> ().text = "If train speed is too high when\napproaching a station,\nuse the emergency brake";
			SFun.getChildGameObject (tutorialMenu, "tutor3_text_cabin2").GetComponent<Text> ().text = "Lock the doors before hitting the road";
			SFun.getChildGameObject (tutorialMenu, "tutor4_text_cabin2").GetComponent<Text> ().text = "Give the whistle before train departure";
			SFun.getChildGameObject (tutorialMenu, "tutor5_text_cabin2").GetComponent<Text> ().text = "Do not forget to\nturn on the lights";
			SFun.getChildGameObject (tutorialMenu, "tutor6_text_cabin2").GetComponent<Text> ().text = "Start by pointing the level up";
			SFun.getChildGameObject (tutorialMenu, "tutor7_text_cabin2").GetComponent<Text> ().text = "Put lever down\nto start to slow down\nand stop at the station";
			SFun.getChildGameObject (tutorialMenu, "tutor8_text_cabin2").GetComponent<Text> ().text = "Open doors to release passengers\nand to allow new";
			SFun.getChildGameObject (tutorialMenu, "tutor9_text_cabin2").GetComponent<Text> ().text = "If train speed is too high when\napproaching a station,\nuse the emergency brake";
			SFun.getChildGameObject (tutorialMenu, "tutor10_text").GetComponent<Text> ().text = "Complete missions and\nbecome a professional\ndriver subway train! Good luck!";
		}

		// Hiding runs after all localization, so the texts and sprites set above are already in
		// place on these objects while they are inactive.
		SFun.getChildGameObject (gameMenu, "display_cabin_light").SetActive(false);
		SFun.getChildGameObject (gameMenu, "display_cabin_yes_light").SetActive(false);
		SFun.getChildGameObject (gameMenu, "display_cabin_yes_light2").SetActive(false);
		SFun.getChildGameObject (gameMenu, "display_cabin_passed_light2").SetActive(false);
		// Whole panels are hidden here by their own references, not through a child lookup.
		nextMission.SetActive (false); 
		achieveMenu.SetActive (false); 

		// Both cabins start hidden; this class never activates either one.
		SFun.getChildGameObject (gameMenu, "cabin1").SetActive (false); 
		SFun.getChildGameObject (gameMenu, "cabin2").SetActive (false); 

		// Tutorial steps 1 to 10 are hidden one by one, then the _cabin2 variants, which exist
		// only for steps 3 to 9, and finally the tutorial panel itself.
		SFun.getChildGameObject (tutorialMenu, "tutor1").SetActive (false); 
		SFun.getChildGameObject (tutorialMenu, "tutor2").SetActive (false); 
		SFun.getChildGameObject (tutorialMenu, "tutor3").SetActive (false); 
		SFun.getChildGameObject (tutorialMenu, "tutor4").SetActive (false); 
		SFun.getChildGameObject (tutorialMenu, "tutor5").SetActive (false); 
		SFun.getChildGameObject (tutorialMenu, "tutor6").SetActive (false); 
		SFun.getChildGameObject (tutorialMenu, "tutor7").SetActive (false); 
		SFun.getChildGameObject (tutorialMenu, "tutor8").SetActive (false); 
		SFun.getChildGameObject (tutorialMenu, "tutor9").SetActive (false); 
		SFun.getChildGameObject (tutorialMenu, "tutor10").SetActive (false);

		SFun.getChildGameObject (tutorialMenu, "tutor3_cabin2").SetActive (false); 
		SFun.getChildGameObject (tutorialMenu, "tutor4_cabin2").SetActive (false); 
		SFun.getChildGameObject (tutorialMenu, "tutor5_cabin2").SetActive (false); 
		SFun.getChildGameObject (tutorialMenu, "tutor6_cabin2").SetActive (false); 
		SFun.getChildGameObject (tutorialMenu, "tutor7_cabin2").SetActive (false); 
		SFun.getChildGameObject (tutorialMenu, "tutor8_cabin2").SetActive (false); 
		SFun.getChildGameObject (tutorialMenu, "tutor9_cabin2").SetActive (false); 
		tutorialMenu.SetActive (false); 
	
	}

	/// <summary>
	/// Builds the 11 station-name materials in the order callers index them, in Russian or plain
	/// variants depending on the system language, and puts the last entry on the game screen's
	/// station sign as a side effect.
	/// </summary>
	public List <Material> createStationList () {
	
		List <Material> stationList = new List <Material> (); 
	
		if (Application.systemLanguage.ToString ().Equals ("Russian")) {
			// The loop makes 10 entries. For i = 2 to 5 it loads StationName_2 to _5, at i = 6 it
			// loads StationName_11, and for i = 7 to 11 it loads StationName_(i − 1), which is _6
			// to _10. The resulting indices are: 0–3 hold stations 2–5, index 4 holds 11, and 5–9
			// hold 6–10.
			for (int i = 2; i <= 11; i++) { 
				if (i == 6) {
					// Resources.Load with a type returns null when no asset of that name and type
					// exists, and "as Material" keeps that null in the list rather than failing.
					stationList.Add (Resources.Load ("Materials/StationName_11_ru", typeof(Material)) as Material);
				} else if (i > 6) {
					stationList.Add (Resources.Load ("Materials/StationName_" + (i - 1) + "_ru", typeof(Material)) as Material);
				} else {
					stationList.Add (Resources.Load ("Materials/StationName_" + i + "_ru", typeof(Material)) as Material);
				}
			}
			// StationName_1 is appended after the loop and lands at index 10, the last slot.
			stationList.Add (Resources.Load ("Materials/StationName_1_ru", typeof(Material)) as Material);
		} else {			
			// Same ordering as the Russian branch, using the names without the _ru suffix.
			for (int i = 2; i <= 11; i++) { 
				if (i == 6) {
					stationList.Add (Resources.Load ("Materials/StationName_11", typeof(Material)) as Material);
				} else if (i > 6) {
					stationList.Add (Resources.Load ("Materials/StationName_" + (i - 1), typeof(Material)) as Material);
				} else {
					stationList.Add (Resources.Load ("Materials/StationName_" + i, typeof(Material)) as Material);
				}
			}
			stationList.Add (Resources.Load ("Materials/StationName_1", typeof(Material)) as Material);
		}

		// Index 10 is StationName_1, the entry appended after the loop. The list always holds
		// exactly 11 entries (10 from the loop plus 1), so this index never runs past the end.
		// sharedMaterial replaces the renderer's shared material directly instead of creating a
		// per-renderer copy.
		SFun.getChildGameObject (gameScreen, "station_name").GetComponent<MeshRenderer>().sharedMaterial = stationList [10];

	
		// The same list is returned, so a caller indexing it sees the order traced above, with
		// index 10 already on the sign.
		return stationList;
	}

	/// <summary>
	/// Returns 13 mission titles; index i is mission i + 1. Both branches add exactly 13 entries,
	/// so an index that works in one language works in the other.
	/// </summary>
	public List <string> createMissionName () {
	
		List <string> missionNameList = new List <string> ();
		// Each builder reads the system language afresh on every call, so the language cannot
		// differ between lists built in the same session unless the device setting changes.
		if (Application.systemLanguage.ToString ().Equals ("Russian")) {
			missionNameList.Add ("Миссия №1. Остановок на станциях");
			missionNameList.Add ("Миссия №2. Перевезено пассажиров");
			missionNameList.Add ("Миссия №3. Пройдено");
			missionNameList.Add ("Миссия №4. Скорость поезда");
			missionNameList.Add ("Миссия №5. Пройдено кругов");
			missionNameList.Add ("Миссия №6. Остановок точно в зоне высадки");
			missionNameList.Add ("Миссия №7. Гудок");
			missionNameList.Add ("Миссия №8. Остановок на заброшенной станции");
			missionNameList.Add ("Миссия №9. Кнопка экстренной остановки");
			missionNameList.Add ("Миссия №10. Перевезено пассажиров");
			missionNameList.Add ("Миссия №11. Пройдено");
			missionNameList.Add ("Миссия №12. Перевезено пассажиров");
			missionNameList.Add ("Миссия №13. Остановок на станциях");
		} else {
			missionNameList.Add ("Mission #1. Stops at stations");
			missionNameList.Add ("Mission #2. Passengers carried");
			missionNameList.Add ("Mission #3. Passed");
			missionNameList.Add ("Mission #4. Rain speed");
			missionNameList.Add ("Mission #5. Passed circles");
			missionNameList.Add ("Mission #6. Stop exactly at the landing zone");
			missionNameList.Add ("Mission #7. Beep");
			missionNameList.Add ("Mission #8. Stop at an abandoned station");
			missionNameList.Add ("Mission #9. Emergency button");
			missionNameList.Add ("Mission #10. Passengers carried");
			missionNameList.Add ("Mission #11. Passed");
			missionNameList.Add ("Mission #12. Passengers carried");
			missionNameList.Add ("Mission #13. Stops at stations");
		}
		return missionNameList;
	}

	/// <summary>
	/// Returns the bare mission labels, index-aligned with createMissionName and createMissions.
	/// Entry i always reads mission number i + 1.
	/// </summary>
	public List <string> createMissionNum () {
	
		List <string> missionNumList = new List <string> ();
		if (Application.systemLanguage.ToString ().Equals ("Russian")) {
			missionNumList.Add ("Миссия №1");
			missionNumList.Add ("Миссия №2");
			missionNumList.Add ("Миссия №3");
			missionNumList.Add ("Миссия №4");
			missionNumList.Add ("Миссия №5");
			missionNumList.Add ("Миссия №6");
			missionNumList.Add ("Миссия №7");
			missionNumList.Add ("Миссия №8");
			missionNumList.Add ("Миссия №9");
			missionNumList.Add ("Миссия №10");
			missionNumList.Add ("Миссия №11");
			missionNumList.Add ("Миссия №12");
			missionNumList.Add ("Миссия №13");
		} else {
			missionNumList.Add ("Mission #1");
			missionNumList.Add ("Mission #2");
			missionNumList.Add ("Mission #3");
			missionNumList.Add ("Mission #4");
			missionNumList.Add ("Mission #5");
			missionNumList.Add ("Mission #6");
			missionNumList.Add ("Mission #7");
			missionNumList.Add ("Mission #8");
			missionNumList.Add ("Mission #9");
			missionNumList.Add ("Mission #10");
			missionNumList.Add ("Mission #11");
			missionNumList.Add ("Mission #12");
			missionNumList.Add ("Mission #13");
		}
		return missionNumList;
	}

	/// <summary>
	/// Returns the 13 mission goal descriptions, index-aligned with the title and number lists. The
	/// targets such as 3 stations or 1000 passengers appear only inside the display strings;
	/// nothing in this class reads those numbers back.
	/// </summary>
	public List <string> createMissions () {
	
		List <string> missionList = new List <string> ();
		if (Application.systemLanguage.ToString ().Equals ("Russian")) {		
			missionList.Add ("Остановиться на 3 станциях");
			missionList.Add ("Перевезти 1000 пассажиров");
			missionList.Add ("Проехать 7 км");
			missionList.Add ("Разогнаться до 150 км/ч");
			missionList.Add ("Проехать 2 круга на карте");
			missionList.Add ("Остановиться точно в зоне высадки пассажиров 5раз");
			missionList.Add ("Издать гудок 15 раз");
			missionList.Add ("Остановиться на заброшенной станции");
			missionList.Add ("Использовать экстренную остановку 5 раз");
			missionList.Add ("Перевезти 5000 пассажиров");
			missionList.Add ("Проехать 100 км");
			missionList.Add ("Перевезти 100000 пассажиров");
			missionList.Add ("Остановиться на 50 станциях");
		} else {
			missionList.Add ("Stop at 3 stations");
			missionList.Add ("Transportation of 1000 passengers");
			missionList.Add ("Continue for 7 km");
			missionList.Add ("Accelerate the train to 150 km/h");
			missionList.Add ("Drive 2 laps on the route");
			// The English descriptions contain their own "\n" breaks where the Russian ones do
			// not, so each language's layout is tuned separately.
			missionList.Add ("Stop in the zone of disembarkation\nof passengers 5 times");
			missionList.Add ("Give a beep 15 times");
			missionList.Add ("Stop at the abandoned station\nand let passengers");
			missionList.Add ("Use the emergency button 5 times ");
			missionList.Add ("Transportation 5000 passengers");
			missionList.Add ("Continue for 100 km");
			missionList.Add ("Transportation of 100000 passengers");
			missionList.Add ("Stop at 50 stations");
		}
	
		return missionList;
	}
	
}
