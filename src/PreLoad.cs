using UnityEngine;
using UnityEngine.SceneManagement;

public class PreLoad : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Skips straight to build index 1, which menus treat as home.
        SceneManager.LoadScene(1);
    }
}
