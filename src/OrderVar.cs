/*
 * Stores a module's order, which cam sorts and compares during a run.
 */
using UnityEngine;
using System.Collections;

public class OrderVar : MonoBehaviour{
	public int orderCounter;
	
	public void  OrderCount (int ord){
		orderCounter = ord;
	}
}
