using UnityEngine;

public class FollowAxisTransform : MonoBehaviour {
	public bool FollowX;
	public bool FollowY;
	public bool FollowZ;
	public Transform TargetTransform;

	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Axes not flagged keep this object's current value; TargetTransform must be assigned.
		Vector3 tp = transform.position;

		if(FollowX)
			tp.x = TargetTransform.position.x; 

		if(FollowY)
			tp.y = TargetTransform.position.y; 

		if(FollowZ)
			tp.z = TargetTransform.position.z; 

		transform.position = tp;
	}
}
