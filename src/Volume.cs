/*
 * Raises or lowers its AudioSource volume by 0.1, kept within 0 to 1 by Clamp01.
 */
using UnityEngine;
using System.Collections;

public class Volume : MonoBehaviour{
	public void  VolumeUp (){
		Change(0.1f);
	}
	
	public void  VolumeDown (){
		Change(-0.1f);
	}
	
	void  Change (float step){
		AudioSource source = GetComponent<AudioSource>();
		source.volume = Mathf.Clamp01(source.volume + step);
	}
}
