using UnityEngine;

/// <summary>
/// Plays the clip when buttonName is pressed and cuts it off after one second.
/// </summary>
public class PlaySound : MonoBehaviour
{
    public string buttonName;
    public AudioClip audioClip;
    private AudioSource audioSource;

    private float startAt;

    // Use this for initialization
    void Start()
    {
        audioSource = base.gameObject.GetComponent<AudioSource>();
        audioSource.clip = audioClip;
        // Starting the clock here keeps the first-frame check from measuring against zero.
        startAt = Time.realtimeSinceStartup;

    }

    // Sound is stopping after a second.
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(buttonName))
        {
            print(buttonName);
            audioSource.Play();
            // Restarting the clock on every press gives each play its own full second.
            startAt = Time.realtimeSinceStartup;
        }

        // Uses real time, so the cutoff is unaffected by Time.timeScale.
        if ((Time.realtimeSinceStartup - startAt > 1) && audioSource.isPlaying)
        {
            audioSource.Stop();
        }
    }
}
