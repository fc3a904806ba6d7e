/*
 * Opens and closes the main menu's options panel. Closing it, like NodeEditor, re-enables the
 * collider of every active object tagged Node.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : MonoBehaviour{
	public Transform menu;
	
	public void  NodeEditor (){
		var nodes = GameObject.FindGameObjectsWithTag("Node");
		for (int i = 0; i < nodes.Length; i++){
			nodes[i].GetComponent<Collider2D>().enabled = true;
		}
	}
	
	public void  OptionsMenu (){
		menu.gameObject.SetActive(true);
	}
	
	public void  CloseMenu (){
		menu.gameObject.SetActive(false);
		NodeEditor();
	}
}
