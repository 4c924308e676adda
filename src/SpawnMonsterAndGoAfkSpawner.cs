/*
 * Spawns one prefab, loaded by name from Resources/Objects, at this spawner's position. It then
 * switches off both this spawner and its parent.
 */
using UnityEngine;

public class SpawnMonsterAndGoAfkSpawner : AmmoSpawner
{
    public string prefabName;
    
    void Start()
    {
        GameObject monster = Instantiate(Resources.Load("Objects/" + prefabName)) as GameObject;
        // Parenting here and zeroing the local position places the monster at the spawner.
        // Unparenting keeps that world spot, so the monster stays active when the parent is
        // switched off.
        monster.transform.SetParent(transform);
        monster.transform.localPosition = new Vector3(0, 0, 0);
        monster.transform.SetParent(null);
        gameObject.SetActive(false);
        transform.parent.gameObject.SetActive(false);
    }
}
