/*
 * Shows the stored HintPoints count on its TextMesh, or 0 when unset.
 */
using UnityEngine;
using System.Collections;

public class HintPointsCounter : MonoBehaviour{
	public void  SetHintPoints (){
		GetComponent<TextMesh>().text = "" + PlayerPrefs.GetInt("HintPoints");
	}
}
