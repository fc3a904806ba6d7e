/*
 * A level node; selecting it moves the camera to the editor.
 */
using UnityEngine;
using System.Collections;

public class Node : MonoBehaviour{
	public int NodeCounter;
	
	public void  Selected (){
		GameObject.Find("Main Camera").SendMessage("EditorCam");
	}
}
