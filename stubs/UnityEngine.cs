// A plain stand-in for the Unity engine: only the members that src/ and example/ call. No renderer,
// no collisions; the host, example/Program.cs, sets the input and runs the frames and physics.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine;

public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3();
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

public struct Color {
    public float r, g, b;
    public static Color cyan => new Color { g = 1, b = 1 };
    public static Color white => new Color { r = 1, g = 1, b = 1 };
}

public static class Mathf {
    public static float Sqrt(float f) => MathF.Sqrt(f);
    public static float Pow(float f, float p) => MathF.Pow(f, p);
    public static float Log(float f) => MathF.Log(f);
}

public static class Random {
    static readonly System.Random random = new System.Random();
    public static float value => (float)random.NextDouble();
    public static float Range(float min, float max) => min + value * (max - min);
}

public enum FFTWindow { BlackmanHarris }

public static class Debug {
    // Nothing renders here.
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
}

public class GameObject {
    readonly List<Component> components = new List<Component>();
    public Transform transform { get; }
    public GameObject() { transform = AddComponent<Transform>(); }

    public T AddComponent<T>() where T : Component, new() {
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() where T : Component => components.Find(c => c is T) as T;

    // Calls the method, public or private, on each component.
    public void SendMessage(string methodName) {
        foreach (Component component in components.ToArray()) {
            // Components without the method are skipped silently; Unity's SendMessage by default
            // requires a receiver and logs an error when none is found.
            component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
        }
    }
}

public class Component {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component {
    public static void print(object message) => Console.WriteLine(message);
}

public class Transform : Component {
    public Vector3 position;
    // Radians about y; local z points along (sin heading, 0, cos heading).
    public float heading;
}

/// <summary>
/// Unlike Unity's Rigidbody, which applies gravity by default, this one applies none; the host adds
/// a downward force off the floor.
/// </summary>
public class Rigidbody : Component {
    public Vector3 velocity, angularVelocity;
    // Mass 1, over one fixed step.
    public void AddForce(Vector3 force) => velocity += force * Time.fixedDeltaTime;
    public void AddRelativeForce(Vector3 force) => AddForce(ToWorld(force));
    public void AddRelativeTorque(Vector3 torque) => angularVelocity += ToWorld(torque) * Time.fixedDeltaTime;

    Vector3 ToWorld(Vector3 local) {
        float cos = MathF.Cos(transform.heading), sin = MathF.Sin(transform.heading);
        return new Vector3(local.x * cos + local.z * sin, local.y, local.z * cos - local.x * sin);
    }
}

public static class Input {
    static HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>();
    static IDictionary<string, float> axes = new Dictionary<string, float>();

    // The host sets each frame's keys held and axes.
    public static void SetFrame(IEnumerable<string> keys, IDictionary<string, float> frameAxes) {
        pressed = new HashSet<string>(keys);
        pressed.ExceptWith(held);
        held = new HashSet<string>(keys);
        axes = frameAxes;
    }

    /// <summary>
    /// An axis not given this frame reads 0 here, where Unity throws for an axis that isn't set up;
    /// values come back as the host gave them, without Unity's keyboard smoothing.
    /// </summary>
    public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
    public static bool GetKey(string name) => held.Contains(name);
    public static bool GetKeyDown(string name) => pressed.Contains(name);
}

public static class Time {
    static readonly Stopwatch clock = Stopwatch.StartNew();
    /// <summary>
    /// Fixed at Unity's default of 0.02 s; in Unity fixedDeltaTime can be set.
    /// </summary>
    public const float fixedDeltaTime = 0.02f;
    public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
}

public static class Application {
    // The host watches this and stops.
    public static bool quitRequested;
    public static void Quit() => quitRequested = true;
}

public class AudioClip {
    // samples[0] is the left channel and samples[1] the right one.
    public readonly float[][] samples;
    public AudioClip(float[][] samples) { this.samples = samples; }
}

public class AudioSource : Component {
    internal static readonly List<AudioSource> playing = new List<AudioSource>();
    public AudioClip clip;
    public bool isPlaying => playing.Contains(this);

    public void Play() {
        if (!isPlaying) playing.Add(this);
    }

    public void Stop() => playing.Remove(this);
}

public static class AudioListener {
    // The magnitude spectrum of the channel of the clips playing, through a Blackman-Harris window: a
    // plain DFT of their first samples, twice as many as bins.
    public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) {
        int n = samples.Length * 2;
        float[] mix = new float[n];
        foreach (AudioSource source in AudioSource.playing) {
            for (int i = 0; i < n; i++) {
                double a = 2 * Math.PI * i / (n - 1);
                mix[i] += source.clip.samples[channel][i] * (float)(0.35875 - 0.48829 * Math.Cos(a) + 0.14128 * Math.Cos(2 * a) - 0.01168 * Math.Cos(3 * a));
            }
        }
        for (int k = 0; k < samples.Length; k++) {
            double re = 0, im = 0;
            for (int i = 0; i < n; i++) {
                re += mix[i] * Math.Cos(2 * Math.PI * k * i / n);
                im -= mix[i] * Math.Sin(2 * Math.PI * k * i / n);
            }
            samples[k] = (float)(Math.Sqrt(re * re + im * im) / n);
        }
    }
}
