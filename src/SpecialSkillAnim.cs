using UnityEngine;

public class SpecialSkillAnim : MonoBehaviour {

    private TutorialJoystickAnim joystickAnim;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void StartAnim(TutorialJoystickAnim anim)
    {
        joystickAnim = anim;
        GetComponent<Animator>().SetTrigger("StartScale");

    }

    public void EndOfScale()
    {
        joystickAnim.EndOfScaleAnim();
        gameObject.SetActive(false);
    }

}
