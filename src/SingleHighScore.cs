/*
 * One row of the leaderboard on the victory screen: rank, player, time and vehicle picture. The
 * player's own row is drawn in playerColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class SingleHighScore : MonoBehaviour
{
    public Text rankText;
    public Text playerText;
    public Text scoreText;
    public Image vehicleImage;
    public Color playerColor = new Color(1f, 0.8f, 0f, 1f);

    public void Init(int rank, string player, string score, Sprite vehicleSprite, bool isPlayer)
    {
        rankText.text = rank + ".";
        playerText.text = player;
        scoreText.text = score;
        vehicleImage.sprite = vehicleSprite;
        if (isPlayer)
        {
            rankText.color = playerColor;
            playerText.color = playerColor;
            scoreText.color = playerColor;
        }
    }
}
