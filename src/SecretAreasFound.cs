/*
 * Shows the stored secret-area count over a fixed total of 21, once, at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class SecretAreasFound : MonoBehaviour {
	public Text secretsFound;

	void Start () {
		secretsFound.text = GameManager.manager.db.GetInt("SECRET_AREAS_TOTAL") + "/" + 21;
	}
	
	void Update () {
	
	}
}
