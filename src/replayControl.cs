using UnityEngine;

public class replayControl : MonoBehaviour {
    bool enable;

	// Use this for initialization
	void Start () {
        
		    
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Mouse0)) {
            UnityEngine.SceneManagement.SceneManager.LoadScene("main");
        }

    }



    public static void Visiable(bool visiable) {
        if (visiable) {
			
        } else {
            
        }
    }

}
