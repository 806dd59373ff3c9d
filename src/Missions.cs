/*
 * Tracks progress through thirteen sequential missions saved in PlayerPrefs, and shows it in an
 * achievements menu and an in-game label. Callers report events through startMission. It updates
 * the matching counter only when the previous mission is flagged done, calls checkMission to
 * redraw, and calls setMissionComplete once the goal is met. setMissionComplete saves the flag and
 * shows a completion pop-up; closing that leads to the next-mission pop-up, and closing either one
 * ends in a redraw. The setText flag makes the first label update after each reset restart its
 * scrolling text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Missions : MonoBehaviour {
	public GameObject gameMenu;
	public GameObject missionComplete;
	public GameObject achieveMenu;
	public GameObject missionNext;
	/// <summary>
	/// Shown before the progress counter in the in-game label.
	/// </summary>
	public List<string> missionNameArray = new List<string>();
	/// <summary>
	/// Mission descriptions for the achievements rows and the next-mission pop-up.
	/// </summary>
	public List<string> missionArray = new List<string>();
	/// <summary>
	/// Mission headings for the completion and next-mission pop-ups.
	/// </summary>
	public List<string> missionNumArray = new List<string>();
	 /// <summary>
	 /// Set by the first label update after a reset, so the scroll speed is set and the parent
	 /// toggled only once; missionCompletedHide and missionNextHide clear it.
	 /// </summary>
	 bool setText = false;

	// Use this for initialization
	void Start () {
		// The three lists are indexed by mission number minus one, so each must hold at least
		// thirteen entries; setMissionComplete also reads the entry after the completed mission.
		missionNameArray = GetComponent<LanguagePack>().createMissionName();
		missionArray = GetComponent<LanguagePack>().createMissions();
		missionNumArray = GetComponent<LanguagePack>().createMissionNum();
		
		float scrollWidth;

		// Scroll area width in pixels is the screen width times the span between its horizontal
		// anchors, e.g. anchors 0.1 to 0.9 on a 1000-pixel screen give 800.
		scrollWidth = Screen.width * (SFun.getChildGameObject(achieveMenu, "scroll").GetComponent<RectTransform>().anchorMax.x - SFun.getChildGameObject(achieveMenu, "scroll").GetComponent<RectTransform>().anchorMin.x);

		// Each row fills the scroll width and is 8% of the screen height; children mission1 to
		// mission13 must exist under achieveMenu, since a null lookup would throw here.
		for (int i = 1; i <= 13; i++) {
			SFun.getChildGameObject(achieveMenu, "mission" + i).GetComponent<LayoutElement> ().preferredWidth = scrollWidth;
			SFun.getChildGameObject(achieveMenu, "mission" + i).GetComponent<LayoutElement> ().preferredHeight = Screen.height * 0.08f;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	bool slideDownAnim=false;
	bool slideUpAnim=false;
	Vector3 targetPos;
    

	/// <summary>
	/// A branch runs only when the name matches and the previous mission's flag is 1, so events for
	/// later missions are ignored until earlier ones finish. The meaning of count depends on the
	/// mission: an increment for most, the current odometer reading for 3 and 11, and a value
	/// compared directly for 4, 5 and 8.
	/// </summary>
	public void startMission(string mission, int count = 0){
		//1 миссия
		if (mission.Equals ("mission1")) {
			// Missions 1, 2, 6, 7, 9, 10, 12 and 13 add count to their own saved key, so progress
			// survives restarts; e.g. a stored 2 plus count 1 reaches 3 and completes mission 1.
			int count1 = PlayerPrefs.GetInt("mission1station")+count;
			PlayerPrefs.SetInt("mission1station",count1);

			checkMission(PlayerPrefs.GetInt("mission1station"));

			if (PlayerPrefs.GetInt("mission1station") >= 3) {
				setMissionComplete(1);
			} 
		} 
		//2 миссия
		else if (mission.Equals ("mission2")&&PlayerPrefs.GetInt("mission1") == 1) {
			int count1 = PlayerPrefs.GetInt("mission2pass")+count;
			PlayerPrefs.SetInt("mission2pass",count1);

			checkMission(PlayerPrefs.GetInt("mission2pass"));

			if (PlayerPrefs.GetInt("mission2pass") >= 1000) {
				setMissionComplete(2);
			} 

		} 
		//3 миссия
		else if (mission.Equals ("mission3")&&PlayerPrefs.GetInt("mission2") == 1) {

			// The first call saves the current countkm as a baseline (a stored 0 means unset);
			// progress is count minus it, e.g. baseline 12 and count 17 give 5 of 7.
			if (PlayerPrefs.GetInt("mission3countkm") == 0) {
				PlayerPrefs.SetInt ("mission3countkm", PlayerPrefs.GetInt ("countkm"));
			}

			int count1 = count - PlayerPrefs.GetInt("mission3countkm");
			PlayerPrefs.SetInt("mission3km",count1);

			checkMission(PlayerPrefs.GetInt("mission3km"));

			if (PlayerPrefs.GetInt("mission3km") >= 7) {
				setMissionComplete(3);
			} 
		} 
		//4 миссия
		else if (mission.Equals ("mission4")&&PlayerPrefs.GetInt("mission3") == 1) {
			
			// Mission 4 keeps no saved progress: count is shown as given and completes the mission
			// once above 148.
			checkMission(count);

			if(count>148){
				setMissionComplete(4);
			}
		}
		//5 миссия
		else if (mission.Equals("mission5")&&PlayerPrefs.GetInt("mission4") == 1){
			// The label shows count divided by ten with integer division, so count 25 shows 2 and
			// count 20 completes.
			checkMission(count/10);

			if (count >= 20) {
				setMissionComplete (5);
			}
		}
		//6 миссия
		else if (mission.Equals ("mission6")&&PlayerPrefs.GetInt("mission5") == 1) {
			int count1 = PlayerPrefs.GetInt("mission6zone") + count;
			PlayerPrefs.SetInt("mission6zone",count1);

			checkMission(PlayerPrefs.GetInt("mission6zone"));

			if(PlayerPrefs.GetInt("mission6zone") >= 5){
				setMissionComplete(6);
			}
		}
		//7 миссия
		else if(mission.Equals("mission7")&&PlayerPrefs.GetInt("mission6") == 1){
			int count1 = PlayerPrefs.GetInt("mission7beep") + count;
			PlayerPrefs.SetInt("mission7beep",count1);

			checkMission(PlayerPrefs.GetInt("mission7beep"));

			if(PlayerPrefs.GetInt("mission7beep") >= 15){
				setMissionComplete(7);
			}
		}
		//8 миссия
		else if (mission.Equals ("mission8")&&PlayerPrefs.GetInt("mission7") == 1) {
			// Only an exact count of 15 completes mission 8; any other value shows 0.
			if (count == 15) {
				checkMission (1);
				setMissionComplete (8);
			} else {
				checkMission (0);
			}
		}
		//9 миссия
		else if (mission.Equals("mission9")&&PlayerPrefs.GetInt("mission8") == 1){
			int count1 = PlayerPrefs.GetInt("mission9stop") + count;
			PlayerPrefs.SetInt("mission9stop",count1);

			checkMission(PlayerPrefs.GetInt("mission9stop"));

			if(PlayerPrefs.GetInt("mission9stop") >= 5){
				setMissionComplete(9);
			}
		}
		//10 миссия
		else if(mission.Equals("mission10")&&PlayerPrefs.GetInt("mission9") == 1){
			int count1 = PlayerPrefs.GetInt("mission10pass") + count;
			PlayerPrefs.SetInt("mission10pass",count1);

			checkMission(PlayerPrefs.GetInt("mission10pass"));

			if(PlayerPrefs.GetInt("mission10pass") >= 5000){
				setMissionComplete(10);
			}
		}
		//11 миссия
		else if (mission.Equals("mission11")&&PlayerPrefs.GetInt("mission10") == 1) {
			// Same baseline scheme as mission 3, with its own keys and a goal of 100.
			if (PlayerPrefs.GetInt("mission11countkm") == 0) {
				PlayerPrefs.SetInt ("mission11countkm", PlayerPrefs.GetInt ("countkm"));
			}

			int count1 = count - PlayerPrefs.GetInt("mission11countkm");
			PlayerPrefs.SetInt("mission11km",count1);

			checkMission(PlayerPrefs.GetInt("mission11km"));

			if (PlayerPrefs.GetInt("mission11km") >= 100) {
				setMissionComplete(11);
			}
		}
		//12 миссия
		else if (mission.Equals("mission12")&&PlayerPrefs.GetInt("mission11") == 1){
			int count1 = PlayerPrefs.GetInt("mission12pass") + count;
			PlayerPrefs.SetInt("mission12pass",count1);

			checkMission(PlayerPrefs.GetInt("mission12pass"));

			if (PlayerPrefs.GetInt("mission12pass") >= 100000) {
				setMissionComplete(12);
			}
		}
		//13 миссия
		else if (mission.Equals("mission13")&&PlayerPrefs.GetInt("mission12") == 1) {
			
			int count1 = PlayerPrefs.GetInt("mission13station")+count;
			PlayerPrefs.SetInt("mission13station",count1);

			checkMission(PlayerPrefs.GetInt("mission13station"));

			if (PlayerPrefs.GetInt("mission13station") >= 50) {
				setMissionComplete(13);
			} 
		} 

	}

	/// <summary>
	/// Redraws both UIs. Each achievements row is shown as locked (flag 0) or done (flag 1) with
	/// its description. Then, once tutor8 equals 8, the first unfinished mission fills the in-game
	/// label with a counter built from count. Passing 99999999 builds the counter from saved values
	/// instead.
	/// </summary>
	public void checkMission(int count = 0){

		for (int i = 1; i <= 13; i++) {
			if (PlayerPrefs.GetInt ("mission" + i) == 0) {
				SFun.getChildGameObject (achieveMenu, "mission" + i + "_lock").SetActive (true);
				SFun.getChildGameObject (achieveMenu, "mission" + i + "_done").SetActive (false);
				SFun.getChildGameObject (achieveMenu, "mission" + i + "_text").SetActive(false);
			} else if (PlayerPrefs.GetInt ("mission" + i) == 1) {
				SFun.getChildGameObject (achieveMenu, "mission" + i + "_lock").SetActive (false);
				SFun.getChildGameObject (achieveMenu, "mission" + i + "_done").SetActive (true);
				SFun.getChildGameObject (achieveMenu, "mission" + i + "_text").SetActive(true);
			}

			SFun.getChildGameObject (achieveMenu, "mission" + i + "_text").GetComponent<Text> ().text = missionArray[i-1];

		}
		//если в игре - открывать следующее задание
		if(PlayerPrefs.GetInt("tutor8") == 8){

		// Manager.choose picks which of the two label sets, suffix 1 or 2, is used throughout.
		if (GetComponent<Manager>().choose == 1) {
			SFun.getChildGameObject (gameMenu, "mission_text1").SetActive (true);
		} else {
			SFun.getChildGameObject (gameMenu, "mission_text2").SetActive (true);
		}

		//вывод текущего задания в игре
		for (int i = 1; i <= 13; i++) {
			if (PlayerPrefs.GetInt ("mission" + i) == 0) {

				if (GetComponent<Manager> ().choose == 1) {
					SFun.getChildGameObject (gameMenu, "mission_text1").tag = "Mission" + i;
				} else {
					SFun.getChildGameObject (gameMenu, "mission_text2").tag = "Mission" + i;
				}
					// The counter is count over the goal, e.g. count 2 for mission 1 gives 2/3;
					// missions 3 and 4 add a unit chosen by system language.
					string counter = string.Empty;
					if (i == 1) {
						counter = count + "/3";
					} else if (i == 2) {
						counter = count + "/1000";
					} else if (i == 3) {
						if(Application.systemLanguage.ToString().Equals("Russian")){
							counter = count + "/7 км";
						}else{
							counter = count + "/7 km";
						}
					} else if (i == 4) {
						if(Application.systemLanguage.ToString().Equals("Russian")){
							counter = count + "/150 км/ч";
						}else{
							counter = count + "/150 km/h";
						}
					}else if (i == 5) {
						counter = count + "/2";
					} else if (i == 6) {
						counter = count + "/5";
					}else if (i == 7) {
						counter = count + "/15";
					}else if (i == 8) {
						counter = count + "/1";
					}else if (i == 9) {
						counter = count + "/5";
					}else if (i == 10) {
						counter = count + "/5000";
					}else if (i == 11) {
						counter = count + "/100";
					}else if (i == 12) {
						counter = count + "/100000";
					}else if (i == 13) {
						counter = count + "/50";
					}

					// Sentinel value: saved progress is read instead, with mission 5's stored lap
					// count divided by ten, while missions 4 and 8, which save none, show 0.
					if (count == 99999999) {
						if (i == 1) {
							counter = PlayerPrefs.GetInt ("mission1station") + "/3";
						} else if (i == 2) {
							counter = PlayerPrefs.GetInt ("mission2pass") + "/1000";
						} else if (i == 3) {
							if(Application.systemLanguage.ToString().Equals("Russian")){
								counter = PlayerPrefs.GetInt ("mission3km")+ "/7 км";
							}else{
								counter = PlayerPrefs.GetInt ("mission3km")+ "/7 km";
							}
						} else if (i == 4) {
							if(Application.systemLanguage.ToString().Equals("Russian")){
								counter = "0/150 км/ч";
							}else{
								counter = "0/150 km/h";
							}
						} else if (i == 5) {
							counter = PlayerPrefs.GetInt ("mission5lap")/10 + "/2";
						} else if (i == 6) {
							counter = PlayerPrefs.GetInt ("mission6zone") + "/5";
						}else if (i == 7) {
							counter = PlayerPrefs.GetInt ("mission7beep") + "/15";
						}else if (i == 8) {
							counter = "0/1";
						}else if (i == 9) {
							counter = PlayerPrefs.GetInt ("mission9stop") + "/5";
						}else if (i == 10) {
							counter = PlayerPrefs.GetInt ("mission10pass") + "/5000";
						}else if (i == 11) {
							counter = PlayerPrefs.GetInt ("mission11km") + "/100";
						}else if (i == 12) {
							counter = PlayerPrefs.GetInt ("mission12pass") + "/100000";
						}else if (i == 13) {
							counter = PlayerPrefs.GetInt ("mission13station") + "/50";
						}
					}

					if (GetComponent<Manager> ().choose == 1) {
						// On the first update after a reset, the parent is switched off and on
						// around the text change and the scroll speed is set, 0.5 for missions 3
						// and 4 and 0.8 otherwise; later updates only replace the text.
						if (!setText) {
							setText = true;
						SFun.getChildGameObject (gameMenu, "mission1").SetActive (false);
							SFun.getChildGameObject (gameMenu, "mission_text1").GetComponent<Text> ().text = missionNameArray [i - 1] + " " + counter;
						if(i==3||i==4){
							SFun.getChildGameObject(gameMenu, "mission_text1").GetComponent<ScrollingText>().setText(0.5f);
						}else{
							SFun.getChildGameObject(gameMenu, "mission_text1").GetComponent<ScrollingText>().setText(0.8f);
						}
						SFun.getChildGameObject (gameMenu, "mission1").SetActive (true);

						} else {
							SFun.getChildGameObject (gameMenu, "mission_text1").GetComponent<Text> ().text = missionNameArray [i - 1] + " " + counter;
						}
					} else {
						if (!setText) {
							setText = true;
						SFun.getChildGameObject (gameMenu, "mission2").SetActive (false);
							SFun.getChildGameObject (gameMenu, "mission_text2").GetComponent<Text> ().text = missionNameArray [i - 1] + " " + counter;
						if(i==3||i==4){
							SFun.getChildGameObject(gameMenu, "mission_text2").GetComponent<ScrollingText>().setText(0.5f);
						}else{
							SFun.getChildGameObject(gameMenu, "mission_text2").GetComponent<ScrollingText>().setText(0.8f);
						}
						SFun.getChildGameObject (gameMenu, "mission2").SetActive (true);

						} else {
							SFun.getChildGameObject (gameMenu, "mission_text2").GetComponent<Text> ().text = missionNameArray [i - 1] + " " + counter;
						}
					}

					// The current mission's row is unlocked but not marked done, and shows its
					// description.
					SFun.getChildGameObject (achieveMenu, "mission" + i + "_lock").SetActive (false);
					SFun.getChildGameObject (achieveMenu, "mission" + i + "_done").SetActive (false);
					SFun.getChildGameObject (achieveMenu, "mission" + i + "_text").SetActive(true);

					break;
				} 

		}
		}else{
			// Until tutor8 reaches 8 the in-game label stays hidden.
			if (GetComponent<Manager> ().choose == 1) {
				SFun.getChildGameObject (gameMenu, "mission_text1").SetActive (false);
			} else {
				SFun.getChildGameObject (gameMenu, "mission_text2").SetActive (false);
			}
		}


		// Once the last mission is done, the label is hidden even if the loop above filled it.
		if (PlayerPrefs.GetInt ("mission13") == 1) {
			if (GetComponent<Manager> ().choose == 1) {
				SFun.getChildGameObject (gameMenu, "mission_text1").SetActive (false);
			} else {
				SFun.getChildGameObject (gameMenu, "mission_text2").SetActive (false);
			}

		}
	}

	/// <summary>
	/// Saves the completion before filling the pop-ups. missionNumArray[missionNum] and
	/// missionArray[missionNum] describe the next mission; after mission 13 there is none, and the
	/// next-mission text is left as it is.
	/// </summary>
	void setMissionComplete(int missionNum){
		missionComplete.SetActive (true);
		PlayerPrefs.SetInt ("mission"+missionNum,1);

		if(Application.systemLanguage.ToString().Equals("Russian")){
			// The heading reads this mission's entry, e.g. missionNum 1 reads index 0, followed by
			// a language-dependent completed line.
			SFun.getChildGameObject (missionComplete, "missionnum").GetComponent<Text> ().text = missionNumArray[missionNum-1] + "\nпройдена!";
		}else{
			SFun.getChildGameObject (missionComplete, "missionnum").GetComponent<Text> ().text = missionNumArray[missionNum-1] + "\ncompleted!";
		}

		if (missionNum < missionNumArray.Count)
			SFun.getChildGameObject (missionNext, "missionnext").GetComponent<Text> ().text = missionNumArray[missionNum] + "\n" +missionArray[missionNum];

		GetComponent<Manager> ().stopTainMotion ();
	}

	/// <summary>
	/// While mission 13 is unfinished this opens the next-mission pop-up; after it, the slider is
	/// detached, setText is reset and the UI is redrawn, as missionNextHide does.
	/// </summary>
	public void missionCompletedHide(){
		missionComplete.SetActive (false);

		if(PlayerPrefs.GetInt("mission13")==0)
			missionNext.SetActive(true);
		else{
			GetComponent<Manager> ().detachSlider ();
			setText =false;
			checkMission(0);
			
		}
	}

	public void missionNextHide(){
		missionNext.SetActive(false);
		GetComponent<Manager> ().detachSlider ();
		setText = false;
		// With count 0 the label shows 0 over the next mission's goal until the next startMission
		// call.
		checkMission(0);
	}

}
