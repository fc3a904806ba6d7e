/*
 * Lights exactly one of the four run-mode lamps at a time. StepInactive turns off only the step
 * lamp.
 */
using UnityEngine;
using System.Collections;

public class SimulateMenu : MonoBehaviour{
	public Transform play;
	public Transform play2;
	public Transform play3;
	public Transform step;
	
	public void  Play1Active (){
		LightOnly(play);
	}
	
	public void  Play2Active (){
		LightOnly(play2);
	}
	
	public void  Play3Active (){
		LightOnly(play3);
	}
	
	public void  StepActive (){
		LightOnly(step);
	}
	
	public void  StepInactive (){
		step.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Each lamp stays on only if it is the one passed, so all the others go out.
	/// </summary>
	void  LightOnly (Transform on){
		foreach(Transform light in new Transform[]{play, play2, play3, step}){
			light.gameObject.SetActive(light == on);
		}
	}
}
