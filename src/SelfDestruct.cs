using UnityEngine;

public class SelfDestruct : MonoBehaviour
{
	public float lifetime = 0.5f;

	// Use this for initialization
	void Start ()
	{
		// Destroys this object after the lifetime in seconds.
		Destroy(gameObject, lifetime);
	}
}
