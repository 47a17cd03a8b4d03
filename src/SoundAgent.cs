/*
 * Steers an agent with forward-force and turning actions, but observes only audio: 128 spectrum
 * bins from each of AudioListener channels 0 and 1, for 256 values. Every step sets a reward drawn
 * between -1 and 1, and falling below y = 0 ends the episode.
 */
using UnityEngine;
using MLAgents;
using MLAgents.Sensors;

public class SoundAgent : Agent
{
    public float speed = 10;
    public Rigidbody rigidbody;
    /// <summary>
    /// GetSpectrumData needs a power-of-two length between 64 and 8192.
    /// </summary>
    private float[] spectrumRight = new float[128];
    private float[] spectrumLeft = new float[128];
    public Transform[] soundCubes;
    public float soundScale;
    void Start () {
        this.rigidbody = GetComponent<Rigidbody>();
    }
    public override void OnEpisodeBegin() {
        if (this.transform.position.y < 0) {
            this.rigidbody.velocity = Vector3.zero;
            this.rigidbody.angularVelocity = Vector3.zero;
            this.transform.position = new Vector3(0, 0.5f, 0);
        }

    }

    public override void CollectObservations(VectorSensor sensor) {
        AddSoundObservations(sensor);
    }

    void AddSoundObservations(VectorSensor sensor) {
        AudioListener.GetSpectrumData(spectrumLeft, 0, FFTWindow.BlackmanHarris);
        AudioListener.GetSpectrumData(spectrumRight, 1, FFTWindow.BlackmanHarris);

        // A single loop covers both arrays: i from 0 to 127 reads spectrumLeft, and i from 128 to
        // 255 reads spectrumRight at i - 128.
        for (int i = 0; i < spectrumLeft.Length + spectrumRight.Length; ++i) {
            if (i < spectrumLeft.Length) {
                sensor.AddObservation(spectrumLeft[i]);
            } else {
                sensor.AddObservation(spectrumRight[i - spectrumLeft.Length]);
            }
        }

        // Draws both spectra in the scene view as log magnitude plus 10 at z = 2, one x unit per
        // bin, with each segment lasting 0.2 s.
        for (int i = 1; i < spectrumLeft.Length - 1; ++i) {
            Debug.DrawLine(new Vector3(i - 1, Mathf.Log(spectrumLeft[i-1]) + 10f, 2), new Vector3(i, Mathf.Log(spectrumLeft[i]) + 10, 2), Color.cyan, 0.2f);
            Debug.DrawLine(new Vector3(i - 1, Mathf.Log(spectrumRight[i-1]) + 10f, 2), new Vector3(i, Mathf.Log(spectrumRight[i]) + 10, 2), Color.white, 0.2f);
        }
    }

    public override void OnActionReceived(float[] vectorAction) {
        Vector3 forward_vec = new Vector3();
        forward_vec.z = vectorAction[0];
        rigidbody.AddRelativeForce(forward_vec * speed);

        Vector3 turn_vec = new Vector3();
        turn_vec.y = vectorAction[1];
        rigidbody.AddRelativeTorque(turn_vec * speed);
        this.SetReward(Random.Range(-1f, 1f));
        if (this.transform.position.y < 0) {
            this.EndEpisode();
        }
    }

    public override float[] Heuristic() {
        return new float[] { Input.GetAxis("Vertical"), Input.GetAxis("Horizontal")};
    }
}
