// Does the engine's part: builds and starts a scene, then runs one frame for each line of input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using MLAgents;
using UnityEngine;

/// <summary>
/// Builds one of three named scenes and then steps it one frame per line of text, doing by hand
/// what the engine's loop would do. BuildScene puts an object holding EndGame at index 0 and the
/// agent's body at index 1, followed by the roller's target or the sound cube; Main and the tests
/// find the agent at index 1. Frame turns the line into keys and axes for Input, sends Update to
/// every object, runs each agent's decision step and then moves every Rigidbody.
/// </summary>
public static class Program
{
    public static List<GameObject> BuildScene(string scene) {
        List<GameObject> objects = new List<GameObject> { new GameObject() };
        objects[0].AddComponent<EndGame>();
        if (scene == "roller") {
            GameObject target = new GameObject();
            AddBody<RollerAgent>(objects).Target = target.transform;
            objects.Add(target);
        } else if (scene == "camera") {
            AddBody<CameraAgent>(objects);
        } else if (scene == "sound") {
            GameObject cube = new GameObject();
            cube.AddComponent<AudioSource>();
            PlaySound playSound = cube.AddComponent<PlaySound>();
            playSound.buttonName = "space";
            // Two seconds at 11025 Hz: 440 Hz on the left channel, 880 Hz on the right.
            float[][] samples = { new float[22050], new float[22050] };
            for (int i = 0; i < 22050; i++) {
                samples[0][i] = MathF.Sin(2 * MathF.PI * 440 * i / 11025);
                samples[1][i] = MathF.Sin(2 * MathF.PI * 880 * i / 11025);
            }
            playSound.audioClip = new AudioClip(samples);
            AddBody<SoundAgent>(objects).soundCubes = new[] { cube.transform };
            objects.Add(cube);
        } else {
            // An unknown name, or null when no argument is given, yields null, which Main reports
            // as a usage error.
            return null;
        }
        // Start is sent only once every object exists and Target or soundCubes are set, so each
        // Start already sees them.
        foreach (GameObject o in objects) o.SendMessage("Start");
        return objects;
    }

    static T AddBody<T>(List<GameObject> objects) where T : Agent, new() {
        GameObject body = new GameObject();
        body.AddComponent<Rigidbody>();
        body.transform.position = new Vector3(0, 0.5f, 0);
        objects.Add(body);
        return body.AddComponent<T>();
    }

    public static void Frame(List<GameObject> objects, string line) {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Words with '=' become axes and the rest keys: "space Horizontal=-0.5" gives key space
        // and axis Horizontal -0.5. A repeated axis name makes ToDictionary throw, as does a value
        // float.Parse can't read.
        Dictionary<string, float> axes = words.Where(w => w.Contains('=')).Select(w => w.Split('='))
            .ToDictionary(pair => pair[0], pair => float.Parse(pair[1], CultureInfo.InvariantCulture));
        Input.SetFrame(words.Where(w => !w.Contains('=')), axes);
        // Update reaches every object before any agent decides, and bodies move last, so velocity
        // changed during a decision step takes effect in the same frame.
        foreach (GameObject o in objects) o.SendMessage("Update");
        foreach (GameObject o in objects) o.GetComponent<Agent>()?.DecisionStep();
        foreach (Rigidbody body in objects.Select(o => o.GetComponent<Rigidbody>()).Where(b => b != null)) {
            // Past the edge of the 10 by 10 floor a body falls.
            Vector3 position = body.transform.position;
            // Each frame off the floor adds 9.81 × 0.02 ≈ 0.196 of downward speed.
            if (Math.Abs(position.x) > 5 || Math.Abs(position.z) > 5) body.AddForce(new Vector3(0, -9.81f, 0));
            // A plain Euler step: a velocity of 4 along z moves the body 0.08 a frame.
            body.transform.position = position + body.velocity * Time.fixedDeltaTime;
            body.transform.heading += body.angularVelocity.y * Time.fixedDeltaTime;
        }
    }

    public static int Main(string[] args) {
        List<GameObject> objects = BuildScene(args.FirstOrDefault());
        if (objects == null) {
            Console.Error.WriteLine("usage: Example roller|camera|sound");
            return 1;
        }
        Agent agent = objects[1].GetComponent<Agent>();
        float startedAt = Time.realtimeSinceStartup;
        string line;
        // quitRequested is checked before the next line is read, so a quit set during a frame ends
        // the run after that frame's output.
        for (int frame = 1; !Application.quitRequested && (line = Console.ReadLine()) != null; frame++) {
            Frame(objects, line);
            Console.WriteLine($"{frame} position {agent.transform.position} reward {agent.reward:0.00} episodes {agent.completedEpisodes} observations "
                + string.Join(" ", agent.observations.Select(o => o.ToString("0.###"))));
            // 50 frames a second of real time.
            Thread.Sleep(Math.Max(0, (int)((startedAt + frame * Time.fixedDeltaTime - Time.realtimeSinceStartup) * 1000)));
        }
        return 0;
    }
}
