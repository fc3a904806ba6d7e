using UnityEngine;
using System.Collections;

public class Unit : MonoBehaviour{
	public bool collected;
	
	// When every Unit of the level is collected, the level is complete.
	public void  Collect (){
		collected = true;
		var units = GameObject.FindGameObjectsWithTag("Unit");
		for (int i = 0; i < units.Length; i++){
			if(!units[i].GetComponent<Unit>().collected) return;
		}
		GameObject.Find("Main Camera").GetComponent<cam>().CompleteAlert.gameObject.SetActive(true);
	}
}
