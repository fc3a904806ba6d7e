/*
 * Holds the main objective panel, which Program creates hidden.
 */
using UnityEngine;
using System.Collections;

public class AllTutorials : MonoBehaviour{
	public Transform MainObjective;
}
