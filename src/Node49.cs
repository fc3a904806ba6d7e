/*
 * Acts as Node does, for node50: selecting it moves the camera to the editor.
 */
using UnityEngine;
using System.Collections;

public class Node49 : MonoBehaviour{
	public int NodeCounter;
	
	public void  Selected (){
		GameObject.Find("Main Camera").SendMessage("EditorCam");
	}
}
