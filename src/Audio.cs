/*
 * Plays the game's sound effects as one-shots through the AudioSource on the same object, with one
 * public method per clip field so callers need not hold clips. ModSoundPlay picks from modSounds
 * by index, and that index must lie within the array, which Program fills with four clips.
 */
using UnityEngine;
using System.Collections;

public class Audio : MonoBehaviour{
	public AudioClip closeWindow;
	public AudioClip arrowClick;
	public AudioClip nodeSelect;
	public AudioClip mainMenu;
	public AudioClip browseMenu;
	public AudioClip errorHP;
	public AudioClip resetSim;
	public AudioClip play;
	public AudioClip pause;
	public AudioClip deleteMod;
	public AudioClip[] modSounds;
	
	public void  CloseWindowPlay (){ PlayClip(closeWindow); }
	public void  ArrowClickPlay (){ PlayClip(arrowClick); }
	public void  NodeSelectPlay (){ PlayClip(nodeSelect); }
	public void  MainMenuPlay (){ PlayClip(mainMenu); }
	public void  BrowseMenuPlay (){ PlayClip(browseMenu); }
	public void  ErrorHPPlay (){ PlayClip(errorHP); }
	public void  ResetSimPlay (){ PlayClip(resetSim); }
	public void  PlayPlay (){ PlayClip(play); }
	public void  PausePlay (){ PlayClip(pause); }
	public void  DeleteModPlay (){ PlayClip(deleteMod); }
	public void  ModSoundPlay (int n){ PlayClip(modSounds[n]); }
	
	void  PlayClip (AudioClip clip){
		GetComponent<AudioSource>().PlayOneShot(clip);
	}
}
