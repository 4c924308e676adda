/*
 * Shows a death animation in place of the vehicle. Init copies the given sprite onto this renderer
 * and zeroes the local position and rotation so the shell sits on its parent; EndOfAnimation then
 * opens the dying menu.
 */
using UnityEngine;

//This is the Mother Script for all of the Death Shells.  Also listens to its animation end.
public class DeathShell : MonoBehaviour {

    private SpriteRenderer myRenderer;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Init(Sprite sprite)
    {
        myRenderer = GetComponent<SpriteRenderer>();
        myRenderer.sprite = sprite;
        transform.localPosition = new Vector3(0,0,0);
        transform.localEulerAngles = new Vector3(0, 0, 0);
    }

    public void EndOfAnimation()
    {
        GameManager.manager.ShowDyingMenu(DeathManager.DeathScenario.Empty);
    }
}
