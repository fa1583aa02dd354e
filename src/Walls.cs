/*
 * Builds a ring of six walls, one on each side of a hexagon, and animates them in with one of four
 * randomly chosen intros while fading them from transparent to opaque. During the intro, progress
 * runs from 1 to 0. When it ends, GameManager is told once, and after that Expand grows the whole
 * ring toward 1.5 times its scale. Restart resets the scale, rotation and progress and picks a new
 * intro, and Update then moves the walls back into place.
 */
using UnityEngine;

public class Walls : MonoBehaviour {

	/// <summary>
	/// Set in Awake to the latest instance so other code can reach it statically.
	/// </summary>
	public static Walls Instance;
	public Transform wall;

	Transform[] walls;
	SpriteRenderer[] wallRenderers;
	private bool intro;
	private float introStart;
	//How many wall setups there can be
	private int differentTypes = 4;


	void Awake () {
		Instance = this;
	}

	void Start () {
		currentType = Random.Range(0, differentTypes);
		progress = 1f;
		introStart = Time.time;
		intro = true;

		walls = new Transform[6];
		wallRenderers = new SpriteRenderer[6];

		//Create 6 walls
		for (int i = 0; i < 6; i++) {
			//Get the side of hexagon where the wall should be placed
			float w = i * Mathf.PI / 3f;
			//Instantiate wall
			Transform wl = Instantiate (wall);
			wl.SetParent(transform);
			//Position it far away from the hexagon
			Vector3 p = new Vector3 (Mathf.Sin (w), Mathf.Cos (w), 0f);
			wl.localPosition = p * 4.9f;
			//And rotate it
			wl.rotation = Quaternion.Euler (new Vector3 (0, 0, -w / Mathf.PI * 180f));
			wallRenderers [i] = wl.GetComponent<SpriteRenderer> ();
			// Walls start fully transparent, and the intro raises alpha as 1 - progress.
			wallRenderers [i].color = new Color (1, 1, 1, 0);
			walls [i] = wl;
		}
	}

	public void Restart () {
		transform.localScale = Vector3.one;
		for (int i = 0; i < 6; i++) {
			float w = i * Mathf.PI / 3f;
			walls [i].rotation = Quaternion.Euler (new Vector3 (0, 0, -w / Mathf.PI * 180f));
			walls [i].localScale = Vector3.one;
		}
		currentType = Random.Range(0, differentTypes);
		intro = true;
		expand = false;
		progress = 1f;
	}

	bool expand;
	public void Expand () {
		expand = true;
	}

	float progress;
	int currentType;

	void Update () {
		//If it's the first time a level is build, do an intro effect
		if (intro) {
			//Move to settled in place
			progress = Mathf.Lerp(progress, -0.05f, Time.deltaTime * 1.5f);
			//When finished:
			if(progress < 0f){
				progress = 0f;
				//end intro
				intro = false;
				//tell GameManager the intro is done
				GameManager.Instance.IntroDone();
			}
			// This still runs on the frame the intro ends, with progress at 0, which snaps the
			// walls into their final places.
			for (int i = 0; i < 6; i++) {
				float w = i * Mathf.PI / 3f;
				//Calculate position & position of walls
				Vector3 p = new Vector3 (Mathf.Sin (w), Mathf.Cos (w), 0f);
				// d runs along the side, and intro 0 uses it to slide each wall in sideways.
				Vector3 d = new Vector3 (-Mathf.Cos (w), Mathf.Sin (w), 0f);
				//update transparency
				wallRenderers [i].color = new Color (1, 1, 1, 1f - progress);

				//The intro position is setup according to the number of different layouts we have
				switch(currentType){
				case 0:
					//intro 1: cross wipe from center
					walls [i].position = p * 4.9f + d * 5f * progress;
					break;
				case 1:
					//intro 2: zoom in & rotation towards inside
					walls [i].position = p * Mathf.Lerp(3f, 4.9f, 1f - progress);
					// The extra rotation starts at 90 degrees and unwinds to 0 as progress falls.
					walls [i].rotation = Quaternion.Euler (new Vector3 (0, 0, (progress*0.5f - w / Mathf.PI) * 180f));
					break;
				case 2:
					//intro 3: wipe from center
					walls [i].position = p * 4.9f * (1f - progress);
					break;
				case 3:
					//intro 4: wipe & zoom in from center
					walls [i].position = p * 4.9f * (1f - progress);
					// Squaring the factor makes the walls grow slowly at first and then faster.
					walls [i].localScale = Vector3.one * (1f - progress) * (1f - progress);
					break;
				}
			}
		}
		//When the level reaches the enough amount of shapes, expand effect
		else if (expand) {
			float w = transform.localScale.x;
			// Each frame moves the ring's scale a fixed fraction of the way toward 1.5.
			transform.localScale = Vector3.one * Mathf.Lerp(w, 1.5f, Time.deltaTime * 4f);
		}
	}
}
