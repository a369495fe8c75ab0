/*
 * Handles the "TextPlayAgain" and "TextExit" texts. A touch or mouse release on them either clears
 * the static enemy list and reloads "scene1", or quits. Update ignores touches while the text is
 * hidden, but OnMouseUp has no such check.
 */
using UnityEngine;

public class MenuButtons : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
		if(!gameObject.guiText.enabled)
			return;
		for (int i = 0 ; i < Input.touchCount ; i++)
		{
			Vector2 v = Input.touches[i].position;
				if(gameObject.guiText.HitTest(new Vector3(v.x, v.y, 0)))
			{
				if(gameObject.name == "TextPlayAgain"){
					MainLogic.ClearEnemies();

					Application.LoadLevel("scene1");
				}

				if(gameObject.name == "TextExit"){
					Application.Quit();
				}
			}
		}
	}

	void OnMouseUp(){
		if(gameObject.name == "TextPlayAgain"){
			MainLogic.ClearEnemies();
			Application.LoadLevel("scene1");
		}
		
		if(gameObject.name == "TextExit"){
			Application.Quit();
		}
	}
}
