/*
 * Clears the indicator text, where cam.StartSeq shows the fired order.
 */
using UnityEngine;
using System.Collections;

public class Indicator : MonoBehaviour{
	public void  IndicatorReset (){
		GetComponent<TextMesh>().text = "";
	}
}
