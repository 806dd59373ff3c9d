/*
 * Runs a train-driving game from one MonoBehaviour on the moving camera: menus, cab choice, speed
 * control, endless track building, station stops, door and passenger cycles, mission hooks and ad
 * calls. Start caches audio and positions, then picking a cab calls chooseStart, which lays 50
 * track steps ahead and sets state to 1. Each frame Update moves the camera along +z by
 * speedCamera, eases speedCamera toward the slider and scans stationArray to light the display,
 * spot a stop inside the braking window and call stopTrainStation. repeatRails extends track,
 * arches, pipes, lights and stations ahead while destroyObjects removes what falls behind, and a
 * chain of door coroutines moves passengers until openDoors turns false and the train may leave.
 * Back and Reset restore the menu state, and PlayerPrefs keeps unlocks, totals and mission flags
 * between runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using Wazzapps;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// Sits on the camera that travels along +z, so this.gameObject's position stands for the train in
/// every distance check below.
/// </summary>
public class Manager : MonoBehaviour
{
    /// <summary>
    /// Per-frame amount added to or taken from speedCamera; while moving Update rewrites it from
    /// the speed band, except that a 5 set by emergencyStop survives braking until the train is at
    /// rest, where it goes back to 1.
    /// </summary>
    public float speedConst = 1f;
    public WazzappsAds wazzapsAds;

    /// <summary>
    /// mainMenu's active state decides whether Escape returns from play or quits.
    /// </summary>
    public GameObject mainMenu;
    public GameObject gameScreen;
    public GameObject gameMenu;
    public GameObject shareMenu;
    public GameObject tutorialMenu;
    public GameObject chooseMenu;
    public GameObject achieveMenu;
    public GameObject missionComplete;

    /// <summary>
    /// Station prefabs are picked by station number minus one, so this list, objectHalfArch,
    /// objectPipes, objectLight and the station material list each need at least eleven entries.
    /// </summary>
    public List<GameObject> objectStations;
    /// <summary>
    /// addObject reads objectDoors and objectFlap at indexes 0 to 4 and objectGrid at 0 to 3.
    /// </summary>
    public List<GameObject> objectDoors;
    public List<GameObject> objectFlap;
    public List<GameObject> objectGrid;
    public List<GameObject> objectPipes;
    public List<GameObject> objectLight;
    public List<GameObject> objectHalfArch;

    public GameObject traffic_light;
    public GameObject stop_sign;
    public GameObject station_name;

    /// <summary>
    /// Prefabs measured from their meshes in repeatRails to space consecutive pieces end to end.
    /// </summary>
    public GameObject rails;
    public GameObject arch;

    /// <summary>
    /// Target speed for cab 1 and cab 2; Update compares speedCamera with the current cab's slider
    /// value.
    /// </summary>
    public Slider speedSlider;
    public Slider speedSlider2;
    /// <summary>
    /// Anchors for the first rail, signal, arch, pipes and light when the matching spawn list is
    /// empty.
    /// </summary>
    public GameObject railsStart;
    public GameObject traffic_lightStart;
    public GameObject archStart;
    public GameObject pipeline_start_left;
    public GameObject pipeline_start_right;
    public GameObject light_start;

    /// <summary>
    /// Current speed in world units per second along +z; the camera advances by speedCamera *
    /// deltaTime, and the needles, display map and rail spawn rate all read it.
    /// </summary>
    public float speedCamera = 0;
    public GameObject speedArrow;
    public GameObject tahoArrow;
    public GameObject speedArrow2;
    public GameObject tahoArrow2;

    private bool startScreen = true;
    private bool firstPress = true;
    /// <summary>
    /// Cleared by the first Update, which seeds targetCam from the start position.
    /// </summary>
    private bool startGame = true;

    /// <summary>
    /// Selected cab, 1 or 2; almost every UI and sound lookup branches on it. Cab 1 plays the sound
    /// sources whose names end in 2, cab 2 the others, while start and stop are shared.
    /// </summary>
    public int choose = 1;

    /// <summary>
    /// Positions captured in Start; Reset puts the camera and both crowds back to them.
    /// </summary>
    Vector3 camStartPosition;
    /// <summary>
    /// Point the camera moves toward each frame, speedCamera units ahead in z.
    /// </summary>
    Vector3 targetCam;
    /// <summary>
    /// Targets for the two crowd animation phases driven from Update.
    /// </summary>
    Vector3 newCrowd;
    Vector3 newCrowdTrain;
    Vector3 crowdStartPosition;
    Vector3 crowdStartStationPosition;
    Vector3 crowdCurrentPosition;

    private bool endGame = false;

    /// <summary>
    /// Side objects placed this run; Update turns every 50 of them into one kilometre.
    /// </summary>
    int countObjects = 0;
    int countArch = 0;
    /// <summary>
    /// Arches placed since the station cycle last wrapped; addStationFun and addObject test it
    /// against stationLengthArray, and addPipes sets it back to 0 after the eleventh station.
    /// </summary>
    int currentCountArch = 0;
    /// <summary>
    /// Set to 1 by chooseStart and to 0 by Reset; it only gates the clock in Update.
    /// </summary>
    int state = 0;
    /// <summary>
    /// Saved kilometre total read in chooseStart; it stays fixed during a run while the live value
    /// adds countObjects / 50 to it.
    /// </summary>
    int countKm = 0;
    int countGames = 0;
    /// <summary>
    /// Passengers on board: each boarding adds 200 to 599, alighting subtracts and the result is
    /// clamped at 0.
    /// </summary>
    int countpasstrain = 0;
    /// <summary>
    /// Stations placed in the current cycle, 0 to 11; it is also one more than the index into the
    /// station, half-arch, pipe, light and name lists.
    /// </summary>
    int countStations = 0;

    /// <summary>
    /// Station count for mission5, resumed in chooseStart from the saved mission5lap value when
    /// that is not 0.
    /// </summary>
    int currentStations = 1;
    int currentStationsAll = 1;

    /// <summary>
    /// Spawned pieces owned here: repeatRails and addObject add to these lists, destroyObjects
    /// removes pieces left 50 units behind, and Reset destroys and clears the rest.
    /// </summary>
    private List<GameObject> allBlocks = new List<GameObject>();
    private List<GameObject> allRails = new List<GameObject>();
    private List<GameObject> stationArray = new List<GameObject>();
    private List<GameObject> trafficLightArray = new List<GameObject>();
    private List<GameObject> allArch = new List<GameObject>();
    private List<GameObject> leftPipes = new List<GameObject>();
    private List<GameObject> rightPipes = new List<GameObject>();
    private List<GameObject> allLight = new List<GameObject>();
    private List<Material> stationsList = new List<Material>();
    /// <summary>
    /// Arch counts at which stations 1 to 11 appear, filled in Start; see addStationFun.
    /// </summary>
    private List<int> stationLengthArray = new List<int>();

    /// <summary>
    /// Keeps a second repeatRailsWait chain from starting; cleared when a chain starts and set
    /// again whenever the train stops.
    /// </summary>
    bool startRepeatRails = true;
    /// <summary>
    /// True while the doors are open: the slider is pinned to 0, touch input is ignored and Update
    /// skips all movement, distance and station logic.
    /// </summary>
    bool openDoors = true;
    /// <summary>
    /// Cleared by stopTrainStation and set again when a station is destroyed, so a stopped train
    /// runs no station checks until that station is 50 units behind.
    /// </summary>
    bool runTrain = true;
    /// <summary>
    /// Blocks a further door press until the running door coroutine chain finishes.
    /// </summary>
    bool startDoors = true;
    /// <summary>
    /// Doors can be worked only while this is true; it is set on arrival at a normal station, after
    /// boarding completes and by Reset, and cleared by each accepted door press.
    /// </summary>
    bool stationStop = true;
    /// <summary>
    /// The first door close of a run turns the start signal green; later closes turn station
    /// signals green.
    /// </summary>
    bool firstTrafficLight = true;
    /// <summary>
    /// Lets a passed station be counted once; re-armed when a station is destroyed.
    /// </summary>
    bool currStation = true;
    bool startBeep = true;
    /// <summary>
    /// Lets emergencyStop report mission9 once per braking; set again when the train comes to rest.
    /// </summary>
    bool startEmergencyStop = true;

    private Animation mapAnim;
    private AudioSource start;
    private AudioSource stop;
    private AudioSource beep;
    private AudioSource run;
    private AudioSource closed_s;
    private AudioSource opend_s;
    private AudioSource cheer;
    private AudioSource beep2;
    private AudioSource closed_s2;
    private AudioSource opend_s2;
    private AudioSource run2;

    /// <summary>
    /// At most one of these is true: startMotion follows the slider, stopMotion brakes toward zero,
    /// and both false means standing or paused for a tutorial or dialog.
    /// </summary>
    private bool startMotion = false;
    private bool stopMotion = false;
    /// <summary>
    /// Set by stationPassedWait and cleared by stopTrainStation and Reset.
    /// </summary>
    public bool passedStation;
    /// <summary>
    /// Two-phase crowd animation: phase 1 slides the crowd in the train, phase 2 moves a station
    /// crowd; closeDoors refuses while either runs.
    /// </summary>
    private bool passAnimStart = false;
    private bool passAnimStart2 = false;
    /// <summary>
    /// Distance behind the camera in z past which spawned pieces are destroyed.
    /// </summary>
    private float destroyConst = 50f;
    /// <summary>
    /// tunnelCheck is set once speed exceeds 10 and tunnelStop when speed then falls to 1 or below;
    /// mission6 is granted at a station only if no such stop happened since the last one.
    /// </summary>
    private bool tunnelStop = false;
    private bool tunnelCheck = false;
    private SpriteRenderer railsSprite;
    /// <summary>
    /// Scratch rotations reused by rotateArrows.
    /// </summary>
    Quaternion newSpeedArrowRot;
    Quaternion newTahoArrowRot;

    //Для добавления нового объекта
    private GameObject pipeline_object;
    /// <summary>
    /// Prefabs for the next pipes and light; addPipes switches them at each station and Reset
    /// restores the first ones.
    /// </summary>
    private GameObject light_object;

    /// <summary>
    /// Handles kept so Reset can stop a pending waitPassWait or appPassWait.
    /// </summary>
    private IEnumerator waitPassWaitCour;
    private IEnumerator appPassWaitCour;
    private IEnumerator showedAdWaitCour;

    void Awake()
    {
    }

    /// <summary>
    /// Caches start positions, audio sources, station names and lengths, applies the saved unlock
    /// sprites and hooks the ad events; Reset and the crowd animation depend on the positions
    /// captured here.
    /// </summary>
    void Start()
    {
        camStartPosition = this.gameObject.transform.position;
        crowdStartPosition = SFun.getChildGameObject(this.gameObject, "crowd_train").transform.position;
        crowdStartStationPosition = SFun.getChildGameObject(gameScreen, "crowd1").transform.position;
        newSpeedArrowRot = new Quaternion();
        newTahoArrowRot = new Quaternion();

        // Component order on this object fixes which clip each field gets, so eleven AudioSources
        // must be present in this order.
        AudioSource[] sounds = this.gameObject.GetComponents<AudioSource>();
        beep = sounds[0];
        run = sounds[1];
        start = sounds[2];
        stop = sounds[3];
        closed_s = sounds[4];
        opend_s = sounds[5];
        cheer = sounds[6];
        beep2 = sounds[7];
        closed_s2 = sounds[8];
        opend_s2 = sounds[9];
        run2 = sounds[10];

		// One material per station name board, indexed by station number minus one in repeatRails.
		stationsList = this.GetComponent<LanguagePack>().createStationList();

		// These are absolute values of currentCountArch, not gaps: counting from 0, station 1
		// appears at arch 50, station 2 at 120, and so on up to 650.
		stationLengthArray.Add(50);
		stationLengthArray.Add(120);
		stationLengthArray.Add(180);
		stationLengthArray.Add(220);
		stationLengthArray.Add(260);
		stationLengthArray.Add(320);
		stationLengthArray.Add(420);
		stationLengthArray.Add(470);
		stationLengthArray.Add(540);
		stationLengthArray.Add(610);
		stationLengthArray.Add(650);

        // Display map animation; Update scales its speed from speedCamera and stopTrainStation
        // sets it to 0.
        mapAnim = SFun.getChildGameObject(this.gameObject, "point").GetComponent<Animation>();

        // Both refresh sprites from the saved unlocks before the player sees the menus.
        openEmergencyStop();
        openChoose();

        //Для инициализации объекта
        pipeline_object = objectPipes[0];
        light_object = objectLight[0];

        // The start ad shows at most once in five minutes.
        if (SFun.checkWazzAdShow())
        {
            // The handle is kept so More, Achieve, Metro and StartGame can cancel this pending
            // show.
            WazzStartAdCor = WazzStartAd(1f);
            StartCoroutine(WazzStartAdCor);
        }

        // These events are subscribed through the type; AdClosed sends every ad close to
        // continueBack.
        WazzappsAds.AdClosed += WazzappsAds_AdClosed;
        WazzappsAds.ButtonLoaded += WazzapsAds_ButtonLoaded;
        WazzappsAds.LoadButton();
    }

    /// <summary>
    /// Emergency brake button. While locked it halts the train and offers a video; once unlocked it
    /// sets speedConst to 5, so the braking branch in Update removes 5 units per frame instead of
    /// the banded rate.
    /// </summary>
    public void emergencyStop()
    {
        if (PlayerPrefs.GetInt("emergencystop") == 0)
        {
            // Motion is halted first so the train does not drive on behind the dialog.
            stopTainMotion();
			// Watching runs WatchVideo; cancelling calls detachSlider, which starts ordinary
			// braking if the doors are closed and no tutorial or mission panel is up.
			System.Action yes = WatchVideo;
			System.Action no = detachSlider;
			// Russian system language gets Russian text, every other language English.
			if (Application.systemLanguage.ToString().Equals("Russian"))
			{
				PlatformDialog.SetButtonLabel("Посмотреть", "Отмена");
				PlatformDialog.Show("Чтобы открыть кнопку экстренной остановки необходимо посмотреть видео.", PlatformDialog.Type.OKCancel, yes, no);
			}
			else {
				PlatformDialog.SetButtonLabel("Show", "Cancel");
				PlatformDialog.Show("To open the emergency stop button is necessary to watch the video.", PlatformDialog.Type.OKCancel, yes, no);
			}

            
        }
        else
        {
            speedConst = 5;

            // mission9 is reported once per braking; startEmergencyStop is set again when speed
            // reaches zero in Update.
            if ((startEmergencyStop) && (PlayerPrefs.GetInt("mission9") == 0))
            {
                startEmergencyStop = false;
                this.GetComponent<Missions>().startMission("mission9", 1);
            }
        }
    }

    /// <summary>
    /// A completed video unlocks the emergency stop and refreshes its sprites; either way
    /// detachSlider then lets the halted train brake normally.
    /// </summary>
    void WatchVideo()
    {
        OpenTrain.showAd((bool result) =>
        {
            if (result == true)
            {
                PlayerPrefs.SetInt("emergencystop", 1);
                openEmergencyStop();
            }
            else
            {

            }

            detachSlider();
        });
    }

    /// <summary>
    /// Picks the current cab's stop button and sets its pressed sprite, plus its normal sprite once
    /// unlocked, so locked and unlocked buttons look different.
    /// </summary>
    void openEmergencyStop()
    {
        string stop = "stop_button";
        if (choose == 2) stop = "stop_button2";
        // SpriteState is a struct, so this is a copy; the last line writes it back, otherwise the
        // change would be lost.
        SpriteState newSpriteState = SFun.getChildGameObject(gameMenu, stop).GetComponent<Button>().spriteState;
        if (PlayerPrefs.GetInt("emergencystop") == 0)
        {
            if (choose == 1)
            {
                newSpriteState.pressedSprite = Resources.Load<Sprite>("cabin/button_stop_cabin2");
            }
            else
            {
                newSpriteState.pressedSprite = Resources.Load<Sprite>("cabin/button_stop");
            }
        }
        else
        {
            if (choose == 1)
            {
                SFun.getChildGameObject(gameMenu, "stop_button").GetComponent<Image>().sprite = Resources.Load<Sprite>("cabin/button_stop_2_cabin2");
                newSpriteState.pressedSprite = Resources.Load<Sprite>("cabin/button_stop_1_cabin2");
            }
            else
            {
                SFun.getChildGameObject(gameMenu, "stop_button2").GetComponent<Image>().sprite = Resources.Load<Sprite>("cabin/button_stop_2");
                newSpriteState.pressedSprite = Resources.Load<Sprite>("cabin/button_stop_1");
            }
        }
        SFun.getChildGameObject(gameMenu, stop).GetComponent<Button>().spriteState = newSpriteState;
    }

    /// <summary>
    /// Shows the cab 2 icon as locked or unlocked from the saved choose2 flag.
    /// </summary>
    public void openChoose()
    {
        if (PlayerPrefs.GetInt("choose2") == 0)
        {
            SFun.getChildGameObject(chooseMenu, "choose2").GetComponent<Image>().sprite = Resources.Load<Sprite>("choose/ic_2_lock");
        } else
        {
            SFun.getChildGameObject(chooseMenu, "choose2").GetComponent<Image>().sprite = Resources.Load<Sprite>("choose/ic_2");
        }
    }

    /// <summary>
    /// Activates train and cab 1, recolours the shared display objects for it and begins the run;
    /// cab 2 uses the same objects with other sprites and darker text.
    /// </summary>
    public void chooseOne()
    {
        chooseMenu.SetActive(false);
        SFun.getChildGameObject(gameObject, "train1").SetActive(true);
        SFun.getChildGameObject(gameMenu, "cabin1").SetActive(true);
        SFun.getChildGameObject(gameMenu, "display").GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("cabin/display");
        SFun.getChildGameObject(gameMenu, "ic_passtravel").GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("cabin/ic_all_passengers");
        SFun.getChildGameObject(gameMenu, "ic_passtrain").GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("cabin/ic_passengers_in_train");
        SFun.getChildGameObject(gameMenu, "ic_km").GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("cabin/ic_speedometer");
        SFun.getChildGameObject(gameMenu, "countpasstravel").GetComponent<Text>().color = Color.white;
        SFun.getChildGameObject(gameMenu, "countpasstrain").GetComponent<Text>().color = Color.white;
        SFun.getChildGameObject(gameMenu, "countkm").GetComponent<Text>().color = Color.white;
        SFun.getChildGameObject(gameMenu, "time").GetComponent<Text>().color = Color.white;
        // choose must be set before chooseStart, which branches on it for sounds and the stop
        // button.
        choose = 1;
        chooseStart();
    }

    /// <summary>
    /// While cab 2 is locked a press only offers a video; after unlocking the player presses again
    /// to start.
    /// </summary>
    public void chooseTwo()
    {
        if (PlayerPrefs.GetInt("choose2") == 0)
        {
            WatchVideoChoose();
        }
        else
        {
            SFun.getChildGameObject(gameObject, "train2").SetActive(true);
            SFun.getChildGameObject(gameMenu, "cabin2").SetActive(true);
            SFun.getChildGameObject(gameMenu, "display").GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("cabin/display2");
            SFun.getChildGameObject(gameMenu, "ic_passtravel").GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("cabin/ic_all_passengers2");
            SFun.getChildGameObject(gameMenu, "ic_passtrain").GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("cabin/ic_passengers_in_train2");
            SFun.getChildGameObject(gameMenu, "ic_km").GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("cabin/ic_speedometer2");
            SFun.getChildGameObject(gameMenu, "countpasstravel").GetComponent<Text>().color = Color.black;
            SFun.getChildGameObject(gameMenu, "countpasstrain").GetComponent<Text>().color = Color.black;
            SFun.getChildGameObject(gameMenu, "countkm").GetComponent<Text>().color = Color.black;
            SFun.getChildGameObject(gameMenu, "time").GetComponent<Text>().color = Color.red;
            choose = 2;
            chooseStart();
        }
    }

    /// <summary>
    /// On success saves the unlock and swaps the chooser icon; it does not start the run.
    /// </summary>
    void WatchVideoChoose()
    {
        OpenTrain.showAd((bool result) =>
        {
            if (result == true)
            {
                PlayerPrefs.SetInt("choose2", 1);
                openChoose();
            }
            else
            {

            }
        });
    }

    /// <summary>
    /// Shared start of a run after a cab is picked: ad count, tutorial, door-open sound, boarding
    /// animation, counters from PlayerPrefs and 50 track steps built up front.
    /// </summary>
    void chooseStart()
    {
        // Counts toward the every-third-call interstitial in showAd.
        showAd();
        chooseMenu.SetActive(false);
        if (PlayerPrefs.GetInt("tutor1") == 0) this.GetComponent<Tutorial>().showTutor("tutor1", "display", (int)(Screen.width * 0.7), (int)(Screen.width * 0.2));
        if (choose == 1)
        {
            // A run starts with the doors open, so the opening sound plays and the first boarding
            // begins.
            if (!opend_s2.isPlaying) opend_s2.Play();
        }
        else
        {
            if (!opend_s.isPlaying) opend_s.Play();
        }
        this.GetComponent<Missions>().checkMission(99999999);
        passAnim();
        openEmergencyStop();
        // Started at speed 0 so the display map stays still until the train moves.
        mapAnim["DisplayAnim"].speed = 0;
        mapAnim.Play();
        countKm = PlayerPrefs.GetInt("countkm");
        SFun.getChildGameObject(gameMenu, "countpasstravel").GetComponent<SmoothCounter>().currentNumber = PlayerPrefs.GetInt("countpasstravel");
        SFun.getChildGameObject(gameMenu, "countkm").GetComponent<Text>().text = "" + countKm + " km";
        // The train starts empty; waitPassWait below fills it after 2 seconds.
        SFun.getChildGameObject(gameMenu, "countpasstrain").GetComponent<SmoothCounter>().currentNumber = 0;

        if (PlayerPrefs.GetInt("mission5lap") != 0)
        {
            currentStations = PlayerPrefs.GetInt("mission5lap");
        }

        // false means boarding only: the passenger count rises but the doors stay open until the
        // player closes them.
        waitPassWaitCour = waitPassWait(2f, false);
        StartCoroutine(waitPassWaitCour);

        state = 1;

        // Fifty steps are laid before moving so the tunnel ahead already exists; later steps come
        // from repeatRailsWait.
        for (int k = 0; k < 50; k++) repeatRails();
    }

    /// <summary>
    /// Starts accelerating toward the slider value while the doors are closed. Below speed 40 it
    /// plays the start sound and schedules the running loop 9 seconds later; at 40 or more the
    /// running loop starts at once.
    /// </summary>
    public void touchSlider()
    {
        if (!openDoors)
        {
            stopMotion = false;
            startMotion = true;
            if (stop.isPlaying) stop.Stop();
            if (speedCamera < 40)
            {
                if (stop.isPlaying) stop.Stop();
                if (!start.isPlaying)
                {
                    start.Play();
                    StartCoroutine(runSoundWait(9f));
                }
            }
            else
            {
                if (choose == 1)
                {
                    if (!run2.isPlaying) run2.Play();
                }
                else
                {
                    if (!run.isPlaying) run.Play();
                }
            }
        } 
    }

    /// <summary>
    /// Switches to braking when the slider is released; ignored while the doors are open or a
    /// tutorial or mission-complete panel is showing.
    /// </summary>
    public void detachSlider()
    {
        if ((!openDoors) && (!tutorialMenu.activeSelf) && (!missionComplete.activeSelf))
        {
            startMotion = false;
            stopMotion = true;
            if (run.isPlaying) run.Stop();
            if (run2.isPlaying) run2.Stop();
            if (!stop.isPlaying) stop.Play();
            if (start.isPlaying) start.Stop();
        }
    }

    /// <summary>
    /// While the doors are open the slider snaps back to 0 so the train cannot be set moving;
    /// otherwise moving it counts as a touch unless a tutorial is open.
    /// </summary>
    public void moveSlider()
    {
        if (openDoors)
        {
            if (choose == 1)
            {
                speedSlider.value = 0;
            }
            else
            {
                speedSlider2.value = 0;
            }
        }
        else
        {
            if (!tutorialMenu.activeSelf)
            {
                touchSlider();
            }
        }
    }

    /// <summary>
    /// Per-frame driver: back key, clock, the two crowd animation phases, then, only with the doors
    /// closed, distance, speed easing, camera motion, needles and station detection.
    /// </summary>
    void Update()
    {
        // Escape, which Unity also raises for the Android back key, returns to the menu from play
        // or quits from the main menu.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (!mainMenu.activeSelf)
            {
                Back();
            } else
            {
                Application.Quit();
            }
        }

        if (state == 1)
        {
            // Two-digit hours and minutes, so 9:05 shows as 09:05; each cab has its own clock
            // text.
            String strHour = DateTime.Now.Hour.ToString();
            if (DateTime.Now.Hour < 10) strHour = "0" + DateTime.Now.Hour;
            String strMinute = DateTime.Now.Minute.ToString();
            if (DateTime.Now.Minute < 10) strMinute = "0" + DateTime.Now.Minute;
            if (choose == 1)
            {
                SFun.getChildGameObject(gameMenu, "time").GetComponentInChildren<Text>().text = strHour + ":" + strMinute;
            }
            else
            {
                SFun.getChildGameObject(gameMenu, "time2").GetComponentInChildren<Text>().text = strHour + ":" + strMinute;
            }
        }

        if (startGame)
        {
            startGame = false;
            targetCam = this.gameObject.transform.position;
        }

        if (Input.GetMouseButton(0))
        {
        }

        if (Input.GetMouseButtonUp(0))
        {
        }

        // Phase 1: the crowd inside the train slides 30 units toward -x at 15 units per second; on
        // arrival it snaps back and a station crowd is chosen for phase 2.
        if (passAnimStart)
        {
            SFun.getChildGameObject(this.gameObject, "crowd_train").transform.position = Vector3.MoveTowards(SFun.getChildGameObject(this.gameObject, "crowd_train").transform.position, newCrowdTrain, 15f * Time.deltaTime);
            if (SFun.getChildGameObject(this.gameObject, "crowd_train").transform.position == newCrowdTrain)
            {
                passAnimStart = false;
                passAnimStart2 = true;
                SFun.getChildGameObject(this.gameObject, "crowd_train").transform.position = crowdCurrentPosition;
                // With more than one station in the list, the crowd of a non-Station15 station
                // within 50 units of the camera in z is chosen, the last match winning; otherwise
                // the start platform crowd is used.
                if (stationArray.Count > 1)
                {
                    for (int i = 0; i < stationArray.Count; i++)
                    {
                        if (!stationArray[i].CompareTag("Station15"))
                        {
                            if (stationArray[i].transform.position.z - 50 <= this.gameObject.transform.position.z)
                            {
                                if (stationArray[i].transform.position.z + 50 >= this.gameObject.transform.position.z)
                                {
                                    newCrowd = SFun.getChildGameObject(stationArray[i], "crowd").transform.position;
                                }
                            }
                        }

                    }
                }
                else
                {
                    newCrowd = SFun.getChildGameObject(gameScreen, "crowd1").transform.position;
                }
                // The target lies 25 units toward +x and 15 toward -z from that crowd.
                newCrowd.x += 25;
                newCrowd.z -= 15;
            }
        }

        // Phase 2 moves the chosen crowd at 15 units per second and ends when a station crowd or
        // the start crowd reaches the target.
        if (passAnimStart2)
        {
            if (stationArray.Count > 1)
            {
                for (int i = 0; i < stationArray.Count; i++)
                {
                    if (!stationArray[i].CompareTag("Station15"))
                    {
                        if (stationArray[i].transform.position.z - 50 <= this.gameObject.transform.position.z)
                        {
                            if (stationArray[i].transform.position.z + 50 >= this.gameObject.transform.position.z)
                            {
                                SFun.getChildGameObject(stationArray[i], "crowd").transform.position = Vector3.MoveTowards(SFun.getChildGameObject(stationArray[i], "crowd").transform.position, newCrowd, 15f * Time.deltaTime);
                            }
                            
                        }

                        // This end test runs for every non-Station15 station in the list, in range
                        // or not.
                        if (SFun.getChildGameObject(stationArray[i], "crowd").transform.position == newCrowd)
                        {
                            passAnimStart2 = false;
                        }
                    }
                }
            }
            else
            {
                SFun.getChildGameObject(gameScreen, "crowd1").transform.position = Vector3.MoveTowards(SFun.getChildGameObject(gameScreen, "crowd1").transform.position, newCrowd, 15f * Time.deltaTime);
                if (SFun.getChildGameObject(gameScreen, "crowd1").transform.position == newCrowd)
                {
                    passAnimStart2 = false;
                }
            }
        }

        if (!openDoors)
        {
            // Integer division: with a saved 12 km and 130 objects placed this run, the display
            // and PlayerPrefs show 14 km; the value is saved every frame.
            int tmpCountKm = countKm + countObjects / 50;
            PlayerPrefs.SetInt("countkm", tmpCountKm);
            SFun.getChildGameObject(gameMenu, "countkm").GetComponent<Text>().text = "" + tmpCountKm + " km";

            if (PlayerPrefs.GetInt("mission3") == 0)
            {
                this.GetComponent<Missions>().startMission("mission3", tmpCountKm);
            }

            if (PlayerPrefs.GetInt("mission11") == 0)
            {
                this.GetComponent<Missions>().startMission("mission11", tmpCountKm);
            }

            // Accelerating toward the slider: the target is speedCamera units ahead and the step
            // speedCamera * deltaTime, so the camera covers speedCamera units per second.
            if (startMotion)
            {
                targetCam = this.gameObject.transform.position;
                targetCam.z += speedCamera;
                // Acceleration per frame depends on cab and band: cab 1 adds 0.25 below 20, 0.5
                // below 100 and 0.1 above; cab 2 adds 1 below 100 and 0.5 above.
                if (choose == 1)
                {
                    if (speedCamera < 20)
                    {
                        speedConst = 0.25f;
                    }
                    else if (speedCamera < 100)
                    {
                        speedConst = 0.5f;
                    }
                    else
                    {
                        speedConst = 0.1f;
                    }
                }
                else
                {
                    if (speedCamera < 100)
                    {
                        speedConst = 1f;
                    }
                    else
                    {
                        speedConst = 0.5f;
                    }
                }
                float step = speedCamera * Time.deltaTime;

                this.gameObject.transform.position = Vector3.MoveTowards(this.gameObject.transform.position, targetCam, step);

                if (choose == 1)
                {
                    // Below the slider the speed rises and is clamped to it, e.g. cab 1 at 99.8
                    // with the slider at 100 adds 0.5 and is clamped to 100. Above it, at speed 1
                    // or more, the speed falls by 0.5, 1 or 0.25 by band and the brake sound
                    // plays.
                    if (speedCamera <= speedSlider.value)
                    {
                        speedCamera += speedConst;
                        if (speedCamera >= speedSlider.value) speedCamera = speedSlider.value;
                        if (stop.isPlaying) stop.Stop();
                    }
                    else if (speedCamera >= 1f)
                    {
                        if (speedCamera < 20)
                        {
                            speedConst = 0.5f;
                        }
                        else if (speedCamera < 100)
                        {
                            speedConst = 1f;
                        }
                        else
                        {
                            speedConst = 0.25f;
                        }
                        speedCamera -= speedConst;
                        if (start.isPlaying) start.Stop();
                        if (!stop.isPlaying) stop.Play();
                    }
                }
                else
                {
                    // Cab 2 uses the same scheme, slowing by 2 below 100 and by 1 above.
                    if (speedCamera <= speedSlider2.value)
                    {
                        speedCamera += speedConst;
                        if (speedCamera >= speedSlider2.value) speedCamera = speedSlider2.value;
                        if (stop.isPlaying) stop.Stop();
                    }
                    else if (speedCamera >= 1f)
                    {
                        if (speedCamera < 100)
                        {
                            speedConst = 2f;
                        }
                        else {
                            speedConst = 1f;
                        }
                        speedCamera -= speedConst;
                        if (start.isPlaying) start.Stop();
                        if (!stop.isPlaying) stop.Play();
                    }
                }
                


                // Starts the self-rescheduling track spawner once per movement; the flag is set
                // back when the train stops.
                if (startRepeatRails)
                {
                    startRepeatRails = false;
                    StartCoroutine(repeatRailsWait(0.1F));
                }


                if (this.gameObject.transform.position == targetCam)
                {

                }
            }

            // Braking toward zero: the camera still advances at the current speed while
            // speedCamera falls by speedConst each frame and the slider follows it down.
            if (stopMotion)
            {
                targetCam = this.gameObject.transform.position;
                targetCam.z += speedCamera;
                float step = speedCamera * Time.deltaTime;

                this.gameObject.transform.position = Vector3.MoveTowards(this.gameObject.transform.position, targetCam, step);

                if (choose == 1)
                {
                    // A speedConst of 5 from emergencyStop is kept; otherwise the band rates match
                    // those for slowing under the slider.
                    if (speedConst != 5f)
                    {
                        if (speedCamera < 20)
                        {
                            speedConst = 0.5f;
                        }
                        else if (speedCamera < 100)
                        {
                            speedConst = 1f;
                        }
                        else
                        {
                            speedConst = 0.25f;
                        }
                    }
                }
                else
                {
                    if (speedConst != 5f)
                    {
                        if (speedCamera < 100)
                        {
                            speedConst = 2f;
                        }
                        else
                        {
                            speedConst = 1f;
                        }
                    }
                }

                // Example for cab 2 at speed 30: 2 is removed per frame, so after 15 frames speed
                // is 0 and the next frame ends braking.
                if (speedCamera > 0)
                {
                    speedCamera -= speedConst;
                    if (choose == 1)
                    {
                        speedSlider.value = speedCamera;
                    }
                    else
                    {
                        speedSlider2.value = speedCamera;
                    }
                    if (run.isPlaying) run.Stop();
                    if (run2.isPlaying) run2.Stop();
                    if (start.isPlaying) start.Stop();

                    
                }
                else
                {
                    stopMotion = false;
                    startRepeatRails = true;
                    if (stop.isPlaying) stop.Stop();
                    if (run.isPlaying) run.Stop();
                    if (run2.isPlaying) run2.Stop();
                    speedConst = 1f;
                    startEmergencyStop = true;
                }
                

                

                if (this.gameObject.transform.position == targetCam)
                {
                }
            }

            // Needles and display map follow speed every frame with the doors closed; speed 100
            // runs the map animation at 0.026.
            rotateArrows();

            mapAnim["DisplayAnim"].speed = speedCamera * 0.00026f;
            if (PlayerPrefs.GetInt("mission4") == 0)
            {
                this.GetComponent<Missions>().startMission("mission4", (int)(speedCamera));
            }

            // Example: speeding to 15 and then braking to 0 before a station means mission6 is not
            // granted at that station.
            if (!tunnelCheck && speedCamera > 10)
            {
                tunnelCheck = true;
            }
            if (speedCamera <= 1 && !tunnelStop && tunnelCheck)
            {
                tunnelStop = true;
            }

            // Station checks pause while runTrain is false, that is, from a station stop until
            // that station is destroyed.
            if (stationArray.Count > 0 && runTrain)
            {
                for (int i = 0; i < stationArray.Count; i++)
                {
                    // Within 1000 units before a station the approach light turns on; Station15
                    // counts only while mission7 is done and mission8 is not. While tutor7 is
                    // unseen it is shown and the train halted.
                    if (stationArray[i].transform.position.z - 1000 <= this.gameObject.transform.position.z)
                    {
                        if ((!stationArray[i].CompareTag("Station15")) || ((PlayerPrefs.GetInt("mission7") == 1) && (PlayerPrefs.GetInt("mission8") == 0)))
                        {
                            if (choose == 1)
                            {
                                SFun.getChildGameObject(gameMenu, "display_cabin_light").SetActive(true);
                            }
                            else
                            {
                                SFun.getChildGameObject(gameMenu, "display_cabin_light2").SetActive(true);
                            }
                            if (PlayerPrefs.GetInt("tutor7") == 0)
                            {
                                if (choose == 1)
                                {
                                    this.GetComponent<Tutorial>().showTutor("tutor7", "speed_slider", (int)(Screen.width * 0.7), (int)(Screen.width * 0.25));
                                }
                                else
                                {
                                    this.GetComponent<Tutorial>().showTutor("tutor7_cabin2", "speed_slider2", (int)(Screen.width * 0.7), (int)(Screen.width * 0.25));
                                }
                                stopTainMotion();
                            }
                        }
                    }

                    // Reaching a station's z counts it once for the all-stations counter and,
                    // while mission5 is open, for mission5 progress saved as mission5lap;
                    // destroyObjects re-arms currStation.
                    if (stationArray[i].transform.position.z <= this.gameObject.transform.position.z && currStation)
                    {
                        currStation = false;
                        currentStationsAll++;
                        if (PlayerPrefs.GetInt("mission5") == 0)
                        {
                            currStation = false;
                            currentStations++;
                            PlayerPrefs.SetInt("mission5lap", currentStations);
                            this.GetComponent<Missions>().startMission("mission5", currentStations);
                        }

                        if (stationArray[i].CompareTag("Station15"))
                        {
                            
                        }
                    }

                    if ((!stationArray[i].CompareTag("Station15")) || ((PlayerPrefs.GetInt("mission7") == 1) && (PlayerPrefs.GetInt("mission8") == 0)))
                    {
                        // Braking window: below speed 40 and between 30 and 5 units before the
                        // station the stop-here light shows; a station at z 1000 gives camera z
                        // 970 to 995.
                        if (speedCamera < 40)
                        {
                            float minusPos = 30f;
                            float plusPos = -5f;
                            if (stationArray[i].transform.position.z - minusPos <= this.gameObject.transform.position.z)
                            {
                                if (stationArray[i].transform.position.z + plusPos >= this.gameObject.transform.position.z)
                                {
                                    if (choose == 1)
                                    {
                                        SFun.getChildGameObject(gameMenu, "display_cabin_light").SetActive(false);
                                        SFun.getChildGameObject(gameMenu, "display_cabin_yes_light").SetActive(true);
                                    }
                                    else
                                    {
                                        SFun.getChildGameObject(gameMenu, "display_cabin_light2").SetActive(false);
                                        SFun.getChildGameObject(gameMenu, "display_cabin_yes_light2").SetActive(true);
                                    }
                                }
                                else
                                {
                                    if (SFun.getChildGameObject(gameMenu, "display_cabin_yes_light").activeSelf || SFun.getChildGameObject(gameMenu, "display_cabin_yes_light2").activeSelf)
                                    {
                                        if (choose == 1)
                                        {
                                            SFun.getChildGameObject(gameMenu, "display_cabin_yes_light").SetActive(false);
                                            SFun.getChildGameObject(gameMenu, "display_cabin_light").SetActive(false);
                                            StartCoroutine(stationPassedWait(1f));
                                        }
                                        else
                                        {
                                            SFun.getChildGameObject(gameMenu, "display_cabin_yes_light2").SetActive(false);
                                            SFun.getChildGameObject(gameMenu, "display_cabin_light2").SetActive(false);
                                            SFun.getChildGameObject(gameMenu, "display_cabin_passed_light2").SetActive(true);
                                            StartCoroutine(stationPassedWait(3f));
                                        }
                                    }
                                }
                            }
                        }

                        // Below speed 5 inside the same window the train stops. A normal station
                        // sets openDoors, which blocks driving until the player runs the door
                        // cycle; Station15 only clears the stop-here light and leaves the doors
                        // shut.
                        if (speedCamera < 5)
                        {
                            float minusPos = 30f;
                            float plusPos = -5f;
                            if (stationArray[i].transform.position.z - minusPos <= this.gameObject.transform.position.z)
                            {
                                if (stationArray[i].transform.position.z + plusPos >= this.gameObject.transform.position.z)
                                {
                                    if (PlayerPrefs.GetInt("mission8") == 0)
                                    {
                                        this.GetComponent<Missions>().startMission("mission8", 15);
                                    }


                                    if (!stationArray[i].CompareTag("Station15"))
                                    {
                                        stationStop = true;
                                        openDoors = true;
                                    }
                                    else
                                    {
                                        if (choose == 1)
                                        {
                                            SFun.getChildGameObject(gameMenu, "display_cabin_yes_light").SetActive(false);
                                        }
                                        else
                                        {
                                            SFun.getChildGameObject(gameMenu, "display_cabin_yes_light2").SetActive(false);
                                        }
                                    }

                                    stopTrainStation();
                                }
                            }
                        }
                    }
                }
            }
        }

        if (Input.GetKey(KeyCode.UpArrow))
        {
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {

        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {

        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
        }
    }

    /// <summary>
    /// Pauses driving without touching speedCamera or the slider: neither motion branch runs, drive
    /// sounds stop and the spawner may restart. Used before dialogs and tutorials.
    /// </summary>
    public void stopTainMotion()
    {
        startMotion = false;
        stopMotion = false;
        startRepeatRails = true;
        if (start.isPlaying) start.Stop();
        if (run.isPlaying) run.Stop();
        if (run2.isPlaying) run2.Stop();
        if (stop.isPlaying) stop.Stop();
    }

    /// <summary>
    /// Writes a value proportional to speed straight into the z component of each needle's rotation
    /// quaternion, with x and y zeroed and w kept: speed / 4 for the rev needle and speed / 2.6 for
    /// the speed needle, each times Deg2Rad. Speed 100 gives about -0.436 and -0.671.
    /// </summary>
    void rotateArrows()
    {
        if (choose == 1)
        {
            newTahoArrowRot = tahoArrow.transform.rotation;
            newTahoArrowRot.x = 0;
            newTahoArrowRot.y = 0;
            newTahoArrowRot.z = -speedCamera / 4f * Mathf.Deg2Rad;
            tahoArrow.transform.rotation = newTahoArrowRot;
        }
        else
        {
            newTahoArrowRot = tahoArrow2.transform.rotation;
            newTahoArrowRot.x = 0;
            newTahoArrowRot.y = 0;
            newTahoArrowRot.z = -speedCamera / 4f * Mathf.Deg2Rad;
            tahoArrow2.transform.rotation = newTahoArrowRot;
        }

        if (choose == 1)
        {
            newSpeedArrowRot = speedArrow.transform.rotation;
            newSpeedArrowRot.x = 0;
            newSpeedArrowRot.y = 0;
            newSpeedArrowRot.z = -speedCamera / 2.6f * Mathf.Deg2Rad;
            speedArrow.transform.rotation = newSpeedArrowRot;
        }
        else
        {
            newSpeedArrowRot = speedArrow2.transform.rotation;
            newSpeedArrowRot.x = 0;
            newSpeedArrowRot.y = 0;
            newSpeedArrowRot.z = -speedCamera / 2.6f * Mathf.Deg2Rad;
            speedArrow2.transform.rotation = newSpeedArrowRot;
        }
    }

    /// <summary>
    /// Brings the train to a dead stop at a station: missions and tutorial, speed and slider to 0,
    /// motion flags cleared, runTrain false to pause station checks, approach light and map
    /// animation stopped, drive sounds silenced.
    /// </summary>
    void stopTrainStation()
    {
        if (!tunnelStop && PlayerPrefs.GetInt("mission6") == 0)
        {
            this.GetComponent<Missions>().startMission("mission6", 1);
        }
        tunnelCheck = false;
        tunnelStop = false;
        passedStation = false;
        if (PlayerPrefs.GetInt("tutor8") == 0) {
            if (choose == 1)
            {
                this.GetComponent<Tutorial>().showTutor("tutor8", "doors", (int)(Screen.width * 0.5), (int)(Screen.width * 0.15));
            }
            else
            {
                this.GetComponent<Tutorial>().showTutor("tutor8_cabin2", "doors2", (int)(Screen.width * 0.5), (int)(Screen.width * 0.15));
            }
        }
        // mission1 waits until the tutor10 entry holds 10, unlike the 0 tests used elsewhere.
        if (PlayerPrefs.GetInt("mission1") == 0 && PlayerPrefs.GetInt("tutor10") == 10)
        {
            this.GetComponent<Missions>().startMission("mission1", 1);
        }
        if (PlayerPrefs.GetInt("mission13") == 0)
        {
            this.GetComponent<Missions>().startMission("mission13", 1);
        }
        speedCamera = 0;
        if (choose == 1)
        {
            speedSlider.value = 0;
        }
        else
        {
            speedSlider2.value = 0;
        }
        startMotion = false;
        stopMotion = false;
        startRepeatRails = true;
        runTrain = false;
        speedArrow.transform.rotation = Quaternion.Euler(0, 0, 0);
        tahoArrow.transform.rotation = Quaternion.Euler(0, 0, 0);
        // targetCam is pinned to the current position so nothing carries the camera on.
        targetCam = this.gameObject.transform.position;
        if (choose == 1)
        {
            SFun.getChildGameObject(gameMenu, "display_cabin_light").SetActive(false);
        }
        else
        {
            SFun.getChildGameObject(gameMenu, "display_cabin_light2").SetActive(false);
        }
        
        mapAnim["DisplayAnim"].speed = 0;
        if (run.isPlaying) run.Stop();
        if (run2.isPlaying) run2.Stop();
        if (stop.isPlaying) stop.Stop();
        if (start.isPlaying) start.Stop();
    }

    /// <summary>
    /// Culls spawned pieces more than destroyConst units behind the camera from each list. Removing
    /// a station also re-arms currStation and runTrain, and if its approach light was still on it
    /// counts as passed. Signals are removed as soon as they are behind, with no margin.
    /// </summary>
    void destroyObjects()
    {
        if (allBlocks.Count > 0)
        {
            for (int i = 0; i < allBlocks.Count; i++)
            {
                if (allBlocks[i].transform.position.z + destroyConst < this.gameObject.transform.position.z)
                {
                    Destroy(allBlocks[i]);
                    allBlocks.Remove(allBlocks[i]);
                }
            }
        }

        if (allRails.Count > 0)
        {
            for (int i = 0; i < allRails.Count; i++)
            {
                if (allRails[i].transform.position.z + destroyConst < this.gameObject.transform.position.z)
                {
                    Destroy(allRails[i]);
                    allRails.Remove(allRails[i]);
                }
            }
        }

        if (stationArray.Count > 0)
        {
            for (int i = 0; i < stationArray.Count; i++)
            {
                if (stationArray[i].transform.position.z + destroyConst < this.gameObject.transform.position.z)
                {
                    currStation = true;
                    Destroy(stationArray[i]);
                    stationArray.Remove(stationArray[i]);
                    runTrain = true;
                    if (SFun.getChildGameObject(gameMenu, "display_cabin_light").activeSelf || SFun.getChildGameObject(gameMenu, "display_cabin_light2").activeSelf)
                    {
                        if (choose == 1)
                        {
                            SFun.getChildGameObject(gameMenu, "display_cabin_light").SetActive(false);
                            SFun.getChildGameObject(gameMenu, "display_cabin_yes_light").SetActive(false);
                            StartCoroutine(stationPassedWait(1f));
                        }
                        else
                        {
                            SFun.getChildGameObject(gameMenu, "display_cabin_light2").SetActive(false);
                            SFun.getChildGameObject(gameMenu, "display_cabin_yes_light2").SetActive(false);
                            SFun.getChildGameObject(gameMenu, "display_cabin_passed_light2").SetActive(true);
                            StartCoroutine(stationPassedWait(3f));
                        }
                    }
                }
            }
        }

        if (trafficLightArray.Count > 0)
        {
            for (int i = 0; i < trafficLightArray.Count; i++)
            {
                if (trafficLightArray[i].transform.position.z < this.gameObject.transform.position.z)
                {
                    Destroy(trafficLightArray[i]);
                    trafficLightArray.Remove(trafficLightArray[i]);
                }
            }
        }

        if (allArch.Count > 0)
        {
            for (int i = 0; i < allArch.Count; i++)
            {
                if (allArch[i].transform.position.z + destroyConst < this.gameObject.transform.position.z)
                {
                    Destroy(allArch[i]);
                    allArch.Remove(allArch[i]);
                }
            }
        }
        if (leftPipes.Count > 0)
        {
            for (int i = 0; i < leftPipes.Count; i++)
            {
                if (leftPipes[i].transform.position.z + destroyConst < this.gameObject.transform.position.z)
                {
                    Destroy(leftPipes[i]);
                    leftPipes.Remove(leftPipes[i]);
                }
            }
        }
        if (rightPipes.Count > 0)
        {
            for (int i = 0; i < rightPipes.Count; i++)
            {
                if (rightPipes[i].transform.position.z + destroyConst < this.gameObject.transform.position.z)
                {
                    Destroy(rightPipes[i]);
                    rightPipes.Remove(rightPipes[i]);
                }
            }
        }
        if (allLight.Count > 0)
        {
            for (int i = 0; i < allLight.Count; i++)
            {
                if (allLight[i].transform.position.z + destroyConst < this.gameObject.transform.position.z)
                {
                    Destroy(allLight[i]);
                    allLight.Remove(allLight[i]);
                }
            }
        }
    }

    /// <summary>
    /// After the delay hides cab 2's passed light and sets passedStation; while tutor9 is unseen it
    /// shows that tutorial for the stop button and pauses the train.
    /// </summary>
    IEnumerator stationPassedWait(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        SFun.getChildGameObject(gameMenu, "display_cabin_passed_light2").SetActive(false);
        passedStation = true;
        if (PlayerPrefs.GetInt("tutor9") == 0) {
            if (choose == 1)
            {
                this.GetComponent<Tutorial>().showTutor("tutor9", "stop_button", (int)(Screen.width * 0.3), (int)(Screen.width * 0.1));
            }
            else {
                this.GetComponent<Tutorial>().showTutor("tutor9_cabin2", "stop_button2", (int)(Screen.width * 0.3), (int)(Screen.width * 0.1));
            }
            stopTainMotion();
        }
    }

    /// <summary>
    /// Extends the world by one step: a rail one rail-length past the last, then either a regular
    /// arch, with a side object on odd counts, or a station with two half arches, signal, stop sign
    /// and name board; then pipes and lights, then culling.
    /// </summary>
    void repeatRails()
    {
        // Rail length from mesh depth times z scale; each new rail starts one length past the
        // previous one, or past railsStart when the list is empty.
        float railsLength = rails.GetComponent<MeshFilter>().sharedMesh.bounds.size.z * rails.transform.localScale.z;
        Vector3 railsPosition = new Vector3();
        Quaternion railsRotation = new Quaternion();
        
        if (allRails.Count == 0)
        {
            railsPosition = railsStart.transform.position;
            railsRotation = railsStart.transform.rotation;
        }
        else
        {
            railsPosition = allRails[allRails.Count - 1].transform.position;
            railsRotation = allRails[allRails.Count - 1].transform.rotation;
        }
        railsPosition.z += railsLength;
        GameObject newRails = Instantiate(rails, railsPosition, railsRotation);
        newRails.transform.parent = gameScreen.transform;
        allRails.Add(newRails);

        // Arch spacing from the Circle child's mesh depth and z scale.
        float archWidth = SFun.getChildGameObject(arch, "Circle").GetComponent<MeshFilter>().sharedMesh.bounds.size.z
            * SFun.getChildGameObject(arch, "Circle").transform.localScale.z;
        Vector3 archPosition = new Vector3();
        Quaternion archRotation = new Quaternion();
        if (allArch.Count == 0)
        {
            archPosition = archStart.transform.position;
            archRotation = archStart.transform.rotation;
        }
        else
        {
            archPosition = allArch[allArch.Count - 1].transform.position;
            archRotation = allArch[allArch.Count - 1].transform.rotation;
        }
        archPosition.z += archWidth;
        // Both counters rise on a station step too; addStationFun tests the new value.
        countArch++;
        currentCountArch++;

        bool addStation = addStationFun();

        // Example: the 50th arch makes currentCountArch 50 with countStations 0; 50 % 50 is 0, so
        // station 1 is placed and countStations becomes 1.
        if (addStation)
        {
            countStations++;

            // The station sits three arch widths past the last arch at fixed x -2 and y 36.7, its
            // prefab chosen by station number.
            Vector3 position = allArch[allArch.Count - 1].transform.position;
            position.x = -2;
            position.y = 36.7f;
            position.z = allArch[allArch.Count - 1].transform.position.z + (archWidth * 3f);
            GameObject stationPrefab = objectStations[countStations - 1];
            GameObject station = Instantiate(stationPrefab, position, stationPrefab.transform.rotation);
            station.transform.SetParent(gameScreen.transform);
            stationArray.Add(station);
            station.SetActive(true);


            // Two half arches in the station's style take the place of the regular arch, each one
            // width past the previous arch.
            for (int i = 0; i < 2; i++)
            {
                archPosition = allArch[allArch.Count - 1].transform.position;
                archRotation = allArch[allArch.Count - 1].transform.rotation;
                archPosition.z += archWidth;
                GameObject halfArch = objectHalfArch[countStations - 1];
                archRotation = halfArch.transform.rotation;
                GameObject newArch = Instantiate(halfArch, archPosition, archRotation);
                newArch.transform.parent = gameScreen.transform;
                allArch.Add(newArch);
            }

            // Signal, stop sign and name board sit 0.9 arch widths past the second half arch, the
            // signal on the -x side and the other two on the +x side.
            Vector3 firstPos = allArch[allArch.Count - 1].transform.position;
            firstPos.x = -2.8f;
            firstPos.y = -0.76f;
            firstPos.z = allArch[allArch.Count - 1].transform.position.z + (archWidth * 0.9f);
            GameObject newTrafficLight = Instantiate(traffic_light, firstPos, traffic_light.transform.rotation);
            newTrafficLight.transform.SetParent(gameScreen.transform);
            // Signals go in trafficLightArray so appPassWait can turn them green and
            // destroyObjects can remove them.
            trafficLightArray.Add(newTrafficLight);

            Vector3 secondPos = allArch[allArch.Count - 1].transform.position;
            secondPos.x = 3f;
            secondPos.y = -5.2f;
            secondPos.z = allArch[allArch.Count - 1].transform.position.z + (archWidth * 0.9f);
            GameObject newStopSign = Instantiate(stop_sign, secondPos, stop_sign.transform.rotation);
            newStopSign.transform.parent = gameScreen.transform;
            allBlocks.Add(newStopSign);

            Vector3 thirdPos = allArch[allArch.Count - 1].transform.position;
            thirdPos.x = 3f;
            thirdPos.y = 4.2f;
            thirdPos.z = allArch[allArch.Count - 1].transform.position.z + (archWidth * 0.9f);
            GameObject newStationName = Instantiate(station_name, thirdPos, station_name.transform.rotation);
            newStationName.transform.parent = gameScreen.transform;
            newStationName.GetComponent<MeshRenderer>().sharedMaterial = stationsList[countStations - 1];
            allBlocks.Add(newStationName);
        }
        else
        {
            GameObject newArch = Instantiate(arch, archPosition, archRotation);
            newArch.transform.parent = gameScreen.transform;
            allArch.Add(newArch);
            // Side objects are tried only on odd arch counts, so at most every other arch gets
            // one.
            if (currentCountArch % 2 != 0)
            {
                addObject(archPosition.z);
            }
        }
        // Pipes and lights follow every step, station or not.
        addPipes(archWidth, addStation);

        destroyObjects();
    }

    /// <summary>
    /// True when station countStations + 1 is due: countStations must equal an index i and
    /// currentCountArch be a multiple of stationLengthArray[i]. Since the counter keeps growing,
    /// the lengths act as positions: station 2 comes at arch 120, station 3 at 180. With
    /// countStations at 11 no index matches.
    /// </summary>
    bool addStationFun()
    {
        bool addStation = false;
        for (int i = 0; i < 11; i++)
        {
            if (countStations == i && currentCountArch % stationLengthArray[i] == 0)
            {
                addStation = true;
            }
        }
        return addStation;
    }

    /// <summary>
    /// Places one random obstacle at the arch's z, except where currentCountArch % L is 0, 1 or L -
    /// 1, L being the current station length; with countStations 1 (L 120) arch 119 gets nothing
    /// while arch 57 qualifies.
    /// </summary>
    void addObject(float zpos)
    {
        if (currentCountArch % stationLengthArray[countStations] > 1 &&
            (currentCountArch % stationLengthArray[countStations]) < (stationLengthArray[countStations] - 1))
        {
            // countObjects feeds the kilometre display in Update.
            countObjects++;
            GameObject newObject = null;
            Vector3 newPosition = this.gameObject.transform.position;

            // Roll 0 to 99: 0-34 picks one of five door prefabs and 35-69 one of five flaps, seven
            // values each; 70-76 and 77-83 give grids 0 and 1, 84-92 grid 2 with nine values,
            // 93-99 grid 3.
            int typeObj = UnityEngine.Random.Range(0, 100);
            if (typeObj < 7)
            {
                newObject = objectDoors[0];
            }
            else if (typeObj < 14)
            {
                newObject = objectDoors[1];
            }
            else if (typeObj < 21)
            {
                newObject = objectDoors[2];
            }
            else if (typeObj < 28)
            {
                newObject = objectDoors[3];
            }
            else if (typeObj < 35)
            {
                newObject = objectDoors[4];
            }
            else if (typeObj < 42)
            {
                newObject = objectFlap[0];
            }
            else if (typeObj < 49)
            {
                newObject = objectFlap[1];
            }
            else if (typeObj < 56)
            {
                newObject = objectFlap[2];
            }
            else if (typeObj < 63)
            {
                newObject = objectFlap[3];
            }
            else if (typeObj < 70)
            {
                newObject = objectFlap[4];
            }
            else if (typeObj < 77)
            {
                newObject = objectGrid[0];
            }
            else if (typeObj < 84)
            {
                newObject = objectGrid[1];
            }
            else if (typeObj < 93)
            {
                newObject = objectGrid[2];
            }
            else
            {
                newObject = objectGrid[3];
            }


            // Even split between x -2 and x 8.8.
            int sideObj = UnityEngine.Random.Range(0, 100);
            if (sideObj < 50)
            {
                newPosition.x = -2;
            }
            else
            {
                newPosition.x = 8.8f;
            }

            // Height: 30% at -1.5, 30% at -2, 40% at 1.
            int posObj = UnityEngine.Random.Range(0, 100);
            if (posObj < 30)
            {
                newPosition.y = -1.5f;
            }
            else if (posObj < 60)
            {
                newPosition.y = -2f;
            }
            else
            {
                newPosition.y = 1f;
            }

            newPosition.z = zpos;

            GameObject newObj = Instantiate(newObject, newPosition, newObject.transform.rotation);
            newObj.transform.parent = gameScreen.transform;
            allBlocks.Add(newObj);
        }
    }

    /// <summary>
    /// Continues left and right pipes and the lights from their last pieces, or from the start
    /// markers. On a station step they jump two arch widths to clear the half arches and switch to
    /// that station's prefabs for the next stretch; the two pipes at the station are hidden.
    /// </summary>
    void addPipes(float archWidth, bool addStation)
    {
        Vector3 leftPipePosition = new Vector3();
        Quaternion leftPipeRotation = new Quaternion();
        if (leftPipes.Count == 0)
        {
            leftPipePosition = pipeline_start_left.transform.position;
            leftPipeRotation = pipeline_start_left.transform.rotation;            
        }
        else
        {
            leftPipePosition = leftPipes[leftPipes.Count - 1].transform.position;
            leftPipeRotation = leftPipes[leftPipes.Count - 1].transform.rotation;
        }

        Vector3 rightPipePosition = new Vector3();
        Quaternion rightPipeRotation = new Quaternion();
        if (rightPipes.Count == 0)
        {
            rightPipePosition = pipeline_start_right.transform.position;
            rightPipeRotation = pipeline_start_right.transform.rotation;
        }
        else
        {
            rightPipePosition = rightPipes[rightPipes.Count - 1].transform.position;
            rightPipeRotation = rightPipes[rightPipes.Count - 1].transform.rotation;
        }

        Vector3 lightPosition = new Vector3();
        Quaternion lightRotation = new Quaternion();
        if (allLight.Count == 0)
        {
            lightPosition = light_start.transform.position;
            lightRotation = light_start.transform.rotation;
        }
        else
        {
            lightPosition = allLight[allLight.Count - 1].transform.position;
            lightRotation = allLight[allLight.Count - 1].transform.rotation;
        }
        
        if (addStation)
        {
            pipeline_object = objectPipes[countStations - 1];
            light_object = objectLight[countStations - 1];
            leftPipePosition.z += (archWidth * 2f);
            rightPipePosition.z += (archWidth * 2f);
            lightPosition.z += (archWidth * 2f);
        }
        else {
            leftPipePosition.z += archWidth;
            rightPipePosition.z += archWidth;
            lightPosition.z += archWidth;
        }
        GameObject newLeftPipes = Instantiate(pipeline_object, leftPipePosition, leftPipeRotation);
        newLeftPipes.transform.parent = gameScreen.transform;
        leftPipes.Add(newLeftPipes);
        GameObject newRightPipes = Instantiate(pipeline_object, rightPipePosition, rightPipeRotation);
        newRightPipes.transform.parent = gameScreen.transform;
        rightPipes.Add(newRightPipes);

        if (addStation)
        {
            leftPipes[leftPipes.Count - 1].SetActive(false);
            rightPipes[rightPipes.Count - 1].SetActive(false);
        }

        GameObject newLight = Instantiate(light_object, lightPosition, lightRotation);
        newLight.transform.parent = gameScreen.transform;
        allLight.Add(newLight);

        // After the eleventh station the cycle restarts and station 1 comes again at arch 50; the
        // pipe and light prefabs stay those of station 11 until then.
        if (countStations == 11)
        {
            countStations = 0;
            currentCountArch = 0;
        }
    }

    /// <summary>
    /// Cancels a pending start ad and opens an external store link.
    /// </summary>
    public void More()
    {
        if(WazzStartAdCor!= null) StopCoroutine(WazzStartAdCor);
        Application.OpenURL("market://search?q=pub:CyteTix");
    }

    /// <summary>
    /// Cancels the pending start ad, counts toward the interstitial, calls checkMission(0) and
    /// shows the achievements list scrolled to the top.
    /// </summary>
    public void Achieve()
    {
        if (WazzStartAdCor != null) StopCoroutine(WazzStartAdCor);
        showAd();
        this.GetComponent<Missions>().checkMission(0);
        mainMenu.SetActive(false);
        achieveMenu.SetActive(true);
        SFun.getChildGameObject(achieveMenu, "scroll").GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// Cancels the pending start ad and runs the loaded promotion button's action.
    /// </summary>
    public void Metro()
    {
        if (WazzStartAdCor != null) StopCoroutine(WazzStartAdCor);
        WazzappsAds.RunButtonAction();
    }

    /// <summary>
    /// Fills the share panel with the saved passenger and kilometre totals in Russian or English,
    /// then captures it one frame later.
    /// </summary>
    public void Share()
    {
        shareMenu.SetActive(true);
        if (Application.systemLanguage.ToString().Equals("Russian"))
        {
            SFun.getChildGameObject(shareMenu, "countpasstravel_share").GetComponent<Text>().text = "Перевезено\nпассажиров\n" + PlayerPrefs.GetInt("countpasstravel");
            SFun.getChildGameObject(shareMenu, "countkm_share").GetComponent<Text>().text = "Пройдено\nкилометров\n" + PlayerPrefs.GetInt("countkm");
        }
        else 
        {
			SFun.getChildGameObject(shareMenu, "countpasstravel_share").GetComponent<Text>().text = "Passengers\ncarried\n" + PlayerPrefs.GetInt("countpasstravel");
			SFun.getChildGameObject(shareMenu, "countkm_share").GetComponent<Text>().text = "Passed\nkilometers\n" + PlayerPrefs.GetInt("countkm");
        }

        StartCoroutine(ShareWait());

    }

    public void ShareClose()
    {
        shareMenu.SetActive(false);
    }

    IEnumerator ShareWait()
    {
        // Screen pixels can be read only after the frame has rendered, hence the wait.
        yield return new WaitForEndOfFrame();
        string url = "#obbenia https://share.example/app";
        // Captures 40% of the width and 75% of the height, starting 30% from the left and 15% up
        // from the bottom since ReadPixels counts from the bottom-left; on 1920x1080 that is
        // 768x810 pixels at (576, 162).
        Texture2D tex = new Texture2D((int)(Screen.width * 0.4), (int)(Screen.height * 0.75), TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect((int)(Screen.width * 0.3), (int)(Screen.height * 0.15), (int)(Screen.width * 0.4), (int)(Screen.height * 0.75)), 0, 0);
        tex.Apply();
        PlatformShare.Share(url, tex);
    }

    /// <summary>
    /// Starts the running loop after the start sound if the train is still in either motion mode.
    /// </summary>
    IEnumerator runSoundWait(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        if (startMotion || stopMotion)
        {
            if (choose == 1)
            {
                if (!run2.isPlaying) run2.Play();
            }
            else
            {
                if (!run.isPlaying) run.Play();
            }
        }
    }

    /// <summary>
    /// Adds one step, then reschedules itself while moving, sooner at higher speed: over 80 every
    /// 0.1 s, over 60 0.3 s, over 40 0.5 s, over 20 0.6 s, otherwise 0.8 s. The chain ends on the
    /// first tick with both motion flags false.
    /// </summary>
    IEnumerator repeatRailsWait(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        repeatRails();
        if (startMotion || stopMotion)
        {
            float nextWait;
            if (speedCamera > 80)
            {
                nextWait = 0.1f;
            }
            else if (speedCamera > 60)
            {
                nextWait = 0.3f;
            }
            else if (speedCamera > 40)
            {
                nextWait = 0.5f;
            }
            else if (speedCamera > 20)
            {
                nextWait = 0.6f;
            }
            else
            {
                nextWait = 0.8f;
            }
            StartCoroutine(repeatRailsWait(nextWait));
        }
    }

    public void changeSpeed()
    {

    }

    /// <summary>
    /// Horn, at most once per 2 seconds; while mission7 is open each use reports it.
    /// </summary>
    public void beepButton()
    {
        if (startBeep)
        {
            startBeep = false;
            if (choose == 1)
            {
                if (!beep2.isPlaying) beep2.Play();
            }
            else
            {
                if (!beep.isPlaying) beep.Play();
            }
            if (PlayerPrefs.GetInt("mission7") == 0)
            {
                this.GetComponent<Missions>().startMission("mission7", 1);
            }
            StartCoroutine(BeepWait(2f));
        }
    }

    IEnumerator BeepWait(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        startBeep = true;
    }

    /// <summary>
    /// Toggles the headlight object under gameScreen and the current cab's icon; that object's
    /// active state is the only record of on or off.
    /// </summary>
    public void lightButton()
    {
        string lightName = "lighton";
        if (choose == 2) lightName = "lighton2";
        if (!SFun.getChildGameObject(gameScreen, "Light").activeSelf)
        {
            if (choose == 1)
            {
                SFun.getChildGameObject(gameMenu, lightName).GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("cabin/headlights_on_cabin2");
            }
            else
            {
                SFun.getChildGameObject(gameMenu, lightName).GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("cabin/headlights_on");
            }
            SFun.getChildGameObject(gameScreen, "Light").SetActive(true);
        }
        else
        {
            if (choose == 1)
            {
                SFun.getChildGameObject(gameMenu, lightName).GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("cabin/headlights_off_cabin2");
            }
            else
            {
                SFun.getChildGameObject(gameMenu, lightName).GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("cabin/headlights_off");
            }
            SFun.getChildGameObject(gameScreen, "Light").SetActive(false);
        }
    }

    /// <summary>
    /// One door button toggled by the red/green indicator. Red active means open: it closes, and
    /// after 2 s appPassWait(false) greens the signals and clears openDoors so the train may leave.
    /// Green active opens, runs the crowd animation and after 2 s starts the alighting and boarding
    /// chain. stationStop and startDoors allow one press per phase.
    /// </summary>
    public void closeDoors()
    {
        if (stationStop && !passAnimStart && !passAnimStart2)
        {
            stationStop = false;
            if (startDoors)
            {
                startDoors = false;
                Debug.Log("Close doors");
                string redLight;
                string greenLight;
                if (choose == 1)
                {
                    redLight = "red";
                    greenLight = "green";
                }
                else
                {
                    redLight = "red2";
                    greenLight = "green2";
                }
                if (SFun.getChildGameObject(gameMenu, redLight).activeSelf)
                {
                    SFun.getChildGameObject(gameMenu, redLight).SetActive(false);
                    SFun.getChildGameObject(gameMenu, greenLight).SetActive(true);
                    if (choose == 1)
                    {
                        if (!closed_s2.isPlaying) closed_s2.Play();
                    }
                    else
                    {
                        if (!closed_s.isPlaying) closed_s.Play();
                    }
                    // Handle kept so Reset can stop the pending close.
                    appPassWaitCour = appPassWait(2f, false);
                    StartCoroutine(appPassWaitCour);
                }
                else
                {
                    SFun.getChildGameObject(gameMenu, redLight).SetActive(true);
                    SFun.getChildGameObject(gameMenu, greenLight).SetActive(false);
                    if (choose == 1)
                    {
                        if (!opend_s2.isPlaying) opend_s2.Play();
                    }
                    else
                    {
                        if (!opend_s.isPlaying) opend_s.Play();
                    }
                    if (choose == 1)
                    {
                        SFun.getChildGameObject(gameMenu, "display_cabin_yes_light").SetActive(false);
                    }
                    else
                    {
                        SFun.getChildGameObject(gameMenu, "display_cabin_yes_light2").SetActive(false);
                    }
                    passAnim();
                    waitPassWaitCour = waitPassWait(2f, true);
                    StartCoroutine(waitPassWaitCour);
                }
            }
        }
    }

    /// <summary>
    /// Arms phase 1 of the crowd animation: the target is 30 units toward -x from the train crowd,
    /// whose position is saved so Update can snap it back.
    /// </summary>
    public void passAnim()
    {
        passAnimStart = true;
        newCrowdTrain = SFun.getChildGameObject(this.gameObject, "crowd_train").transform.position;
        newCrowdTrain.x -= 30;
        crowdCurrentPosition = SFun.getChildGameObject(this.gameObject, "crowd_train").transform.position;
    }

    /// <summary>
    /// After the delay plays the cheer. With dopen true it goes on to alighting after 0.5 s; with
    /// false it boards 200 to 599 passengers into the on-board counter.
    /// </summary>
    IEnumerator waitPassWait(float waitTime, bool dopen)
    {
        yield return new WaitForSeconds(waitTime);
        if (!cheer.isPlaying) cheer.Play();
        if (dopen)
        {
            StartCoroutine(appPassWait(0.5f, true));
        }
        else
        {
            countpasstrain += UnityEngine.Random.Range(200, 600);
            SFun.getChildGameObject(gameMenu, "countpasstrain").GetComponent<SmoothCounter>().setTo = countpasstrain;
        }
    }

    /// <summary>
    /// With dopen true 100 to 499 passengers leave: they join the saved total, leave the train
    /// count (not below 0), and checkPassWait waits for the counter to settle. With false the
    /// signals turn green and the close completes.
    /// </summary>
    IEnumerator appPassWait(float waitTime, bool dopen)
    {
        yield return new WaitForSeconds(waitTime);
        if (dopen)
        {
            // Example: saved total 1000, 300 leave, 450 on board: the counter runs from 1000 to
            // 1300, the saved total becomes 1300 and 150 stay on board.
            int passengersOff = UnityEngine.Random.Range(100, 500);
            int start = PlayerPrefs.GetInt("countpasstravel");
            int end = start + passengersOff;
            SFun.getChildGameObject(gameMenu, "countpasstravel").GetComponent<SmoothCounter>().currentNumber = start;
            SFun.getChildGameObject(gameMenu, "countpasstravel").GetComponent<SmoothCounter>().setTo = end;
            PlayerPrefs.SetInt("countpasstravel", end);
            countpasstrain -= passengersOff;
            if (countpasstrain <= 0) countpasstrain = 0;
            SFun.getChildGameObject(gameMenu, "countpasstrain").GetComponent<SmoothCounter>().setTo = countpasstrain;

            StartCoroutine(checkPassWait(0.5f, dopen));
            if (PlayerPrefs.GetInt("mission2") == 0)
            {
                this.GetComponent<Missions>().startMission("mission2", passengersOff);
            }

            if (PlayerPrefs.GetInt("mission10") == 0)
            {
                this.GetComponent<Missions>().startMission("mission10", passengersOff);
            }

            if (PlayerPrefs.GetInt("mission12") == 0)
            {
                this.GetComponent<Missions>().startMission("mission12", passengersOff);
            }

        }
        else
        {
            if (firstTrafficLight)
            {
                firstTrafficLight = false;
                SFun.getChildGameObject(traffic_lightStart, "red_light").SetActive(false);
                SFun.getChildGameObject(traffic_lightStart, "green_light").SetActive(true);
            }
            else
            {
                // Every signal no more than 200 units ahead, including ones passed but not yet
                // destroyed, turns green.
                if (trafficLightArray.Count > 0)
                {
                    for (int i = 0; i < trafficLightArray.Count; i++)
                    {
                        if (trafficLightArray[i].transform.position.z - 200 <= this.gameObject.transform.position.z)
                        {
                            SFun.getChildGameObject(trafficLightArray[i], "red_light").SetActive(false);
                            SFun.getChildGameObject(trafficLightArray[i], "green_light").SetActive(true);
                        }
                    }
                }
            }
            // openDoors takes dopen, false here, which lets the slider drive again.
            startDoors = true;
            openDoors = dopen;
        }
    }

    /// <summary>
    /// Polls every 0.5 s until the passenger-total counter reports stop, then boards 200 to 599 new
    /// passengers and re-enables the door button with the doors still open.
    /// </summary>
    IEnumerator checkPassWait(float waitTime, bool dopen)
    {
		yield return new WaitForSeconds(waitTime);
		if (SFun.getChildGameObject(gameMenu, "countpasstravel").GetComponent<SmoothCounter>().stop)
        {
            countpasstrain += UnityEngine.Random.Range(200, 600);
            SFun.getChildGameObject(gameMenu, "countpasstrain").GetComponent<SmoothCounter>().setTo = countpasstrain;
            startDoors = true;
            openDoors = dopen;
			stationStop = true;
		}
        else
        {
            StartCoroutine(checkPassWait(0.5f, dopen));
        }
    }

    //Играть

    public void StartGame()
    {
        // Starting play cancels the pending start ad, counts toward the interstitial, clears the
        // world and hides the main menu.
        if (WazzStartAdCor != null) StopCoroutine(WazzStartAdCor);
        showAd();
        Reset();
        mainMenu.SetActive(false);
    }

    /// <summary>
    /// Calls Admob.GameOver on the 1st, 4th, 7th and so on call in a session, because countGames
    /// starts at 0 and is tested before it is incremented.
    /// </summary>
    void showAd()
    {
        if (countGames % 3 == 0)
        {
            this.GetComponent<Admob>().GameOver();
        }
        countGames++;
    }

    /// <summary>
    /// Handle of the pending start ad; menu buttons stop it so it does not appear after the player
    /// has moved on.
    /// </summary>
    public IEnumerator WazzStartAdCor;

    /// <summary>
    /// Waits, then shows the ad if ready and saves the show time as DateTime.ToBinary text under
    /// wazzad_showtime; otherwise retries every 0.5 s, replacing the handle so it stays
    /// cancellable.
    /// </summary>
    public IEnumerator WazzStartAd(float time)
    {
        yield return new WaitForSeconds(time);
        if (WazzappsAds.isAdReady)
        {
            WazzappsAds.ShowAd();
            DateTime date = DateTime.Now;
            PlayerPrefs.SetString("wazzad_showtime", date.ToBinary().ToString());
            if (WazzStartAdCor != null) StopCoroutine(WazzStartAdCor);
        }
        else
        {
            WazzStartAdCor = WazzStartAd(0.5f);
            StartCoroutine(WazzStartAdCor);
        }
    }

    /// <summary>
    /// Filled from the promotion button once it loads; buttonLoaded then lets continueBack show the
    /// adv object.
    /// </summary>
    public Text advText;
    public Image advImg;
    bool buttonLoaded;

    private void WazzapsAds_ButtonLoaded()
    {
        advText.text = WazzappsAds.seeAlsoButton.Text;
        Texture2D _tex = WazzappsAds.seeAlsoButton.Texture;
        // Sprite covering the whole texture with its pivot at the centre.
        advImg.sprite = Sprite.Create(_tex, new Rect(0.0f, 0.0f, _tex.width, _tex.height), new Vector2(0.5f, 0.5f));
        buttonLoaded = true;
    }

    /// <summary>
    /// Every ad close, the start ad's included, returns to the menu through continueBack.
    /// </summary>
    private void WazzappsAds_AdClosed()
    {
        continueBack();
    }

    /// <summary>
    /// Shows the promotion ad when ready and leaves the return to the AdClosed handler; otherwise
    /// counts toward the interstitial and returns at once.
    /// </summary>
    public void Back()
    {
        if (WazzappsAds.isAdReady)
        {
            WazzappsAds.ShowAd();
        }
        else
        {
            showAd();
            continueBack();
        }
    }

    /// <summary>
    /// Resets the run and restores the menus: headlight icon and object off, main menu and cab
    /// chooser shown, both trains and cabs hidden.
    /// </summary>
    void continueBack()
    {
        Reset();
        // The headlight icon is reset only when not leaving the achievements screen.
        if (!achieveMenu.activeSelf)
        {
            if (choose == 1)
            {
                SFun.getChildGameObject(gameMenu, "lighton").GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("cabin/headlights_off_cabin2");
            }
            else
            {
                SFun.getChildGameObject(gameMenu, "lighton2").GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("cabin/headlights_off");
            }
        }
        SFun.getChildGameObject(gameScreen, "Light").SetActive(false);
        mainMenu.SetActive(true);
        chooseMenu.SetActive(true);
        achieveMenu.SetActive(false);
        SFun.getChildGameObject(gameObject, "train1").SetActive(false);
        SFun.getChildGameObject(gameObject, "train2").SetActive(false);
        SFun.getChildGameObject(gameMenu, "cabin1").SetActive(false);
        SFun.getChildGameObject(gameMenu, "cabin2").SetActive(false);
        if(buttonLoaded) SFun.getChildGameObject(mainMenu, "adv").SetActive(true);
    }

    //Сброс
    void Reset()
    {
        // Returns the world to its pre-run state: destroys every spawned piece, stops door
        // coroutines and all sounds, moves camera and crowds back, shows doors open and the start
        // signal red, and restores every counter and flag.
        if (allBlocks.Count > 0)
        {
            for (int i = 0; i < allBlocks.Count; i++)
            {
                Destroy(allBlocks[i]);
            }
        }

        if (allRails.Count > 0)
        {
            for (int i = 0; i < allRails.Count; i++)
            {
                Destroy(allRails[i]);
            }
        }

        if (stationArray.Count > 0)
        {
            for (int i = 0; i < stationArray.Count; i++)
            {
                Destroy(stationArray[i]);
            }
        }

        if (trafficLightArray.Count > 0)
        {
            for (int i = 0; i < trafficLightArray.Count; i++)
            {
                Destroy(trafficLightArray[i]);
            }
        }

        if (allArch.Count > 0)
        {
            for (int i = 0; i < allArch.Count; i++)
            {
                Destroy(allArch[i]);
            }
        }
        if (leftPipes.Count > 0)
        {
            for (int i = 0; i < leftPipes.Count; i++)
            {
                Destroy(leftPipes[i]);
            }
        }
        if (rightPipes.Count > 0)
        {
            for (int i = 0; i < rightPipes.Count; i++)
            {
                Destroy(rightPipes[i]);
            }
        }
        if (allLight.Count > 0)
        {
            for (int i = 0; i < allLight.Count; i++)
            {
                Destroy(allLight[i]);
            }
        }

        allRails.Clear();
        allBlocks.Clear(); 
        stationArray.Clear();
        trafficLightArray.Clear(); 
        allArch.Clear(); 
        leftPipes.Clear(); 
        rightPipes.Clear();
        allLight.Clear();

        // Of the coroutines, only a pending first load, door opening or door closing is stopped
        // here; startDoors is set again below.
        if (waitPassWaitCour != null) StopCoroutine(waitPassWaitCour);
        if (appPassWaitCour != null) StopCoroutine(appPassWaitCour);
        if (stop.isPlaying) stop.Stop();
        if (start.isPlaying) start.Stop();
        if (run.isPlaying) run.Stop();
        if (run2.isPlaying) run2.Stop();
        if (beep.isPlaying) beep.Stop();
        if (beep2.isPlaying) beep2.Stop();
        if (closed_s.isPlaying) closed_s.Stop();
        if (opend_s.isPlaying) opend_s.Stop();
        if (closed_s2.isPlaying) closed_s2.Stop();
        if (opend_s2.isPlaying) opend_s2.Stop();
        if (cheer.isPlaying) cheer.Stop();
        mapAnim.Stop();
        // Camera back to the start captured in Start; with the lists empty, repeatRails rebuilds
        // from railsStart and archStart.
        this.gameObject.transform.position = camStartPosition;
        passAnimStart = false;
        passAnimStart2 = false;
        tunnelCheck = false; 
        tunnelStop = false;
        SFun.getChildGameObject(this.gameObject, "crowd_train").transform.position = crowdStartPosition;
        SFun.getChildGameObject(gameScreen, "crowd1").transform.position = crowdStartStationPosition;
        SFun.getChildGameObject(gameMenu, "display_cabin_light").SetActive(false);
        SFun.getChildGameObject(gameMenu, "display_cabin_yes_light").SetActive(false);
        SFun.getChildGameObject(gameMenu, "display_cabin_light2").SetActive(false);
        SFun.getChildGameObject(gameMenu, "display_cabin_yes_light2").SetActive(false);
        SFun.getChildGameObject(gameMenu, "display_cabin_passed_light2").SetActive(false);
        // Both cabs show doors open (red), matching openDoors true below, so the first door press
        // of a run closes them.
        SFun.getChildGameObject(gameMenu, "red").SetActive(true);
        SFun.getChildGameObject(gameMenu, "green").SetActive(false);
        SFun.getChildGameObject(gameMenu, "red2").SetActive(true);
        SFun.getChildGameObject(gameMenu, "green2").SetActive(false);
        SFun.getChildGameObject(traffic_lightStart, "red_light").SetActive(true);
        SFun.getChildGameObject(traffic_lightStart, "green_light").SetActive(false);
        this.GetComponent<Tutorial>().closeAllTutor();
        // The first stretch uses the first pipe and light prefabs again.
        pipeline_object = objectPipes[0];
        light_object = objectLight[0];

        passedStation = false;
        runTrain = true;
        firstTrafficLight = true;
        stationStop = true;
        openDoors = true;
        startDoors = true;
        startMotion = false;
        stopMotion = false;
        speedSlider.value = 0;
        speedSlider2.value = 0;
        speedCamera = 0;
        firstPress = true;
        endGame = false;
        countObjects = 0;
        countArch = 0;
        currentCountArch = 0;
        // state 0 stops the clock until the next chooseStart.
        state = 0;
        countpasstrain = 0;
        countStations = 0;
        speedConst = 1;

        // With speed 0 this sets the current cab's needles back to zero.
        rotateArrows();

        startRepeatRails = true;
        startEmergencyStop = true;
	}
}
