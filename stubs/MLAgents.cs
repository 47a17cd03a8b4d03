// A small replacement for ML-Agents: no trainer runs, so an agent acts by its Heuristic(), as in
// heuristic mode, at one decision step a frame.
using System.Collections.Generic;
using UnityEngine;

namespace MLAgents.Sensors
{
    public class VectorSensor {
        public readonly List<float> observations = new List<float>();
        public void AddObservation(float observation) => observations.Add(observation);
        public void AddObservation(Vector3 observation) => observations.AddRange(new[] { observation.x, observation.y, observation.z });
    }
}

namespace MLAgents
{
    using MLAgents.Sensors;

    public class Agent : MonoBehaviour {
        bool episodeRunning;
        public float reward { get; private set; }
        public int completedEpisodes { get; private set; }
        public List<float> observations { get; private set; }

        public virtual void OnEpisodeBegin() { }
        public virtual void CollectObservations(VectorSensor sensor) { }
        public virtual void OnActionReceived(float[] vectorAction) { }
        public virtual float[] Heuristic() => new float[0];

        /// <summary>
        /// Only the last value is kept and DecisionStep clears it; ML-Agents' SetReward also adds
        /// the change to the episode's cumulative reward.
        /// </summary>
        public void SetReward(float reward) => this.reward = reward;

        public void EndEpisode() {
            if (episodeRunning) completedEpisodes++;
            episodeRunning = false;
        }

        public void DecisionStep() {
            reward = 0;
            if (!episodeRunning) {
                episodeRunning = true;
                OnEpisodeBegin();
            }
            VectorSensor sensor = new VectorSensor();
            CollectObservations(sensor);
            observations = sensor.observations;
            OnActionReceived(Heuristic());
        }
    }
}
