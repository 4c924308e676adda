using UnityEngine;

public class Scorpion : EntityBase {

    public float movementSpeed;

    // Use this for initialization

    void Awake()
    {
        rbody = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate ()
    {
        Move();
    }

    // Turns the scorpion around when it hits a wall.
    public override void OnWallHit()
    {
        float zRot = transform.localEulerAngles.z + 180;
        transform.localEulerAngles = new Vector3(0, 0, zRot);
    }

    private void Move()
    {
        rbody.velocity = transform.up * -1f * movementSpeed;
    }


}
