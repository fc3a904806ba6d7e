/*
 * Edits the one selected module from the module panel. Select shows the panel, hides the icon bar,
 * and moves SelectOn and SelectOff from the old module to the new one. The other buttons act on
 * selected, which must already be set, either by sending messages to its scripts or by turning it
 * 90 degrees.
 */
using UnityEngine;
using System.Collections;

public class OrderCount : MonoBehaviour{
	public Transform selected;
	public Transform help;
	
	public void  Select (Transform module){
		gameObject.SetActive(true);
		GameObject.Find("AllMenu").GetComponent<AllMenu>().iconPref.gameObject.SetActive(false);
		if(selected != null) selected.SendMessage("SelectOff");
		selected = module;
		selected.SendMessage("SelectOn");
	}
	
	public void  UpArrow (){
		// Has no upper limit: an order of 3 is sent as SetOrder 4.
		selected.SendMessage("SetOrder", selected.GetComponent<OrderVar>().orderCounter + 1);
	}
	
	// The order never goes below 1.
	public void  DownArrow (){
		int ord = selected.GetComponent<OrderVar>().orderCounter;
		if(ord > 1) selected.SendMessage("SetOrder", ord - 1);
	}
	
	public void  SwitchUpArrow (){
		if(selected.GetComponent<Rotator>().switchOff) selected.SendMessage("Switch");
	}
	
	public void  SwitchDownArrow (){
		if(!selected.GetComponent<Rotator>().switchOff) selected.SendMessage("Switch");
	}
	
	public void  RotLeft (){
		// From 270, Euler(0, 0, 360) reads back as 0 in eulerAngles, so the angle stays within 0
		// to 360.
		selected.rotation = Quaternion.Euler(0, 0, selected.rotation.eulerAngles.z + 90);
	}
	
	public void  RotRight (){
		selected.rotation = Quaternion.Euler(0, 0, selected.rotation.eulerAngles.z - 90);
	}
	
	public void  RP (){
		selected.SendMessage("RP");
	}
	
	public void  Switch (){
		selected.SendMessage("Switch");
	}
	
	public void  Recycle (){
		Destroy(selected.gameObject);
		gameObject.SetActive(false);
	}
	
	public void  Done (){
		selected.SendMessage("SelectOff");
		gameObject.SetActive(false);
	}
	
	public void  ModuleHelp (){
		help.gameObject.SetActive(true);
	}
}
