/*
 * Trains a rolling ball to reach a target placed at random on the floor, resetting the ball only
 * after it has fallen. The policy sees eight values and pushes the ball with world-space force on
 * x and z. Coming within 1.42 units in the horizontal plane earns 1, falling off earns -0.1, and
 * either one ends the episode.
 */
using UnityEngine;
using MLAgents;
using MLAgents.Sensors;

public class RollerAgent : Agent
{
    public float speed = 10;
    private Rigidbody rigidbody;
    public Transform Target;
    // Start is called before the first frame update
    void Start()
    {
        rigidbody = GetComponent<Rigidbody>();
    }

    public override void OnEpisodeBegin() {
        if (this.transform.position.y < 0) {
            this.rigidbody.angularVelocity = Vector3.zero;
            this.rigidbody.velocity = Vector3.zero;
            this.transform.position = new Vector3(0, 0.5f, 0);
        }

        // Each coordinate is Random.value * 8 - 4, so the target lands within [-4, 4] on x and z.
        Target.position = new Vector3(Random.value * 8 - 4, -0.2f, Random.value * 8 - 4);
    }

    public override void CollectObservations(VectorSensor sensor) {
        sensor.AddObservation(Target.position);
        sensor.AddObservation(this.transform.position);

        sensor.AddObservation(rigidbody.velocity.x);
        sensor.AddObservation(rigidbody.velocity.z);
    }

    public override void OnActionReceived(float[] vectorAction) {
        Vector3 controlSignal = Vector3.zero;
        controlSignal.x = vectorAction[0];
        controlSignal.z = vectorAction[1];
        rigidbody.AddForce(controlSignal * speed);

        // Height is ignored here. For example, a ball at (1, 0.5, 1) and a target at (0, -0.2, 0)
        // are sqrt(2) ≈ 1.414 apart, which is just inside 1.42.
        float distanceToTarget = Mathf.Sqrt(Mathf.Pow(this.transform.position.x - Target.position.x, 2) + Mathf.Pow(this.transform.position.z - Target.position.z, 2));

        if (distanceToTarget < 1.42f) {
            this.SetReward(1.0f);
            this.EndEpisode();
        }

        if (this.transform.position.y < 0) {
            this.SetReward(-0.1f);
            this.EndEpisode();
        }
    }

    public override float[] Heuristic() {
        return new float[] {Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")};
    }
}
