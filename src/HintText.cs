using UnityEngine;
using System.Collections;

public class HintText : MonoBehaviour{
	public Transform message;
	public float timer;
	
	// While enabled, the message shows for 2 seconds; then it hides and this disables itself.
	public void  Update (){
		message.gameObject.SetActive(true);
		timer += Time.deltaTime;
		if(timer > 2){
			message.gameObject.SetActive(false);
			timer = 0;
			enabled = false;
		}
	}
}
