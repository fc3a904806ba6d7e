using UnityEngine;
using System.Collections;

public class cam : MonoBehaviour{
	
	public bool show;
	// The order of the module fired last; 0 while no run is going.
	public int seq;
	public Transform SimulateMenu;
	public Transform OptionsMenu;
	public Transform OrderAlert;
	public Transform CollisionAlert;
	public Transform CompleteAlert;
	public Transform HintPointsAlert;
	
	public void  Update (){
		if(show){
			HintPointsAlert.gameObject.SetActive(true);
			show = false;
		}
		if(Var.collision) CollisionAlert.gameObject.SetActive(true);
		if(Var.simulate && (seq == 0 || Var.step && Var.nextStep)) StartSeq();
	}
	
	// Screens by camera x: intro -22, main menu -8, level editor 4, hint view 18, outro 32.
	void  MoveTo (float x){
		transform.position = new Vector3(x, 7, 0);
	}
	
	public void  MainMenuCam (){
		MoveTo(-8);
		OptionsMenu.gameObject.SetActive(false);
		ClearBoard();
		seq = 0;
		InputOn();
	}
	
	public void  EditorCam (){
		MoveTo(4);
	}
	
	public void  HintCam (){
		MoveTo(18);
	}
	
	public void  OutroCam (){
		MoveTo(32);
	}
	
	public void  Options (){
		OptionsMenu.gameObject.SetActive(true);
	}
	
	public void  BuildMode (){
		if(seq != 0) ResetBoard();
		seq = 0;
		Var.orderError = false;
		OrderAlert.gameObject.SetActive(false);
		CompleteAlert.gameObject.SetActive(false);
		var modules = GameObject.FindGameObjectsWithTag("Obj");
		for (int i = 0; i < modules.Length; i++){
			modules[i].SendMessage("ErrorOff");
		}
		SimulateMenu.gameObject.SetActive(false);
		InputOn();
	}
	
	// A new run saves the board and checks that no two modules share an order; a resume from the
	// options menu (seq != 0) does neither.
	public void  SimulateMode (){
		SimulateMenu.gameObject.SetActive(true);
		GetComponent<Drag>().enabled = false;
		GetComponent<Drop>().enabled = false;
		if(seq == 0){
			Save();
			var modules = GameObject.FindGameObjectsWithTag("Obj");
			foreach(GameObject a in modules){
				foreach(GameObject b in modules){
					if(a != b && a.GetComponent<OrderVar>().orderCounter == b.GetComponent<OrderVar>().orderCounter){
						Var.orderError = true;
						a.SendMessage("ErrorOn");
						OrderAlert.gameObject.SetActive(true);
					}
				}
			}
		}
	}
	
	public void  Stop (){
		ResetBoard();
		seq = 0;
	}
	
	// Fires the module with the next order above seq, or the lowest one after the last. At speed 0
	// the run waits in step mode until play asks for the next step.
	public void  StartSeq (){
		if(Var.orderError) return;
		if(Var.speed == 0){
			Var.step = true;
			return;
		}
		Var.step = false;
		Var.nextStep = false;
		GameObject next = null;
		GameObject first = null;
		foreach(GameObject module in GameObject.FindGameObjectsWithTag("Obj")){
			int ord = module.GetComponent<OrderVar>().orderCounter;
			if(first == null || ord < first.GetComponent<OrderVar>().orderCounter) first = module;
			if(ord > seq && (next == null || ord < next.GetComponent<OrderVar>().orderCounter)) next = module;
		}
		if(next == null) next = first;
		seq = next.GetComponent<OrderVar>().orderCounter;
		next.SendMessage("Activate");
		GameObject.Find("Indicator").GetComponent<TextMesh>().text = "" + seq;
	}
	
	// Writes every cell of level nc: "name angle order green switchOff" for a module, "" for none.
	public void  Save (){
		int nc = GetComponent<ClickOptions>().nc;
		for(int x = 1; x < 8; x++){
			for(int y = 3; y < 12; y++){
				string saved = "";
				Collider2D module = Physics2D.OverlapPoint(new Vector2(x, y), 1 << 9);
				if(module != null && module.tag == "Obj"){
					Rotator r = module.GetComponent<Rotator>();
					saved = module.name + " " + Mathf.Round(module.transform.rotation.eulerAngles.z) + " " + r.orderCounter + " " + r.green + " " + r.switchOff;
				}
				PlayerPrefs.SetString(nc + " " + x + "x" + y, saved);
			}
		}
		PlayerPrefs.Save();
	}
	
	// The level is loaded again as LoadLevel loads it; its Start puts the saved modules back.
	void  ResetBoard (){
		Var.collision = false;
		CollisionAlert.gameObject.SetActive(false);
		ClearBoard();
		int nc = GetComponent<ClickOptions>().nc;
		Instantiate(Resources.Load("" + nc)).name = "Level" + nc;
	}
	
	// A Unit put down by a Rotator has no parent, so Units are destroyed apart from their level.
	void  ClearBoard (){
		foreach(string t in new string[]{"Level", "Obj", "Unit"}){
			foreach(GameObject o in GameObject.FindGameObjectsWithTag(t)) Destroy(o);
		}
	}
	
	void  InputOn (){
		GetComponent<ClickOptions>().enabled = true;
		GetComponent<Drag>().enabled = true;
		GetComponent<Drop>().enabled = true;
	}
}
