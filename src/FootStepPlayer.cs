/*
 * Plays footstep sounds in rotation from the audio sources on the object tagged FootSteps, through
 * the vehicle's effect sound manager.
 */
using UnityEngine;

public class FootStepPlayer : MonoBehaviour {

    AudioSource[] steps;
    AudioSource currentStep;
    int currentIndex = 0;

    Vehicle vehicle;

	// Use this for initialization
	void Start () {
        steps = GameObject.FindGameObjectWithTag("FootSteps").GetComponents<AudioSource>();
        currentStep = steps[0];

        vehicle = GetComponent<Vehicle>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void NextStep()
    {
        currentIndex++;
        if (currentIndex >= steps.Length)
        {
            currentIndex = 0;
        }
        currentStep = steps[currentIndex];
    }

    /// <summary>
    /// Plays the current source, then advances; with three sources the order is 0, 1, 2, 0.
    /// </summary>
    public void PlayStep()
    {
        vehicle.effectSoundManager.PlayAudio(currentStep);
        NextStep();
    }

}
