/*
 * Lays CantRoad copies of ObjectType Separation apart along z, then each frame moves any copy more
 * than 100 units behind MainPlayer ahead by the whole strip length.
 */
using UnityEngine;

public class LongRoad : MonoBehaviour {
	public int CantRoad = 10;
	public float Separation = 50;
	public GameObject ObjectType;
	public GameObject MainPlayer;

	private GameObject[] _pisos;
	// Use this for initialization
	void Start () {
		
		_pisos = new GameObject[CantRoad];
		if(ObjectType != null){
			for (int i=0; i < CantRoad ; i++){
				GameObject go = (GameObject)Instantiate(ObjectType, transform.position , transform.rotation);
				go.transform.Translate(new Vector3(0,0, Separation * i));
				_pisos[i] = go;
			}

		}
	}
	
	// Update is called once per frame
	void Update () {
		foreach(GameObject go in _pisos){
			// With the defaults 10 and 50 a piece jumps 500 units, landing one Separation beyond
			// the farthest piece.
			if(go.transform.position.z < MainPlayer.transform.position.z - 100)
				go.transform.Translate(new Vector3(0,0, Separation * CantRoad));

		}
	}
}
