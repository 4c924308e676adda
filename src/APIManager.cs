/*
 * Connects the game to Google Play Games leaderboards: sign-in and sign-out, score reporting, and
 * reading leaderboard pages back for the victory screen. GoogleSendScore encodes the vehicle into
 * the score and reports it. On success it calls GetScoresAlternative, which loads the global
 * all-time leaderboard and passes it to LoadUsers to resolve player names. LoadUsers then sets
 * processOver, and Update, once processStarted and processOver are both true, resets them and runs
 * ProcessScores. ProcessScores decodes each entry and hands the list to the VictoryScreen given
 * through SetVictoryScreen. The steps share state through fields such as tempUnsentScore,
 * scoreArr, userNames, tempTrackSlug and justShow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class Scores {
	public List<Score> scores = new List<Score>();
}

public class UnsentScore {
	public int score;
	public string player;
	public string vehicle;
	public string track;
	/// <summary>
	/// True only for instances built by the parameterless constructor, so ProcessScores can tell a
	/// placeholder from a score that was really sent.
	/// </summary>
	public bool dummy;

	public UnsentScore(int score, string player, string vehicle, string track) {
		this.score = score;
		this.player = player;
		this.vehicle = vehicle;
		this.track = track;
	}

	public UnsentScore () {dummy = true;}
}

public class Score {
	/// <summary>
	/// Formatted track time text, not the raw leaderboard value; vehicle holds the index decoded
	/// from that value's last digit.
	/// </summary>
	public string score;
	public string player;
	public int vehicle;
	public string track;
	public int rank;

	public Score(string score, string player, int vehicle, string track, int rank) {
		this.score = score;
		this.player = player;
		this.vehicle = vehicle;
		this.track = track;
		this.rank = rank;
	}
}

public class HighScoreResponse {

	public int rank;
	public bool success;
	public Scores scores;
	public Scores lowScores;

	public HighScoreResponse(int rank, bool success, Scores scores) {
		this.scores = scores;
		this.rank = rank;
		this.success = success;
	}
}

public class LoginResponse {
	public bool success;
	public String message;
}

public class APIManager : MonoBehaviour {

	private bool sendingRequest = false;
	private string currentLevelSlug;
	private VictoryScreen victoryScreen;

	private bool processStarted = false;
	private bool processOver = false;
	private bool processIsAutomatic = false;

	private UnsentScore tempUnsentScore;
	private string tempTrackSlug;

	/// <summary>
	/// Filled by LoadUsers; userNames gets exactly one entry per score, in the same order, so
	/// userNames[i] names scoreArr[i].
	/// </summary>
	private IScore[] scoreArr;
	private List<string> userNames;

	/// <summary>
	/// Each id is appended as a single trailing digit to the reported score, and ProcessScores
	/// reads back exactly one digit, so ids must stay within 0 to 9.
	/// </summary>
	public Dictionary<string, int> vehicleIDs = new Dictionary<string, int>()
	{
		{ "dasha", 0 },
		{ "drillax", 1 },
		{ "minimizer", 2 },
		{ "deja-vu", 3 },
		{ "mystic", 4 },
		{ "bouncer", 5 },
	};

	public string[] vehicleNames = new string[] {
		"dasha",	// 0
		"drillax",	// 1
		"minimizer",// 2
		"deja-vu",	// 3
		"mystic",	// 4
		"bouncer"	// 5
	};


	/// <summary>
	/// Maps a track slug to its leaderboard id; a slug missing here makes the indexer throw
	/// KeyNotFoundException in GoogleSendScore and GetScoresAlternative.
	/// </summary>
	public Dictionary<string, string> trackIDs = new Dictionary<string, string>() 
	{
		{ "savannalpha", "YOUR_LEADERBOARD_ID_01"},
		{ "savannah-highway", "YOUR_LEADERBOARD_ID_02"},
		{ "crossroads", "YOUR_LEADERBOARD_ID_03"},
		{ "twin-paths", "YOUR_LEADERBOARD_ID_04"},
		{ "roll", "YOUR_LEADERBOARD_ID_05"},
		{ "routes", "YOUR_LEADERBOARD_ID_06"},
		{ "mirage", "YOUR_LEADERBOARD_ID_07"},
		{ "riverbed", "YOUR_LEADERBOARD_ID_08"},
		{ "landslide", "YOUR_LEADERBOARD_ID_09"},
		{ "slimy-road", "YOUR_LEADERBOARD_ID_10"},
		{ "shoreline", "YOUR_LEADERBOARD_ID_11"},
		{ "crossing", "YOUR_LEADERBOARD_ID_12"},
		{ "bridge-rally", "YOUR_LEADERBOARD_ID_13"},
		{ "square-of-life", "YOUR_LEADERBOARD_ID_14"},
		{ "road-to-gekkorado", "YOUR_LEADERBOARD_ID_15"},
		{ "two-rivers", "YOUR_LEADERBOARD_ID_16"},
		{ "dodgeball", "YOUR_LEADERBOARD_ID_17"},
		{ "farewell-to-the-jungle", "YOUR_LEADERBOARD_ID_18"},
		{ "cave-cod", "YOUR_LEADERBOARD_ID_19"},
		{ "crystal-snow", "YOUR_LEADERBOARD_ID_20"},
		{ "rocky-road", "YOUR_LEADERBOARD_ID_21"},
		{ "grim-ride", "YOUR_LEADERBOARD_ID_22"},
		{ "hot-spot", "YOUR_LEADERBOARD_ID_23"},
		{ "squaruple", "YOUR_LEADERBOARD_ID_24"},
		{ "whiteout", "YOUR_LEADERBOARD_ID_25"},
		{ "slide-n-slicks", "YOUR_LEADERBOARD_ID_26"},
		{ "catch-the-drift", "YOUR_LEADERBOARD_ID_27"},
		{ "ravine", "YOUR_LEADERBOARD_ID_28"},
		{ "narrow-slide", "YOUR_LEADERBOARD_ID_29"},
		{ "wholeful-of-holes", "YOUR_LEADERBOARD_ID_30"},
		{ "the-eye", "YOUR_LEADERBOARD_ID_31"},
		{ "northarctica", "YOUR_LEADERBOARD_ID_32"}
	};

	//Google play services stuff
	public GameObject googlePlayButton;
	public GameObject signOutButton;
	public GameObject optionsButton;
	public Sprite googlePlayActive;
	public Sprite googlePlayInactive;
	public Image googlePlaySr;

	public Image imgMsg;
	public Button gpgsButton;
	public Text txtMsg;
	public Animator msgAnimator;

	/// <summary>
	/// True when scores are only being displayed; false after sending a score, which lets
	/// ProcessScores show a message about whether the score was kept.
	/// </summary>
	private bool justShow = true;

	void Start()
	{		
		//We only want to use the google play services on mobile devices, obviously.
		if(googlePlayButton != null) {
			PlayGamesPlatform.Activate ();
		}
	}

	public void OpenGPGSUrl() {
		// The button is disabled again here and re-enabled only by ShowMessageDontFade.
		gpgsButton.enabled = false;
		this.msgAnimator.SetTrigger ("fadeAway");
		Social.ShowLeaderboardUI ();
	}

	public void GoogleSignIn() {
		if (!Social.localUser.authenticated) {
			ShowMessage ("SIGNING IN TO GOOGLE PLAY GAMES...");
			signOutButton.SetActive (false);

			Social.localUser.Authenticate ((bool success) => {
				Debug.Log("GOOGLE LOGIN: " + success);
				if (success) {
					googlePlaySr.sprite = googlePlayActive;
					ShowMessage ("SIGN-IN: SUCCESS!");
				} else {
					googlePlaySr.sprite = googlePlayInactive;
					ShowMessage ("SIGN-IN: FAILURE(check your connection)!");
				}
			});
		} else {
			// When already signed in, the same button toggles the sign-out button instead of
			// signing in again.
			signOutButton.SetActive (!signOutButton.activeSelf);
			googlePlaySr.sprite = googlePlayActive;
		}
	}

	public void GoogleSignOut() {
		signOutButton.SetActive (false);
		ShowMessage ("SIGN OUT: " + Social.localUser.userName);
		Debug.Log ("USER " + Social.localUser.id + " GOOGLE SIGN OUT");
		googlePlaySr.sprite = googlePlayInactive;
		PlayGamesPlatform.Instance.SignOut ();
	}

	public void GoogleSendScore(UnsentScore score) {

		ShowMessage ("SENDING SCORE TO LEADERBOARD...");
		// The vehicle id is appended as text and the result parsed back, e.g. time 12345 with
		// "drillax" (1) becomes 123451.
		int tamperedScore = GameManager.IntParseFast (score.score + "" + vehicleIDs[score.vehicle]);

		//Saves it incase we need to mod the score
		tempUnsentScore = score;
		currentLevelSlug = score.track;

		//Post the score onto the leaderboard
		Debug.Log ("Social.ReportScore(tamperedScore{" + tamperedScore + "}, trackIDs[score.track]{" + trackIDs[score.track] + "}");
		Social.ReportScore (tamperedScore, trackIDs[score.track] , (bool success) => {
			//saves the tampered score to save in the db
			tempUnsentScore.score = tamperedScore;
			if (success) {
				GetScoresAlternative(currentLevelSlug, false); //Will fetch the scores later at Update();
			} else {
				ShowMessage ("COULDN'T SEND SCORE RIGHT NOW.");
			}
		});
	}


	private void ProcessScores(IScore[] scores, string trackSlug, bool justShow) {

		string score;
		int car;
		int rank = -1;
		string scoreString;

		bool scoreIsUpdated = false;

		Debug.Log("Tempunsentscore: " + tempUnsentScore);
		if (tempUnsentScore != null) {
			// A dummy means no score was sent, so it counts as already updated and no score
			// message is shown.
			scoreIsUpdated = tempUnsentScore.dummy;
		} else {
			tempUnsentScore = new UnsentScore ();
		}
	
		bool scoreNotUpdated = false;

		Scores sc = new Scores();
		if (scores != null) {
			for (int i = 0; i < scores.Length; i++){
				IScore entry = scores [i];

				score = entry.value.ToString();
				// Splits the encoded value: all but the last digit is the time, the last digit is
				// the vehicle, e.g. 123451 gives time 12345 and car 1.
				scoreString = HudManager.FormatTrackTime (GameManager.IntParseFast (score.Substring (0, score.Length - 1)));

				car = GameManager.IntParseFast (score.Substring(score.Length - 1));

				// Only the local player's entry sets rank; rank stays -1 if that player is not in
				// the loaded page.
				if (Social.localUser.id == entry.userID) {
					rank = entry.rank;
					if (!tempUnsentScore.dummy && tempUnsentScore.score == entry.value) {
						scoreIsUpdated = true;
					} else if (tempUnsentScore.score > entry.value) {
						scoreNotUpdated = true;
					}
					Debug.Log ("[dummy: " + tempUnsentScore.dummy + "] [score == score: " + (tempUnsentScore.score == entry.value) + "] [scoreisUpdated: " + scoreIsUpdated + "]");
				}

				//Scores can come back in a wierd order, but the userNames won't ever come back unordered.
				//Because of this, you have to check for this exception, <3 Google.
				try {
					// An entry with no matching name is skipped rather than aborting the whole
					// list.
					sc.scores.Add (new Score (scoreString, userNames [i], car, trackSlug, entry.rank));
				} catch (System.ArgumentOutOfRangeException e) {
					Debug.Log ("([DEBUG]) [> EXCEPTION: " + e.Message);
				}
			}

			victoryScreen.HighScoreCallBack (new HighScoreResponse (rank, true, sc), justShow);


			if (!scoreIsUpdated && !justShow) {
				if (scoreNotUpdated) {
					ShowMessage ("YOUR OLD SCORE WAS FASTER!");
				} else {
					Debug.Log("ShowMessageDontFADE!");
					// Reached when the sent score was neither found nor beaten on the page; unlike
					// ShowMessage this keeps the message shown and enables gpgsButton.
					ShowMessageDontFade ("Your profile is not public! Tap this to change.");
				}
			}
		} else {
			Debug.Log ("Google play services only work on mobile!\n");
		}
	}
	/// <summary>
	/// Collects the user ids of every score and asks the platform for their profiles; the callback
	/// fills userNames and then sets processOver so Update can continue.
	/// </summary>
	private void LoadUsers(IScore[] scores) {
		scoreArr = scores;
		string [] playerIds = new string[scoreArr.Length];
		userNames = new List<string> ();

		for (int i = 0; i < scoreArr.Length; i++) { 
			playerIds[i] = scoreArr [i].userID;
		}

		Social.LoadUsers(playerIds, (IUserProfile[] users) => {
			for (int i = 0; i < scoreArr.Length; i++) {
				//Fetching username for score[i]
				IScore score = scoreArr[i];
				IUserProfile user = null;
				foreach (IUserProfile u in users) {
					// Linear search per score; when no profile matches, the raw userID is used as
					// the name so the list stays aligned with scoreArr.
					if (u.id == score.userID) { user = u; break; }
				}

				//Save username
				if (user != null) {
					userNames.Add (user.userName);
				} else {
					userNames.Add (score.userID);
				}
			}
			processOver = true;
		});
	}

	/// <summary>
	/// Does nothing unless the local user is authenticated. If loading fails, processStarted stays
	/// set without processOver, so Update waits for a later successful load.
	/// </summary>
	public void GetScoresAlternative(string trackSlug, bool justGetScores) {

		justShow = justGetScores;

		if (Social.localUser.authenticated) {
			processStarted = true;
			ILeaderboard lb = PlayGamesPlatform.Instance.CreateLeaderboard ();
			lb.id = trackIDs [trackSlug];
			lb.timeScope = TimeScope.AllTime;
			lb.userScope = UserScope.Global;
			lb.LoadScores (success => {
				if (success) {
					LoadUsers (lb.scores);
					tempTrackSlug = trackSlug;
				} else {
					Debug.Log ("DID NOT WORK :(");
				}
			});
		}
	}

	//This method is just visual, we have it in case the user can't sign in, but wants to view leaderboards
	public void DEBUG_LEADERBOARD() {
		Social.ShowLeaderboardUI ();
	}

	//This method will set the last victoryScreen, so we can broadcast our results back to it.
	public void SetVictoryScreen(VictoryScreen vs) {
		victoryScreen = vs;
	}

	public void ShowMessage(string message) {

		imgMsg.enabled = true;
		txtMsg.enabled = true;

		txtMsg.text = message;
		// Shows the message and starts the "fadeAway" animation, so it disappears on its own.
		this.msgAnimator.SetTrigger ("fadeAway");
	}

	public void ShowMessageDontFade(string message) {
		Debug.Log ("FADE!");
		imgMsg.enabled = true;
		txtMsg.enabled = true;

		txtMsg.text = message;
		gpgsButton.enabled = true;
		this.msgAnimator.SetTrigger ("stay");
	}

	public void ShowGooglePlayButton() {
		googlePlayButton.SetActive (true);
		optionsButton.SetActive (true);
	}

	//This method fires everytime a level is loaded
	void OnLevelWasLoaded (int level) {

		//Checks if we are in mobile mode (the googleplaybutton will be active on mobile only)
		if (googlePlayButton != null) {
			// Scene 1 hides the Google Play, options and sign-out buttons; scene 0 shows the first
			// two unless GameManager reports the next level is loading.
			if (level == 1) {
				googlePlayButton.SetActive (false);
				optionsButton.SetActive (false);
				signOutButton.SetActive (false);
			}

			if (level == 0) {
				bool isLoading = GameManager.manager.IsLoadingNextLevel();
				optionsButton.SetActive (!isLoading);
				googlePlayButton.SetActive (!isLoading);
			}
		}
	}

	void Update()
	{
		// Both flags are cleared before ProcessScores runs, so each completed load is processed
		// once.
		if (processStarted && processOver) {
			processIsAutomatic = false;
			processOver = false;
			processStarted = false;
			ProcessScores (scoreArr, tempTrackSlug, justShow);

			if (processIsAutomatic && scoreArr.Length > 0) {
				ShowMessage ("Scores successfully loaded!");
			}
		}
	}
}
