/*
 * Spawns a rider prefab from Resources under this object and registers itself with a vehicle.
 */
using UnityEngine;

public class Driver : MonoBehaviour
{

    GameObject driver;
    public string riderName = "RiderGirl";

    [HideInInspector]
    public SpriteRenderer dsr;
    Animator driverAnim;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //Fill driver with data from rider
    public void Initialize(Vehicle v)
    {

        // Loads Riders/<riderName>, parents the copy here with zeroed local position and rotation,
        // caches its renderer and animator, then hands itself to the vehicle. The getters return
        // null until this has run.
        Object obj = Resources.Load("Riders/" + riderName);
        driver = Instantiate(obj) as GameObject;
        driver.transform.parent = transform;
        dsr = driver.GetComponent<SpriteRenderer>();
        driver.transform.localPosition = new Vector3(0, 0, 0);
        driver.transform.localEulerAngles = new Vector3(0, 0, 0);

        driverAnim = driver.GetComponent<Animator>();

        v.SetDriver(this);
    }


    public GameObject GetDriverObject()
    {
        return driver;
    }

    public Animator GetAnimator()
    {
        return driverAnim;
    }
}
