/*
 * Shared run state that cam reads and sets, static so every script sees it.
 */
using UnityEngine;
using System.Collections;

public static class Var{
	public static bool simulate;
	public static bool step;
	public static bool nextStep;
	public static bool collision;
	public static bool orderError;
	public static bool moduleError;
	public static float speed;
}
