using UnityEngine;
using System.Collections;

public class Drop : MonoBehaviour{
	
	// The picked module is put down on a free grid cell under the release, numbered and selected.
	public void  Update (){
		Drag drag = GetComponent<Drag>();
		if(Input.GetMouseButtonUp(0) && !string.IsNullOrEmpty(drag.module)){
			Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Collider2D cell = Physics2D.OverlapPoint(pos, 1 << 8);
			if(cell != null && Physics2D.OverlapPoint(pos, 1 << 9) == null){
				GameObject module = (GameObject) Instantiate(Resources.Load(drag.module), cell.transform.position, Quaternion.Euler(0, 0, 0));
				module.name = drag.module;
				module.SendMessage("DropCount");
				GameObject.Find("AllMenu").GetComponent<AllMenu>().OrderCountPref.GetComponent<OrderCount>().Select(module.transform);
			}
			drag.module = null;
		}
	}
}
