/*
 * Runs each example scene through Program.BuildScene and Program.Frame and checks the agent's
 * observations, reward, episodes, position and velocity, PlaySound's output and the quit request.
 * Each test builds a fresh scene, but Input, AudioSource.playing and Application.quitRequested are
 * static and are not reset: a key held in one test's last frame is no new press in the next, a
 * source left playing feeds later spectra, and after EscapeQuits quitRequested stays true.
 */
using UnityEngine;
using Xunit;

// One class, as the tests share the engine's static state.
public class SceneTests
{
    [Fact]
    public void RollerRewardsTheTargetAndPunishesAFall() {
        List<GameObject> objects = Program.BuildScene("roller");
        RollerAgent agent = objects[1].GetComponent<RollerAgent>();
        // Out of any target's reach; an episode begun standing moves only the target.
        agent.transform.position = new Vector3(9, 0.5f, 0);
        Program.Frame(objects, "");
        Vector3 target = agent.Target.position;
        Assert.Equal(8, agent.observations.Count);
        Assert.InRange(target.x, -4, 4);
        Assert.Equal(9, agent.transform.position.x);

        // Reached at 1.414 apart.
        agent.transform.position = new Vector3(target.x + 1, 0.5f, target.z + 1);
        Program.Frame(objects, "");
        Assert.Equal((1f, 1), (agent.reward, agent.completedEpisodes));
        agent.transform.position = new Vector3(9, 0.5f, 0);
        Program.Frame(objects, "");
        Assert.NotEqual(target.x, agent.Target.position.x);

        // A fall on the target wins, and ends one episode.
        agent.transform.position = new Vector3(agent.Target.position.x, -1, agent.Target.position.z);
        Program.Frame(objects, "");
        Assert.Equal((-0.1f, 2), (agent.reward, agent.completedEpisodes));
        Program.Frame(objects, "");
        Assert.Equal("(0.00, 0.50, 0.00)", agent.transform.position.ToString());
    }

    [Fact]
    public void CameraDrivesAlongItsHeadingAndTurns() {
        List<GameObject> objects = Program.BuildScene("camera");
        CameraAgent agent = objects[1].GetComponent<CameraAgent>();
        Program.Frame(objects, "Vertical=1");
        Program.Frame(objects, "Horizontal=1");
        Program.Frame(objects, "Vertical=1");
        Assert.Equal(9, agent.observations.Count);
        Assert.Equal(4, agent.rigidbody.velocity.z, 0.01);
        // A positive x velocity shows the turn changed the heading, since the stub maps local z
        // onto (sin heading, 0, cos heading).
        Assert.InRange(agent.rigidbody.velocity.x, 0.01, 1);

        agent.transform.position = new Vector3(6, -1, 0);
        Program.Frame(objects, "");
        Program.Frame(objects, "");
        // After two frames one episode has ended and the next has begun, putting the agent back at
        // (0, 0.5, 0).
        Assert.Equal(1, agent.completedEpisodes);
        Assert.Equal("(0.00, 0.50, 0.00)", agent.transform.position.ToString());
    }

    [Fact]
    public void SoundAgentHearsLeftChannelFirst() {
        List<GameObject> objects = Program.BuildScene("sound");
        SoundAgent agent = objects[1].GetComponent<SoundAgent>();
        Program.Frame(objects, "");
        // Nothing plays before the first press, so all 256 values, 128 bins per channel, are zero.
        Assert.Equal(new float[256], agent.observations);
        Program.Frame(objects, "space");
        objects[2].GetComponent<AudioSource>().Stop();
        // 256 samples at 11025 Hz: the left tone (440 Hz) peaks in bin 10, the right (880 Hz) in 20.
        List<float> left = agent.observations.Take(128).ToList(), right = agent.observations.Skip(128).ToList();
        // Bins are 11025 / 256 ≈ 43.1 Hz wide, so 440 Hz falls at 10.2 and 880 Hz at 20.4, nearest
        // bins 10 and 20.
        Assert.Equal((10, 20), (left.IndexOf(left.Max()), right.IndexOf(right.Max())));
    }

    [Fact]
    public void PlaySoundPlaysOnPressAndStopsAfterASecond() {
        List<GameObject> objects = Program.BuildScene("sound");
        AudioSource source = objects[2].GetComponent<AudioSource>();
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Program.Frame(objects, "space");
        Program.Frame(objects, "space");
        Console.SetOut(console);
        // One line although space is sent twice: in the second frame it is held, and SetFrame
        // counts as pressed only keys not held before.
        Assert.Equal("space" + Environment.NewLine, output.ToString());
        Assert.True(source.isPlaying);
        // The stub's Time has no frame clock, only real time, so the wait has to be slept.
        Thread.Sleep(1100);
        // Space is still held from the frame before, so this is no new press; the source stops by
        // elapsed time.
        Program.Frame(objects, "space");
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void EscapeQuits() {
        List<GameObject> objects = Program.BuildScene("camera");
        Program.Frame(objects, "");
        Assert.False(Application.quitRequested);
        Program.Frame(objects, "escape");
        Assert.True(Application.quitRequested);
    }
}
