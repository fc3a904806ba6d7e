/*
 * Handles left-clicks and Escape presses by turning them into menu, camera, audio and level
 * actions. Each frame Update hit-tests the pointer against two physics layers, compares the hit
 * collider's name or tag with fixed strings, sends string messages to objects found by name and
 * changes the shared static flags on Var. Clicking a node starts the LoadLevel coroutine, which
 * stores the level number in nc and spawns the level prefab. Clicking the completion alert later
 * calls CompleteLevel, which reads that same nc to save progress and award hint points. Releasing
 * the button can also end simulation and return to build mode.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ClickOptions : MonoBehaviour{
	
	public GameObject[] go;
	public Transform Selected; 
	public Transform objectIcons;
	public Transform OrderCount;
	public Transform Indicator;
	public Vector3 pos;
	private int grid = (1 << 8);
	/// <summary>
	/// Bit masks for Physics2D.OverlapPoint: 1 &lt;&lt; 9 selects only layer 9 and 1 &lt;&lt; 11
	/// selects only layer 11, so each hit test sees colliders on just one layer.
	/// </summary>
	private int obj = (1 << 9);
	private int icons = (1 << 11);
	/// <summary>
	/// Set on button press. cellObj keeps its value until the next press, so the release check in
	/// Update can still see whether the press landed on a layer-9 collider.
	/// </summary>
	public Collider2D cell;
	public Collider2D cellUp;
	public Collider2D cellObj;
	public Collider2D cellObjUp;	
	/// <summary>
	/// Set when the completion alert is accepted and cleared again at the end of CompleteLevel.
	/// </summary>
	public bool levelComplete;
	public bool r;
	/// <summary>
	/// Level number written by LoadLevel and read by CompleteLevel, so the completion alert credits
	/// whichever level was loaded most recently.
	/// </summary>
	public int nc;
	/// <summary>
	/// Counter of the clicked node, used only to test whether that level already has a LevelDone
	/// key.
	/// </summary>
	public int nc2;
	
	// Use this for initialization
	public void  Start (){	
		// References are copied once from the AllMenu object. Indicator is used by the stop button
		// and objectIcons by recycle and done.
		objectIcons = GameObject.Find("AllMenu").GetComponent<AllMenu>().iconPref;
		OrderCount = GameObject.Find("AllMenu").GetComponent<AllMenu>().OrderCountPref;	
		Indicator = GameObject.Find("AllMenu").GetComponent<AllMenu>().Indicator;
	}
	
	// Update is called once per frame
	public void  Update (){
		if(Input.GetKeyDown(KeyCode.Escape)){
			// Escape acts according to the exact x coordinate of this object's transform.
			// Positions other than the three values tested below do nothing.
			var camX = gameObject.transform.position.x;
			if (camX == 4){
				GameObject.Find("Main Camera").SendMessage("BuildMode");
				GameObject.Find("Main Camera").SendMessage("MainMenuCam");
				GameObject.Find("Audio").SendMessage("CloseWindowPlay");
				Var.simulate = false;
				Var.step = false;
			}
			
			if (camX == 18){
				gameObject.SendMessage("BuildMode");
				gameObject.SendMessage("EditorCam");
				Var.simulate = false;
				Var.step = false;			
			}
			
			if (camX == -8){
				Application.Quit();	
			}
		}
		
		if(Input.GetMouseButtonDown(0)){		
			pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Only layer 11 is tested for buttons. The checks below are separate ifs, not
			// else-ifs, so a later check can read Var flags that an earlier one has just changed.
			cell = Physics2D.OverlapPoint(pos, icons);
			cellObj = Physics2D.OverlapPoint(pos, obj);
			
			if(cell != null){
				if(cell.name == "s_volume_up"){
					GameObject.Find("Audio").SendMessage("VolumeUp");
					GameObject.Find("Audio").SendMessage("ArrowClickPlay");
				}
				
				if(cell.name == "s_volume_down"){
					GameObject.Find("Audio").SendMessage("VolumeDown");
					GameObject.Find("Audio").SendMessage("ArrowClickPlay");
				}
				
				if(cell.name == "m_volume_up"){
					GameObject.Find("Music").SendMessage("VolumeUp");
					GameObject.Find("Audio").SendMessage("ArrowClickPlay");
				}
				
				if(cell.name == "m_volume_down"){
					GameObject.Find("Music").SendMessage("VolumeDown");
					GameObject.Find("Audio").SendMessage("ArrowClickPlay");
				}
				
				if(cell.name == "exitToMainMenu"){
					GameObject.Find("Main Camera").SendMessage("BuildMode");
					GameObject.Find("Main Camera").SendMessage("MainMenuCam");
					GameObject.Find("Audio").SendMessage("CloseWindowPlay");
					Var.simulate = false;
					Var.step = false;
				}
				
				if(cell.name == "closeApplication"){
					Application.Quit();
				}
				
				if(cell.name == "moreGames"){
				GameObject.FindWithTag("SoundMenu").SetActive(false);
				GameObject.Find("MainMenu").SendMessage("NodeEditor");
				GameObject.Find("Audio").SendMessage("CloseWindowPlay");
				Application.OpenURL("market://search?q=pub:Example+Studio");
				}
				
				if(cell.name == "rateGame"){
				GameObject.FindWithTag("SoundMenu").SetActive(false);
				GameObject.Find("MainMenu").SendMessage("NodeEditor");
				GameObject.Find("Audio").SendMessage("CloseWindowPlay");
				Application.OpenURL("market://details?id=com.example.app");
				}
				
				// With either name the camera goes to the main menu; only the collider named INTRO
				// is destroyed first.
				if(cell.tag == "Intro"){			
					if(cell.name == "INTRO"){				
						Destroy(cell.gameObject);
						GameObject.Find("Main Camera").SendMessage("MainMenuCam");					
					}
					else{
						GameObject.Find("Main Camera").SendMessage("MainMenuCam");
					}
				}
				
				if(cell.tag == "Tutorial"){
					cell.gameObject.SetActive(false);
					GameObject.Find("Audio").SendMessage("CloseWindowPlay");
				}
				
				// FindGameObjectsWithTag returns only active objects, so this button works only
				// while nothing tagged SoundMenu is shown. It swaps Nodes1 and Nodes2 between y =
				// -14.5 and y = 6.5, and but2 does the reverse.
				if(cell.name == "but1"){	
					go = GameObject.FindGameObjectsWithTag("SoundMenu");
					if (go.Length == 0){
						Vector3 nodes1Pos = GameObject.Find("Nodes1").transform.position;
						nodes1Pos.y = -14.5f;
						GameObject.Find("Nodes1").transform.position = nodes1Pos;
						Vector3 nodes2Pos = GameObject.Find("Nodes2").transform.position;
						nodes2Pos.y = 6.5f;
						GameObject.Find("Nodes2").transform.position = nodes2Pos;
						GameObject.Find("Audio").SendMessage("BrowseMenuPlay");			
					}
				}
				
				
				if(cell.name == "but2"){
					go = GameObject.FindGameObjectsWithTag("SoundMenu");
					if (go.Length == 0){
						Vector3 nodes1Pos = GameObject.Find("Nodes1").transform.position;
						nodes1Pos.y = 6.5f;
						GameObject.Find("Nodes1").transform.position = nodes1Pos;
						Vector3 nodes2Pos = GameObject.Find("Nodes2").transform.position;
						nodes2Pos.y = -14.5f;
						GameObject.Find("Nodes2").transform.position = nodes2Pos;
						GameObject.Find("Audio").SendMessage("BrowseMenuPlay");
					}
				}
				
				if(cell.name == "but3"){
					go = GameObject.FindGameObjectsWithTag("SoundMenu");
					if (go.Length == 0){
						gameObject.SendMessage("OutroCam");
					}	
				}
				
				if(cell.tag == "Node"){
					go = GameObject.FindGameObjectsWithTag("SoundMenu");
					if (go.Length == 0){					
						// The three input components disable themselves, including this one, so
						// Update stops from the next frame until they are enabled again. The rest
						// of this call still runs.
						gameObject.GetComponent<Drop>().enabled = false;
						gameObject.GetComponent<Drag>().enabled = false;	
						gameObject.GetComponent<ClickOptions>().enabled = false;
						
						// A node may carry Node or Node49. If it has neither, nc2 keeps the value
						// from an earlier click.
						if(cell.GetComponent<Node>()) nc2 = cell.GetComponent<Node>().NodeCounter;
						if(cell.GetComponent<Node49>()) nc2 = cell.GetComponent<Node49>().NodeCounter;
						// An unfinished level plays the select effect (the sound only for Node,
						// not Node49) before loading. A finished one loads and switches straight
						// to the editor camera.
						if(!PlayerPrefs.HasKey("LevelDone" + nc2)){
							cell.SendMessage("Selected");
							Node script = cell.GetComponent<Node>();
								if (script != null) GameObject.Find("Audio").SendMessage("NodeSelectPlay");
							// The coroutine runs synchronously up to its first yield, so it reads
							// cell while cell still holds this clicked node.
							StartCoroutine(LoadLevel());
						}							
						else{
							StartCoroutine(LoadLevel());						
							GameObject.Find("Audio").SendMessage("ArrowClickPlay");
							GameObject.Find("Main Camera").SendMessage("EditorCam");							
						}
					}
				}
		// This block still sits inside the cell != null check, despite its indentation. All
		// Options buttons are ignored while any object tagged Tutorial is active.
		go = GameObject.FindGameObjectsWithTag("Tutorial");
		if(go.Length == 0) {
			if(cell.tag == "Options"){			
				if(cell.name == "options"){
					if(Var.simulate) GameObject.Find("SimulateMenu").SendMessage("StepInactive");				
					GameObject.Find("Main Camera").SendMessage("Options");
					GameObject.Find("Audio").SendMessage("MainMenuPlay");
				}
				
				if(cell.name == "build" && Var.simulate){
					if(Var.simulate) GameObject.Find("SimulateMenu").SendMessage("StepInactive");	
					GameObject.Find("Main Camera").SendMessage("BuildMode");
					Var.simulate = false;
					Var.step = false;
					GameObject.Find("Audio").SendMessage("BrowseMenuPlay");
				}
				
				// Hints are refused while a collision, order or module error is flagged. Outside
				// simulation the current layout is saved before switching to the hint camera.
				if(cell.name == "hint" && !Var.collision && !Var.orderError && !Var.moduleError){
					go = GameObject.FindGameObjectsWithTag("SoundMenu");
					if (go.Length == 0){
						if(Var.simulate) GameObject.Find("SimulateMenu").SendMessage("StepInactive");
						if(!Var.simulate)gameObject.SendMessage("Save");
						GameObject.Find("Main Camera").SendMessage("BuildMode");
						Var.simulate = false;
						Var.step = false;
						GameObject.Find("HintPointsCounter").SendMessage("SetHintPoints");
						gameObject.SendMessage("HintCam");
					}
				}
				
				if(cell.name == "CloseHint"){
					gameObject.SendMessage("BuildMode");
					gameObject.SendMessage("EditorCam");					
				}
				
				if(cell.name == "GetHint"){
					// GetInt returns 0 for a missing key, so a new player gets the error text and
					// sound. No points are deducted here.
					var nHP = PlayerPrefs.GetInt("HintPoints");
					if (nHP > 0){
						gameObject.GetComponent<Drop>().enabled = false;
						gameObject.GetComponent<Drag>().enabled = false;	
						gameObject.GetComponent<ClickOptions>().enabled = false;
						GameObject.FindWithTag("Level").SendMessage("HintStart");
						GameObject.Find("HintPointsCounter").SendMessage("SetHintPoints");
					}
					else{
						GameObject.Find("HintText").GetComponent<HintText>().enabled = true;
						GameObject.Find("Audio").SendMessage("ErrorHPPlay");
					}
				}

				if(cell.name == "simulate" && !Var.simulate){
					// Simulation starts only if at least one object tagged Obj exists.
					var modules = GameObject.FindGameObjectsWithTag("Obj");
					if (modules.Length != 0){
						Var.simulate = true;
						GameObject.Find("Main Camera").SendMessage("SimulateMode");
						GameObject.Find("Audio").SendMessage("BrowseMenuPlay");
					}						
				}
				
				if(cell.name == "ord_arrow_up") GameObject.Find("OrderCount").SendMessage ("UpArrow");
				if(cell.name == "ord_arrow_down") GameObject.Find("OrderCount").SendMessage ("DownArrow");
				if(cell.name == "switch_arrow_up") GameObject.Find("OrderCount").SendMessage ("SwitchUpArrow");
				if(cell.name == "switch_arrow_down") GameObject.Find("OrderCount").SendMessage ("SwitchDownArrow");
				if(cell.name == "rot_Left") GameObject.Find("OrderCount").SendMessage ("RotLeft");
				if(cell.name == "rot_Right") GameObject.Find("OrderCount").SendMessage ("RotRight");
				if(cell.name == "RP") GameObject.Find("OrderCount").SendMessage ("RP");
				
				go = GameObject.FindGameObjectsWithTag("SoundMenu");
				if (go.Length == 0){
					if(cell.name == "stop" && !Var.orderError){
						Var.step = false;
						Var.moduleError = false;
						Indicator.gameObject.SendMessage("IndicatorReset");
						GameObject.Find("SimulateMenu").SendMessage("StepInactive");
						GameObject.Find("Main Camera").SendMessage("Stop");
						GameObject.Find("Audio").SendMessage("ResetSimPlay");
					}
					
					if(cell.name == "play" && !Var.collision && !Var.orderError && !Var.moduleError){
						// In step mode the click also sets Var.nextStep. Speed is 3, 6 or 10 for
						// the three play buttons and 0 for step.
						if(Var.step) Var.nextStep = true;	
						Var.speed = 3;
						GameObject.Find("SimulateMenu").SendMessage("Play1Active");
						GameObject.Find("Audio").SendMessage("PlayPlay");
					}
					
					if(cell.name == "play2" && !Var.collision && !Var.orderError && !Var.moduleError){
						if(Var.step) Var.nextStep = true;	
						Var.speed = 6;
						GameObject.Find("SimulateMenu").SendMessage("Play2Active");
						GameObject.Find("Audio").SendMessage("PlayPlay");
					}
					
					if(cell.name == "play3" && !Var.collision && !Var.orderError && !Var.moduleError){
						if(Var.step) Var.nextStep = true;	
						Var.speed = 10;
						GameObject.Find("SimulateMenu").SendMessage("Play3Active");
						GameObject.Find("Audio").SendMessage("PlayPlay");
					}
													
					if(cell.name == "step" && !Var.collision && !Var.orderError && !Var.moduleError){
						Var.speed = 0;
						GameObject.Find("SimulateMenu").SendMessage("StepActive");
						GameObject.Find("Audio").SendMessage("PausePlay");
					}
					
					// Input is disabled before CompleteLevel runs. CompleteLevel resets
					// levelComplete to false before returning.
					if(cell.name == "CompleteAlert" && !Var.collision && !Var.orderError && !levelComplete){
						levelComplete = true;
						gameObject.GetComponent<Drop>().enabled = false;
						gameObject.GetComponent<Drag>().enabled = false;
						gameObject.GetComponent<ClickOptions>().enabled = false;
						
						CompleteLevel();											
					}
					
					if(cell.name == "HintPointsAlert"){
						cell.gameObject.SetActive(false);
						GameObject.Find("Audio").SendMessage("CloseWindowPlay");
					}
				}
				
				if(cell.name == "recycle"){
					objectIcons.gameObject.SetActive(true);
					GameObject.Find("OrderCount").SendMessage ("Recycle");
				}
				
				if(cell.name == "done"){
					objectIcons.gameObject.SetActive(true);
					GameObject.Find("OrderCount").SendMessage ("Done");
				}
				
				if(cell.name == "switcher") GameObject.Find("OrderCount").SendMessage ("Switch");
				if(cell.name == "help") GameObject.Find("OrderCount").SendMessage ("ModuleHelp");
				//Settings in Maimenu
				if(cell.name == "nodeEditor") GameObject.Find("MainMenu").SendMessage ("NodeEditor");
				
				if(cell.name == "optionsMenu"){
					// Disabling every Node collider keeps later OverlapPoint calls from hitting
					// nodes while the options menu is open.
					var nodes = GameObject.FindGameObjectsWithTag("Node");
					for (int i = 0; i <= nodes.Length-1; i++){
						nodes[i].GetComponent<Collider2D>().enabled = false;
					}
					
					GameObject.Find("MainMenu").SendMessage ("OptionsMenu");
					GameObject.Find("Audio").SendMessage("MainMenuPlay");
				}		
				if(cell.name == "closeMenu") GameObject.Find("MainMenu").SendMessage ("CloseMenu");
				if(cell.name == "close"){
					GameObject.FindWithTag("SoundMenu").SetActive(false);
					GameObject.Find("MainMenu").SendMessage ("NodeEditor");
					GameObject.Find("Audio").SendMessage("CloseWindowPlay");
				}
				if(cell.name == "closeInGame"){
					GameObject.FindWithTag("SoundMenu").SetActive(false);					
					// GameObject.Find returns only active objects. If no active SimulateMenu
					// exists, the game returns to build mode; otherwise simulation resumes and
					// Var.simulate is set again.
					if(GameObject.Find("SimulateMenu") == null) gameObject.SendMessage("BuildMode");
					else{
						gameObject.SendMessage("SimulateMode");
						Var.simulate = true;
					}
					
					GameObject.Find("Audio").SendMessage("CloseWindowPlay");	
				}
				if(cell.name == "resetModules"){
					gameObject.SendMessage("BuildMode");
					GameObject.Find("Audio").SendMessage("DeleteModPlay");
					// Every object tagged Obj is destroyed. Destroy takes effect at the end of the
					// frame, not at once.
					var modules = GameObject.FindGameObjectsWithTag("Obj");
					for (int i = 0; i <= modules.Length-1; i++){
						Destroy(modules[i].gameObject);
					}					
				}
			}
		}	
			}
		}
		
		if(Input.GetMouseButtonUp(0)){
			pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			cellUp = Physics2D.OverlapPoint(pos, icons);
			cellObjUp = Physics2D.OverlapPoint(pos, obj);
			
			if(cellUp != null){
				// Releasing over any of the three alerts ends simulation and returns to build
				// mode.
				if(cellUp.name == "OrderAlert" || cellUp.name == "CollisionAlert" || cellUp.name == "ModuleAlert"){
					if(Var.simulate) GameObject.Find("SimulateMenu").SendMessage("StepInactive");
					GameObject.Find("Main Camera").SendMessage("BuildMode");
					Var.simulate = false;
					Var.step = false;
					GameObject.Find("Audio").SendMessage("BrowseMenuPlay");
				}
			}
			
			// Both the press (the stored cellObj) and the release must hit a layer-9 collider,
			// though not necessarily the same one, and only during simulation.
			if(cellObjUp != null && cellObj != null && Var.simulate){
				if(Var.simulate) GameObject.Find("SimulateMenu").SendMessage("StepInactive");
				GameObject.Find("Main Camera").SendMessage("BuildMode");
				Var.simulate = false;
				Var.step = false;
				GameObject.Find("Audio").SendMessage("BrowseMenuPlay");
			}
		}
	}
	
	public IEnumerator  LoadLevel (){
		Node script = cell.GetComponent<Node>();				
		// The level number is read from the node's Node or Node49.
		if(script != null) nc = cell.GetComponent<Node>().NodeCounter;
		if(cell.GetComponent<Node49>()) nc = cell.GetComponent<Node49>().NodeCounter;
		// For levels 1, 2 and 32 the saved cells are wiped first: x runs 1..7 and y runs 3..11,
		// giving 63 keys such as "2 1x3" for level 2. Because "1x3" is among them, Save always
		// runs for these levels.
		if(nc == 1 || nc == 2 || nc == 32){
			for(int x = 1; x < 8; x++){
				for(int y = 3; y < 12; y++){  
					PlayerPrefs.DeleteKey(nc + " " + x + "x" + y);
				}
			}
		}			
		GameObject.Find("MainMenu").SendMessage("NodeEditor");
		// Save runs only if the level has no stored "1x3" entry, which keeps an existing layout.
		// It is sent before the level prefab exists.
		if(!PlayerPrefs.HasKey(nc + " " + "1x3")) gameObject.SendMessage("Save");
		// The prefab is loaded from Resources by its number alone, so level 5 loads "5" and the
		// instance is named "Level5".
		Instantiate (Resources.Load("" + nc)).name = "Level" + nc;
		// BuildMode is sent one frame after instantiation. The level-1 objective appears two
		// seconds later.
		yield return null;
		gameObject.SendMessage("BuildMode");
		yield return new WaitForSeconds (2);	
		if(nc == 1) GameObject.Find("AllTutorials").GetComponent<AllTutorials>().MainObjective.gameObject.SetActive(true);
	}
	
	public void  CompleteLevel (){		
		// Only a level's first completion sets LevelDone and increments LevelCounter, so replaying
		// a level never inflates the counter.
		if(!PlayerPrefs.HasKey("LevelDone" + nc)){
			PlayerPrefs.SetInt("LevelDone" + nc, 1);
			int lc = PlayerPrefs.GetInt("LevelCounter");
			lc++;
			PlayerPrefs.SetInt("LevelCounter", lc);																					
			PlayerPrefs.Save();		
		}
		gameObject.SendMessage("MainMenuCam");		
		Var.step = false;
		Var.simulate = false;
		levelComplete = false;
		
		int levelCount = PlayerPrefs.GetInt("LevelCounter");
		int nHP = PlayerPrefs.GetInt("HintPoints");
		// A hint point is awarded only if the total completed equals this level's number and no
		// LevelEarned key exists. For example, finishing level 7 as the 7th level earns one, while
		// finishing level 9 as the 7th earns none but still records LevelEarned9.
		switch(levelCount){
			case 2: case 3: case 4: case 7:	case 9: case 11: case 13: case 15: case 17: case 20: 		
				if(!PlayerPrefs.HasKey("LevelEarned" + nc) && levelCount == nc) {
					PlayerPrefs.SetInt("HintPoints", nHP+1);
					gameObject.GetComponent<cam>().show = true;					
				}
				PlayerPrefs.SetInt("LevelEarned" + nc, 1);	
				PlayerPrefs.Save();			
			break;	
		}	
		
		// The two case lists and the 49..71 range share no values, so at most one block can award
		// a point per call. nHP is read once above.
		switch(levelCount){
			case 24: case 28: case 31: case 35: case 38: case 40: case 42: case 44: case 46: 
				if(!PlayerPrefs.HasKey("LevelEarned" + nc) && levelCount == nc) {
					PlayerPrefs.SetInt("HintPoints", nHP+1);
					gameObject.GetComponent<cam>().show = true;					
				}
				PlayerPrefs.SetInt("LevelEarned" + nc, 1);	
				PlayerPrefs.Save();							
			break;
		}
		
		// In this range any level numbered 49..71 qualifies. The level number only has to fall
		// within the range rather than equal the count.
		if(levelCount > 48 && levelCount < 72) {
			if(!PlayerPrefs.HasKey("LevelEarned" + nc) && nc > 48 && nc < 72) {
				PlayerPrefs.SetInt("HintPoints", nHP+1);
				gameObject.GetComponent<cam>().show = true;					
			}
			PlayerPrefs.SetInt("LevelEarned" + nc, 1);	
			PlayerPrefs.Save();
		}
		
			
	}
}
