/*
 * Holds references to the editor's icon bar, module panel and indicator.
 */
using UnityEngine;
using System.Collections;

public class AllMenu : MonoBehaviour{
	public Transform iconPref;
	public Transform OrderCountPref;
	public Transform Indicator;
}
