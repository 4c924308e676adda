/*
 * When the player collides with it, stops the race timer, records this spot's end type and shows
 * the victory screen.
 */
using UnityEngine;

public class EndSpot : MonoBehaviour {

    public int endType;
    void OnCollisionEnter2D(Collision2D collision) {
        if (collision.gameObject.tag == "Player") {
            GameManager.manager.StopTimer();
            GameManager.manager.UpdateEndType(endType);
            GameManager.manager.ShowVictoryScreen();
        }
    }

}
