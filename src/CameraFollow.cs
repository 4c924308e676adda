using UnityEngine;

public class CameraFollow : MonoBehaviour {


    public Transform target;
    private Vector3 m_CurrentVelocity;


    private Vector3 m_LastTargetPosition;
    private Vector3 m_LookAheadPos;


    public float damping = 1f;
    public float lookAheadFactor = 3f; // multiplier for look ahead model
    public float lookAheadReturnSpeed = 0.5f; // rate for oscilation
    public float lookAheadMoveThreshold = 0.1f; // minimum movement delta from prev frame

	
	// Update is called once per frame
	void Update () {

        // only update lookahead pos if accelerating or changed direction

        float xMoveDelta = (target.position - m_LastTargetPosition).x;

        bool updateLookAheadTarget = Mathf.Abs(xMoveDelta) > lookAheadMoveThreshold;

        if (updateLookAheadTarget)
        {
            m_LookAheadPos = lookAheadFactor * Vector3.right * Mathf.Sign(xMoveDelta);
        }
        else
        {
            m_LookAheadPos = Vector3.MoveTowards(m_LookAheadPos, Vector3.zero, Time.deltaTime * lookAheadReturnSpeed);
        }

        var aheadTargetPos = target.position + m_LookAheadPos;

        Vector3 newPos = Vector3.SmoothDamp(transform.position, aheadTargetPos, ref m_CurrentVelocity, damping);

        transform.position = new Vector3(newPos.x, newPos.y, -5);

        m_LastTargetPosition = target.position;

        transform.eulerAngles = new Vector3(target.eulerAngles.x, target.eulerAngles.y, target.eulerAngles.z + 270);
    }
}
