using UnityEngine;

public class SE : MonoBehaviour {

	public static AudioSource[] audioSources;

	// Use this for initialization
	void Start () {
		// Other scripts reach these shared sources by index once Start has run.
		audioSources = GetComponents<AudioSource>();
	}

}
