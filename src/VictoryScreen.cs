/*
 * Fills in the results panel after a race, records the best trophy for each track and runs the
 * online score exchange. Show must run first: it activates the panel, asks APIManager for the
 * track's scores, builds currentScore from the powerup-adjusted time and picks the trophy.
 * APIManager then calls back through HighScoreCallBack, HandleFail or ErrorSendScore, while
 * SendScore posts currentScore. The state of that exchange lives in allowSendScore, the send
 * button and the AjaxClock animator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Slugify;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class VictoryScreen : MonoBehaviour
{
    public GameObject SendScoreButton;

    public RectTransform HighScoreViewRT;
    public RectTransform LowScoreViewRT;
    public SingleHighScore HighScorePrefab;

    public Text titleText;
    public Text trackTimeText;
    public Text powerupsCollectedText;
    public Text powerupsUsedText;

    public Text vehicleNameText;
    public Text TrophyText;
    public Text playedTime;

    public Image vehicleImage;

    public Image powerupImage;
    public Image mapImage;
    public Image trophyImage;

    public Image nextMapImage;
    public Text motivationalText;

    public GameObject AjaxClock;
    public AlternativeStartIndicator alternativeStartIndicator;

    public RectTransform LowScoreVerts;
    public RectTransform HighScoreVerts;
    public GameObject messageDisplay;
    public Text txtMessage;
    public VictoryScreenStats victoryScreenStats;
    public GameObject nextLevelButton;

    public List<string> _vehicleSprite_keys = new List<string>();
    public List<Sprite> _vehicleSprite_values = new List<Sprite>();
    public List<Sprite> TrophySprites = new List<Sprite>();

	/// <summary>
	/// Fetched lazily from GameManager's object in both Show and SendScore, so either one may run
	/// first.
	/// </summary>
	private APIManager apimanager;
    private SlugHelper sh;
    /// <summary>
    /// Set only in Show, so SendScore always posts the score from the latest Show.
    /// </summary>
    private UnsentScore currentScore;

    //probably excessive fail-safing. Should rely on GameCenter origin check.
    private bool allowSendScore = true;
    public void SetPowerupSprite(Sprite newSprite)
    {
        powerupImage.sprite = newSprite;
    }

    /// <summary>
    /// trackTime is the raw time that is shown on screen. The trophy and the leaderboard score use
    /// that time minus a reduction for each powerup collected.
    /// </summary>
    public void Show(string mapTitle, string mapPath, int trackTime, int powerupsCollected, int totalPowerups, string powerupsUsed, string vehicleName)
    {
        CheckNortharcticaCondition();

        // Seconds since GameManager.Start stored PlayStarted in PlayerPrefs.
        playedTime.text = "PLAYED: " + (int)(Time.time - PlayerPrefs.GetFloat("PlayStarted")) + "s";
        if (sh == null)
        {
            sh = new SlugHelper();
        }

        // Same level path as CheckNortharcticaCondition. Nothing in this class turns the button
        // back on once it is hidden.
        if (GameManager.manager.levelToOpen == "ChillyNorth/northarctica")
        {
            nextLevelButton.SetActive(false);
        }
        // The slug of the title is both the leaderboard key and the sprite name under
        // Images/MapPreviews.
        string mapFileName = sh.GenerateSlug(mapTitle);

        gameObject.SetActive(true);

		if (apimanager == null) {
			apimanager = GameManager.manager.GetComponent<APIManager> ();
		}

		apimanager.ShowGooglePlayButton ();
		// The screen is registered with APIManager before the score request, so APIManager already
		// holds it when the request is made.
		apimanager.SetVictoryScreen (this);
		apimanager.GetScoresAlternative (mapFileName, true);


        titleText.text = mapTitle + " <size=80><color=#5F5F5FFF>" + "finished!" + "</color></size>";
        trackTimeText.text = GameManager.manager.FormatTrackTime(trackTime);
        
        // Init receives the unadjusted time. The subtraction below affects only the trophy choice
        // and the stored score.
        victoryScreenStats.Init(powerupsCollected, totalPowerups, trackTime);
        // For example, if timeLossPerPowerup were 2 and 5 powerups were collected, a raw time of
        // 100 becomes 90.
        trackTime = trackTime - (victoryScreenStats.timeLossPerPowerup * powerupsCollected);

        // The player name is taken from the platform's local user at this moment. The vehicle is
        // slugged so that it matches _vehicleSprite_keys.
        currentScore = new UnsentScore(trackTime, Social.localUser.userName, sh.GenerateSlug(vehicleName), mapFileName);

        powerupsCollectedText.text = powerupsCollected + " / " + totalPowerups;
        powerupsUsedText.text = powerupsUsed.ToString();
        vehicleNameText.text = vehicleName;
        int goldTime = GameManager.manager.mapGen.GetTrophyTime("Gold");
        int silverTime = GameManager.manager.mapGen.GetTrophyTime("Silver");
        int bronzeTime = GameManager.manager.mapGen.GetTrophyTime("Bronze");
        int trophyType = (int)Trophy.Passed;
        string trophyTypeText = "Level passed";

        // A zero trophy time means the track has none set, so only "Level passed" is given and
        // motivationalText keeps its previous text.
        if (goldTime == 0 || silverTime == 0 || bronzeTime == 0)
        {
            trophyType = (int)Trophy.Passed;
            trophyTypeText = "Level passed";
        }
        else
        {
            // Each band includes its lower bound and excludes its upper bound. With gold 60,
            // silver 70 and bronze 80, an adjusted 65 gives Silver (type 3), 70 gives Bronze (type
            // 2) and 80 gives Passed (type 1).
            if (trackTime < goldTime)
            { //gold!
                trophyType = (int)Trophy.Gold;
                trophyTypeText = "Gold";
                motivationalText.text = "Awesome!!";
            }
            else if (trackTime >= goldTime && trackTime < silverTime)
            { //silver!
                trophyType = (int)Trophy.Silver;
                trophyTypeText = "Silver";
                motivationalText.text = "Great job!";
            }
            else if (trackTime >= silverTime && trackTime < bronzeTime)
            { //bronze!!
                trophyType = (int)Trophy.Bronze;
                trophyTypeText = "Bronze";
                motivationalText.text = "Nice work!";
            }
            else //No trophy, but the level is finished nevertheless
            {
                trophyType = (int)Trophy.Passed;
                trophyTypeText = "Passed";
                motivationalText.text = "Good race!";
            }
        }
        // trophyType (1 to 4) is used directly as the index, so TrophySprites needs at least five
        // entries; index 0 is never read here.
        trophyImage.sprite = TrophySprites[trophyType];

        TrophyText.text = trophyTypeText;

        // The trophy is stored only when it beats the saved one, compared as an int through the
        // Trophy enum. As a result, GoldTimes counts tracks reaching gold for the first time, not
        // every gold run.
        if ((int)GameManager.manager.db.GetTrackTrophy(mapPath) < trophyType)
        {
            GameManager.manager.db.SetTrackTrophy(mapPath, (Trophy)trophyType);
            if (trophyType == (int)Trophy.Gold) //update Number of Gold times completed
            {
                int currentGoldTimes = GameManager.manager.db.GetInt("GoldTimes");
                currentGoldTimes++;
                GameManager.manager.db.SetInt("GoldTimes", currentGoldTimes);
            }
        }

        try
        {
            // A slug that is not in the key list makes IndexOf return -1. The indexer then throws
            // ArgumentOutOfRangeException, which is caught below, and vehicleImage keeps its
            // previous sprite.
            vehicleImage.sprite = _vehicleSprite_values[_vehicleSprite_keys.IndexOf(sh.GenerateSlug(vehicleName))];
        }
        catch (KeyNotFoundException)
        {
            Debug.Log("Vehicle \"" + vehicleName + "\" does not a corresponding image in VictoryScreen list.");
        }
        catch (ArgumentOutOfRangeException)
        {
            Debug.Log("Vehiclename <size=16>\"" + vehicleName + "\"</size> does not seem to correspond to anything. Trace:");
            Debug.Log(_vehicleSprite_values);
            Debug.Log(_vehicleSprite_keys);
        }
        



		mapImage.sprite = Resources.Load<Sprite>("Images/MapPreviews/" + mapFileName);
		// The send button is shown on every Show, even when an earlier send left allowSendScore
		// false.
		this.SendScoreButton.SetActive(true);

        //if this is an alternative start, a visual indicator should pop up.
        if (GameManager.manager.currentStartType != StartVariation.Regular)
        {
            alternativeStartIndicator.gameObject.SetActive(true);
            alternativeStartIndicator.Activate();
        }
	}


	/// <summary>
	/// With onlyGetScore false, the send button and clock are hidden first; in both cases the list
	/// is then rebuilt.
	/// </summary>
	public void HighScoreCallBack(HighScoreResponse response, bool onlyGetScore)
	{
		if (!onlyGetScore)
		{
			HideSendSCore();
		}
		ShowHighScore (response);
	}

	public void ShowHighScore(HighScoreResponse response)
	{
		// Destroy takes effect at the end of the frame, so childCount stays fixed during this loop
		// and every old row is reached. The rows added afterwards are untouched.
		for (int i = 0; i < HighScoreViewRT.transform.childCount; i++) {
			Destroy (HighScoreViewRT.transform.GetChild (i).gameObject);
		}

		ShowScores (response.scores, HighScoreViewRT, response.rank);
	}

    /// <summary>
    /// Checks the condition if the current map is Northarctica, and display special victory screen.
    /// </summary>
    private void CheckNortharcticaCondition()
    {
        if (GameManager.manager.levelToOpen == "ChillyNorth/northarctica")
        {
            // Instantiated on every Show for that level, then parented to this screen with its
            // scale reset and its anchored position centred.
            GameObject fireworks = Instantiate(Resources.Load("VictoryScreen/NortharcticaFinish")) as GameObject;
            fireworks.transform.SetParent(transform);
            fireworks.transform.localScale = new Vector3(1f, 1f, 1f);
            fireworks.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 0f, 0f);
        }
    }

    /// <summary>
    /// Rows are added in response order. The row whose rank equals the player's rank is flagged.
    /// </summary>
    void ShowScores(Scores scores, RectTransform parent, int rank)
    {
		for (int i = 0; i < scores.scores.Count; i++) {
			Score s = scores.scores [i];
            SingleHighScore hs = Instantiate(HighScorePrefab);
            hs.transform.SetParent(parent, false);
			hs.transform.localScale = new Vector3 (1, 1, 1);
            try
            {
                // s.vehicle is used as a position in _vehicleSprite_values, which is parallel to
                // _vehicleSprite_keys.
                hs.Init(s.rank, s.player, s.score, _vehicleSprite_values[s.vehicle], s.rank == rank);
            }
            catch (ArgumentOutOfRangeException)
            {
                HandleFail("Incorrect vehicle: " + s.vehicle);
            }
		}

        // HighScoreVerts grows by 30 per row above a base of 45, whatever parent is passed: 10
        // rows give a height of 345, and the width stays 100.
        HighScoreVerts.sizeDelta = new Vector2(100, 45 + (30 * scores.scores.Count));
    }

	/// <summary>
	/// Hiding the send button here means no retry is possible from this screen until ShowSendScore
	/// runs.
	/// </summary>
	public void HandleFail(string message)
	{
		messageDisplay.SetActive (true);
		txtMessage.text = message;
		HideSendSCore ();
	}

	/// <summary>
	/// Hides the clock and brings the button back with its fail animation. allowSendScore remains
	/// false after a SendScore until EnableSendScore is called.
	/// </summary>
	public void ErrorSendScore()
	{
		this.AjaxClock.GetComponent<Animator> ().SetTrigger ("hide");
		this.SendScoreButton.SetActive (true);
		this.SendScoreButton.GetComponent<Animator> ().SetTrigger ("fail");
	}

    public void ShowSendScore()
    {
        this.SendScoreButton.SetActive(true);
    }

	public void HideSendSCore()
	{
		this.SendScoreButton.SetActive (false);
		this.AjaxClock.GetComponent<Animator>().SetTrigger("hide");
	}

    public void EnableSendScore()
    {
        allowSendScore = true;
    }
    public void DisableSendScore()
    {
        allowSendScore = false;
    }

    /// <summary>
    /// A tap while unauthenticated only starts sign-in; the score is not sent and needs another tap
    /// afterwards.
    /// </summary>
    public void SendScore()
    {
        if (apimanager == null) {
			apimanager = GameManager.manager.GetComponent<APIManager> ();
		}

        if (Social.localUser.authenticated)
        {
            if (allowSendScore)
            {
                // Disabled before the request goes out, so repeated taps during the request do
                // nothing.
                DisableSendScore();
                SendScoreButton.GetComponent<Animator>().SetTrigger("clicked");
                this.AjaxClock.GetComponent<Animator>().SetTrigger("show");
                apimanager.GoogleSendScore(currentScore);
            }
        }
        else
        {
            apimanager.GoogleSignIn();
        }
    }
}
