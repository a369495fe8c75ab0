/*
 * Spawns and drives the enemy cars on three lanes. The enemy list is static, so EnemyLogic reaches
 * it through Collision and MenuButtons empties it through ClearEnemies. Each frame, while fewer
 * than 4 enemies exist, one car is spawned in a random lane 100 to 400 units ahead of the player.
 * Every enemy then moves forward at its own Vel and is destroyed once it falls 50 units behind the
 * player. About one in five enemies changes lane a single time as the player closes in.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainLogic : MonoBehaviour {
	public GameObject EnemyCar1;
	public GameObject EnemyCar2;
	public GameObject EnemyCar3;
	public GameObject EnemyCar4;
	public GameObject EnemyCar5;
	public GameObject EnemyCar6;
	public GameObject EnemyCar7;
	public GameObject EnemyCar8;
	public GameObject EnemyCar9;
	public GameObject PlayerCar;


	private float _pos0;
	private float _pos1;
	private float _pos2;
	public static float EnemySpeed=50;

	/// <summary>
	/// Being static, entries outlive a scene reload, so the list must be cleared before the scene
	/// is loaded again.
	/// </summary>
	private static List<Enemy> _enemies= new List<Enemy>();

	public static void  ClearEnemies(){
		_enemies.Clear();
	}
	public class Enemy {
		public float Vel;
		public GameObject Obj;
		public bool HasToMove;
		public bool MoveLeft;
		public bool Moving;
		public int Pos;
		public float Objetive;
		public float MovingSpeed;
		public float StartMovingDistance;

		public Enemy(GameObject obj, float vel, int pos){
			Obj = obj;
			Vel = vel;
			Pos = pos;
			// About a 20% chance: such a car drifts sideways at 5 to 10 units per second and
			// starts once it is within 10 to 60 units ahead of the player.
			if(Random.value > 0.8f)
			{
				HasToMove = true;
				MovingSpeed = 5 + 5 * Random.value;
				StartMovingDistance = 10 + 50 * Random.value;
			}
		}
	}


	/// <summary>
	/// Swaps the speeds of two listed enemies. EnemyLogic calls this when the other car is ahead,
	/// so a rear car at 60 hitting one at 70 leaves them at 70 and 60. Both objects must be in the
	/// list.
	/// </summary>
	public static void Collision(GameObject obj1 , GameObject obj2){
	
	
		Enemy enemy1 = null , enemy2 = null;
		foreach(Enemy en in _enemies){
			if(en.Obj == obj1){
				enemy1 = en;
				break;
			}
		}
		foreach(Enemy en in _enemies){
			if(en.Obj == obj2){
				enemy2 = en;
				break;
			}
		}
	
		float temp = enemy1.Vel;
		enemy1.Vel = enemy2.Vel ;
		enemy2.Vel = temp;
	
	}

	// Use this for initialization
	void Start () {
		// Lane centre x positions, indexed 0 to 2 by Enemy.Pos.
		_pos0 =  -8.5f;
		_pos1 = -1f;
		_pos2 = 6.5f;
	
	}
	
	
	
	// Update is called once per frame
	void Update () {

		//Spawn cars
		if(_enemies.Count < 4){
		GameObject go = null;
		// Subtracting 0.0001 keeps the index at 2 when Random.value returns exactly 1, and a value
		// of 0 truncates to 0.
		int pos = (int)((Random.value - 0.0001f)* 3);
		float posX =0;
		
		switch(pos){
		case 0:
			posX = _pos0;
			break;
		case 1:
			posX = _pos1;
			break;
		case 2:
			posX = _pos2;
			break;
		}
		// A value of exactly 1 gives 9, which matches no case; go stays null and nothing spawns
		// this frame.
		switch((int)(Random.value * 9)){
		case 0:
			go = (GameObject)Instantiate(EnemyCar1, new Vector3(posX,-3.487794f, PlayerCar.transform.position.z), Quaternion.identity);
			break;
		case 1:
			go = (GameObject)Instantiate(EnemyCar2, new Vector3(posX ,-3.487794f, PlayerCar.transform.position.z), Quaternion.identity);
			break;
		case 2:
			go = (GameObject)Instantiate(EnemyCar3, new Vector3(posX,-3.487794f, PlayerCar.transform.position.z), Quaternion.identity);
			break;
		case 3:
			go = (GameObject)Instantiate(EnemyCar4, new Vector3(posX,-3.487794f, PlayerCar.transform.position.z), Quaternion.identity);
			break;
		case 4:
			go = (GameObject)Instantiate(EnemyCar5, new Vector3(posX,-3.487794f, PlayerCar.transform.position.z), Quaternion.identity);
			break;
		case 5:
			go = (GameObject)Instantiate(EnemyCar6, new Vector3(posX,-3.487794f, PlayerCar.transform.position.z), Quaternion.identity);
			break;
		case 6:
			go = (GameObject)Instantiate(EnemyCar7, new Vector3(posX,-3.487794f, PlayerCar.transform.position.z), Quaternion.identity);
			break;
		case 7:
			go = (GameObject)Instantiate(EnemyCar8, new Vector3(posX,-3.487794f, PlayerCar.transform.position.z), Quaternion.identity);
			break;
		case 8:
			go = (GameObject)Instantiate(EnemyCar9, new Vector3(posX,-3.487794f, PlayerCar.transform.position.z), Quaternion.identity);
			break;
			}
	
		if(go != null){
			go.transform.Translate(new Vector3(0,0, (Random.value) * 300 + 100));
			
			// Vel falls between EnemySpeed and 1.5 times EnemySpeed, which is 50 to 75 at the
			// default.
			_enemies.Add(new Enemy(go, EnemySpeed + EnemySpeed * 0.5f * Random.value , pos));
			
			}
		}
		//move the cars
	
		for(int i= _enemies.Count -1 ; i>=0 ; i--){
			Enemy en = _enemies[i];
		if(en.Obj.transform.position.z < PlayerCar.transform.position.z - 50){
				_enemies.Remove(en);
				Object.Destroy(en.Obj);
			}
			else{
				//make decition
				if(en.HasToMove){
					// HasToMove is cleared here, so each enemy decides on a lane change at most
					// once.
					if(en.Obj.transform.position.z < PlayerCar.transform.position.z + en.StartMovingDistance){
						en.HasToMove = false;
						en.Moving = true;
						// The outer lanes always move to the middle, and the middle lane picks a
						// side at random.
						if(en.Pos == 0){
							en.MoveLeft = false;
							en.Objetive = _pos1;
						}

						if(en.Pos == 1){
							if(Random.value > 0.5f){
								en.MoveLeft = true;
								en.Objetive = _pos0;
							}
							else{
								en.MoveLeft = false;
								en.Objetive = _pos2;
							}
						}

						if(en.Pos == 2){
							en.MoveLeft = true;
							en.Objetive = _pos1;
						}
					}

				}
				if(en.Moving){
					if(en.MoveLeft){
						en.Obj.transform.Translate(new Vector3( - en.MovingSpeed* Time.deltaTime, 0,0));
						// Stops on reaching or passing the target, so a car can overshoot by up to
						// one frame's step; Pos keeps its old lane.
						if(en.Obj.transform.position.x <= en.Objetive)
							en.Moving = false;
					}
					else{
						en.Obj.transform.Translate(new Vector3(en.MovingSpeed* Time.deltaTime, 0,0));
						if(en.Obj.transform.position.x >= en.Objetive)
							en.Moving = false;
					}
				}

				// Spawned with identity rotation, so the local z move is along world z.
				en.Obj.transform.Translate(new Vector3(0,0, en.Vel * Time.deltaTime));
			}

		}

	}
}
