using UnityEngine;
using System.Collections;

public class Drag : MonoBehaviour{
	public string module;
	
	// A press on an icon of the icon bar picks up its module by name; a press on a placed module
	// selects it in the module panel.
	public void  Update (){
		if(Input.GetMouseButtonDown(0)){
			Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			AllMenu allMenu = GameObject.Find("AllMenu").GetComponent<AllMenu>();
			Collider2D icon = Physics2D.OverlapPoint(pos, 1 << 11);
			Collider2D placed = Physics2D.OverlapPoint(pos, 1 << 9);
			if(icon != null && icon.transform.parent == allMenu.iconPref) module = icon.name;
			if(placed != null && placed.tag == "Obj") allMenu.OrderCountPref.GetComponent<OrderCount>().Select(placed.transform);
		}
	}
}
