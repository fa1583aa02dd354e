/*
 * Spawns dot, figure and win-burst prefabs as children of this object with random velocities, so
 * Clear can remove them all by walking this transform's children.
 */
using UnityEngine;

public class Spawner : MonoBehaviour {

	//Prefabs
	public Transform dotPrefab;
	public Transform finalDotPrefab;
	public Transform[] figurePrefabs;

    public Transform brush;
    public Transform superBrush;

    //Spawn a number of circles at random position
    public void SpawnDots (int amount) {
		for (int i = 0; i < amount; i++) {
			//Instantiate circle
			Transform d = Instantiate(dotPrefab);
			//Set velocity
            d.GetComponent<Rigidbody2D> ().velocity = Random.insideUnitCircle * 8;
            d.SetParent(transform);
		}
	}

	public void SpawnFigures(int amount){
		for (int i = 0; i < amount; i++) {
			// The integer Random.Range excludes its maximum, so one of the first four figure
			// prefabs is picked.
			Transform d = Instantiate(figurePrefabs[Random.Range(0,4)]);

            // Each figure gets a z of 0.02 times its index, which stacks figures at distinct
            // depths.
            d.localPosition = new Vector3(0,0,0.02f*i);
            d.GetComponent<Rigidbody2D>().velocity = Random.insideUnitCircle * 8;
            d.GetComponent<Rigidbody2D>().angularVelocity = Random.Range(-20,20);
            d.SetParent(transform);
        }
    }

	//Destroy circles present in the scene
	public void Clear () {
		foreach(Transform t in transform){
			Destroy(t.gameObject);
		}
	}


	//Spawn dots at the bottom of the screen for the game win effect
	public void SpawnFinalDots (int number) {
		for (int i = 0; i < number; i++) {
			Transform d = Instantiate(finalDotPrefab);
			Vector3 p = Random.insideUnitCircle;
			d.position = p * 2f;
			// The velocity points away from the centre and scales with the start offset, which is
			// at most 2 units, for a speed of up to 10, plus a random jitter of up to 2.
			d.GetComponent<Rigidbody2D> ().velocity = p * 10f + (Vector3) Random.insideUnitCircle * 2f;
			d.SetParent(transform);
		}
	}
}
