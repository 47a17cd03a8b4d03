using UnityEngine;

public class EndGame : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // GetKey fires on every frame the key is held, not only on the press.
        if (Input.GetKey("escape"))
        {
            Application.Quit();
        }
    }
}
