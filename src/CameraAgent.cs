/*
 * Moves a Rigidbody agent with two continuous actions: the first pushes it along its own forward
 * axis and the second turns it about its vertical axis, both scaled by speed. It observes nine
 * values: position, velocity and angular velocity. Falling below y = 0 ends the episode, and the
 * next episode restarts it at rest at (0, 0.5, 0).
 */
using UnityEngine;
using MLAgents;
using MLAgents.Sensors;

public class CameraAgent : Agent
{
    public Rigidbody rigidbody;
    public float speed = 100;
    void Start () {
        rigidbody = GetComponent<Rigidbody>();
    }
    public override void OnEpisodeBegin() {
        if (this.transform.position.y < 0) {
            this.rigidbody.velocity = Vector3.zero;
            this.rigidbody.angularVelocity = Vector3.zero;
            this.transform.position = new Vector3(0, 0.5f, 0);
        }

    }

    public override void CollectObservations(VectorSensor sensor) {
        sensor.AddObservation(this.transform.position);
        sensor.AddObservation(rigidbody.velocity);
        sensor.AddObservation(rigidbody.angularVelocity);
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
        // The Vertical axis drives and the Horizontal axis turns, which matches the action order.
        return new float[] { Input.GetAxis("Vertical"), Input.GetAxis("Horizontal")};
    }

}
