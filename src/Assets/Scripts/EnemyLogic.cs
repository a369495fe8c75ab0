using UnityEngine;

public class EnemyLogic : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other){

		if(other.tag == "Enemigo"){
			// Only the trailing car reports, so each touching pair swaps speeds once.
			if(other.transform.position.z > transform.position.z){
				MainLogic.Collision(gameObject , other.gameObject);
			}

			}

	}			
}
