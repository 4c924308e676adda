/*
 * Marks a secret area as visited in the local store the first time the player enters it, and
 * counts it once in a running total. Init must run first to build the key; for example, track T1
 * and id 2 give SECRET_AREA_T1_2.
 */
using UnityEngine;

public class SecretArea : MonoBehaviour
{
    private string dbstring;

    void PlayerTriggerEnter()
    {
        //Xml: If it is not visited
        if (GameManager.manager.db.GetInt(dbstring) == 0)
        {
            GameManager.manager.gameMenu.ShowSecretAreaPopup(true);
            //Xml: Increase visited count by 1
            DBManager db = GameManager.manager.db;
            int secretTotal = db.GetInt("SECRET_AREAS_TOTAL");
            db.SetInt("SECRET_AREAS_TOTAL",secretTotal+1);
            //Xml: Flag this area as visited
            db.SetInt(dbstring,1);
        }
        else
        {
            GameManager.manager.gameMenu.ShowSecretAreaPopup(false);
        }
        // The object is removed after any entry, so each placement fires only once per load.
        Destroy(gameObject);
    }

    public void Init(string trackName, string secretAreaId)
    {
        dbstring = "SECRET_AREA_" + trackName + "_" + secretAreaId;
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "Player")
        {
            PlayerTriggerEnter();
        }
    }
}
