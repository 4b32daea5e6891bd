/*
 * Acts as a time pickup: on its first trigger contact with a child collider of player 1's car, it
 * adds TimeAddition to the scene's game timer, spawns an effect that shows the amount, and
 * destroys itself. Awake looks the scene component up once by the scene-manager object's name, so
 * that object must exist before this one wakes.
 */
using UnityEngine;

public class AddTime : MonoBehaviour
{
	public int TimeAddition = 2;
	public GameObject addTimeEffect;

	/// <summary>
	/// Set on collection to block a second trigger in the same frame, since Destroy only takes
	/// effect at the end of the frame.
	/// </summary>
	private bool _collected = false;
	private BaseScene _sceneScript;

	void Awake()
	{
		_sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
	}

	void OnTriggerEnter2D(Collider2D collider)
	{
		if (_collected)
		{
			return;
		}

		GameObject other = collider.gameObject;

		if (other.tag.Equals("Ground"))
		{
			return;
		}

		if (other.tag.Equals("DriveableSurface"))
		{
			return;
		}

		// Car parts are children of the car, so CarBehavior is read from the collider's parent.
		if (other.transform.parent != null)
		{
			CarBehavior carscript = other.transform.parent.GetComponent<CarBehavior>();
			if (carscript != null)
			{
				if (carscript.GetPlayer() == 1)
				{
					_collected = true;
					_sceneScript.AddToGameTimer(TimeAddition);
					Debug.Log("Added time: " + TimeAddition);
					GameObject tempTimeParticle = (GameObject)Instantiate(addTimeEffect);
					tempTimeParticle.transform.position = new Vector3(transform.position.x, transform.position.y, 0);
					UnityEngine.UI.Text textMeshNum = tempTimeParticle.GetComponentInChildren<UnityEngine.UI.Text>();
					// A TimeAddition of zero or less gets the yellow colour.
					if (TimeAddition > 0)
					{
						textMeshNum.color = new Color32(68, 169, 55, 255); // greenish
					}
					else
					{
						textMeshNum.color = new Color32(255, 248, 52, 255); // yellow
					}

					tempTimeParticle.GetComponentInChildren<ShowCoinUpdate>().Show(TimeAddition);
					Destroy(this.gameObject);
				}
			}
		}
	}
}
