using UnityEngine;

public class MoleSpawner : AmmoSpawner
{
	// Use this for initialization
	void Start ()
	{
		GetComponent<AnimationTrigger> ().StartPreAnim ();
		enabled = false;
	}
    
}
