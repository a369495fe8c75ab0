/*
 * Drives the player car each frame. While HasHit is false, holding the up arrow or touching the
 * screen accelerates toward MaxSpeed and raises a score multiplier, and releasing slows toward
 * MinSpeed and resets the multiplier to 1. Score grows by speed times time times multiplier. A
 * trigger tagged "Banquina" or "Enemigo" sets HasHit, after which input stops, the car coasts to a
 * halt and the end texts appear. Every 30 seconds both speed limits rise by 20. The limits are
 * static and Start rebuilds them from MainLogic.EnemySpeed.
 */
using UnityEngine;

public class MainCarController : MonoBehaviour {
	private GameObject _pivotCamera;
	public GameObject Explotion;
	public bool HasHit;
	public GUIText TextScore;
	public GUIText TextBestScore;
	public GUIText TextPlayAgain;
	public GUIText TextExit;
	public GUIText TextSpeedingUp;
	public GUIText TextMultiplier;
	private float _score;
	private float _timeMultiplier;
	private float _distTraveled; //Distance traveled
	private float _timerShowSpeedUp;
	private float _timerToLevelChange;
	private int _level;

	public static int BestScore = 0;
	public static float MaxSpeed = 150; //km/h
	public static float MinSpeed = 50;
	private float Acceleration = 80; //km/h en un segundo
	
	/// <summary>
	/// Takes whatever MinSpeed holds when the component is created, which is before Start
	/// recomputes the limits.
	/// </summary>
	private float _speed = MinSpeed; //km/h
	private int _multiplier = 1;

	// Use this for initialization
	void Start () {

		_pivotCamera = GameObject.Find("CameraPivot");

		TextBestScore.enabled = false;
		TextPlayAgain.enabled = false;
		TextExit.enabled = false;
		TextSpeedingUp.enabled = false;
		TextMultiplier.enabled = true;
		_multiplier=1;
		TextMultiplier.text = "X " + _multiplier;
		// Keeps the range relative to enemy speed: with EnemySpeed 50 the player runs between 60
		// and 110, while enemies spawn at 50 to 75. Because the limits are static, this also
		// undoes the +20 steps left over from an earlier run.
		MinSpeed = MainLogic.EnemySpeed + 10;
		MaxSpeed = MainLogic.EnemySpeed + 60;
	}
	
	// Update is called once per frame
	void Update () {
		if(!HasHit){
			if(Input.GetKey(KeyCode.UpArrow) || Input.touchCount > 0){
				// At 80 per second, going from 60 to 110 takes 0.625 seconds.
				_speed = _speed + Acceleration * Time.deltaTime;
				if(_speed > MaxSpeed)
					_speed = MaxSpeed;

				_timeMultiplier = _timeMultiplier + Time.deltaTime;
				// More than 3 seconds of throttle adds one step, capped at 5. The timer is not
				// cleared on release, so partial progress carries into the next press.
				if(_timeMultiplier > 3){
					_timeMultiplier = 0;
					_multiplier ++;
					if(_multiplier > 5)
						_multiplier = 5;
					TextMultiplier.text = "X " + _multiplier;}

			}
			else{
				if(_multiplier > 1){
					_multiplier = 1;
					TextMultiplier.text = "X " + _multiplier;}
				_speed = _speed - Acceleration * Time.deltaTime;
				if(_speed < MinSpeed)
					_speed = MinSpeed;
			}

			if(Input.GetKey(KeyCode.LeftArrow)){
				transform.Rotate( new Vector3(0, -0.5f,0));
			}
			if(Input.GetKey(KeyCode.RightArrow)){
				transform.Rotate( new Vector3(0, 0.5f,0));
			}

			// Tilt overrides the arrow keys: the rotation is rebuilt from identity, so yaw is -30
			// times acceleration.y, e.g. 0.5 gives -15 degrees.
			if(Input.acceleration.y != 0 ){
	       		transform.rotation = Quaternion.identity;
	       		transform.Rotate(new Vector3(0, Input.acceleration.y * -30 ,0));
   		    }

			//Score
			_score = _score + _speed * Time.deltaTime * _multiplier ;
		}
		else{
			// After a hit the car slows at 30% of Acceleration (24 per second) until it stops at
			// 0, and the Translate below still moves it meanwhile.
			_speed = _speed - Acceleration * 0.3f * Time.deltaTime;
			if(_speed < 0){
				_speed  = 0 ;
			}
		}
		float _previousDist = transform.position.z;
		transform.Translate(new Vector3(0,0,_speed*Time.deltaTime));
		Vector3 temp = transform.position;
		// Clamps x to the range -11 to 9 and straightens the car whenever it touches either edge.
		if(temp.x < -11)
		{
			temp.x = -11;
			transform.rotation = Quaternion.identity;
		}
		if(temp.x > 9)
		{
			temp.x = 9;
			transform.rotation = Quaternion.identity;}
		transform.position = temp;
		
		TextScore.text = ((int)_score).ToString();


		_distTraveled += transform.position.z - _previousDist;

		//Update Speeding Up
		if(_timerShowSpeedUp > 0){
			_timerShowSpeedUp -= Time.deltaTime;
			if(_timerShowSpeedUp <= 0)
				TextSpeedingUp.enabled = false;

		}

		//update level change
		_timerToLevelChange += Time.deltaTime;
		// A rising MinSpeed also forces the car to go faster; TextSpeedingUp stays visible for the
		// 3 seconds counted down above.
		if(_timerToLevelChange > 30){
			_timerToLevelChange = 0;
			_distTraveled = 0;
			_level ++;
			MaxSpeed += 20;
			MinSpeed += 20;
			_timerShowSpeedUp = 3;
			TextSpeedingUp.enabled = true;
		}

	}



	void  OnTriggerEnter ( Collider other  )  {
		if(other.tag == "Banquina" || other.tag == "Enemigo"){
			// Only the first contact counts, so the explosion and the best-score update happen
			// once per run.
			if(!HasHit){
				HasHit = true;
				
				ParticleEmitter pe = (ParticleEmitter)gameObject.GetComponentInChildren( typeof( ParticleEmitter ) );
				pe.emit = true;
				Instantiate(Explotion , transform.position , transform.rotation);
				// The coast-down in Update starts from this value.
				_speed = MinSpeed;
				if(BestScore < _score)
					BestScore = (int)_score;
		
				TextBestScore.enabled = true;
				TextBestScore.text = "Best " + BestScore;
				TextScore.text = "Score " + ((int)_score).ToString();
				TextPlayAgain.enabled = true;
				TextExit.enabled = true;
			}
		}
	}
	

}
