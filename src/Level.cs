/*
 * Restores a level's saved modules when it starts, and spends a hint point to show its hint.
 */
using UnityEngine;
using System.Collections;

public class Level : MonoBehaviour{
	public Transform Hint;
	
	// Puts back the modules saved for level nc, one "name angle order green switchOff" a cell.
	public void  Start (){
		int nc = GameObject.Find("Main Camera").GetComponent<ClickOptions>().nc;
		for(int x = 1; x < 8; x++){
			for(int y = 3; y < 12; y++){
				// Keys look like "2 4x6", meaning level 2, cell 4x6, matching what cam.Save
				// writes.
				string[] saved = PlayerPrefs.GetString(nc + " " + x + "x" + y).Split(' ');
				// An empty cell splits into one empty piece and is skipped.
				if(saved.Length < 5) continue;
				GameObject module = (GameObject) Instantiate(Resources.Load(saved[0]), new Vector3(x, y, 0), Quaternion.Euler(0, 0, float.Parse(saved[1])));
				module.name = saved[0];
				module.SendMessage("SetOrder", int.Parse(saved[2]));
				if(saved[3] == "True") module.SendMessage("SetGreen");
				if(saved[4] == "True") module.SendMessage("Switch");
			}
		}
	}
	
	public void  HintStart (){
		PlayerPrefs.SetInt("HintPoints", PlayerPrefs.GetInt("HintPoints") - 1);
		Hint.gameObject.SetActive(true);
		GameObject.Find("Main Camera").SendMessage("BuildMode");
	}
}
