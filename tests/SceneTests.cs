/*
 * Holds shared assertion helpers and checks the smaller scene parts: the ad event hub, frame rate,
 * camera, background, compass, accelerometer, magnetometer and sonar ring. Check compares floats,
 * vectors and rotations within a tolerance, and the tests pair it with frames run through Host.
 */
using UnityEngine;
using Xunit;

// The engine's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Check
{
    /// <summary>
    /// Passes when actual is within 0.01 of expected by default, with both ends included.
    /// </summary>
    public static void Near(float expected, float actual, float within = 0.01f) => Assert.InRange(actual, expected - within, expected + within);
    public static void Near(Vector3 expected, Vector3 actual, float within = 0.01f) => Assert.InRange(Vector3.Distance(expected, actual), 0, within);

    /// <summary>
    /// q and -q are the same rotation, so two unit quaternions match exactly when the absolute
    /// value of their dot product is near 1.
    /// </summary>
    public static void Same(Quaternion expected, Quaternion actual) =>
        Assert.InRange(System.Math.Abs(expected.x * actual.x + expected.y * actual.y + expected.z * actual.z + expected.w * actual.w), 0.9999f, 1.0001f);
}

public class SceneTests
{
    [Fact]
    public void AdEventsReachTheirSubscribersAndNoneIsFine()
    {
        int shown = 0, ended = 0;
        GameEventManagerVT.GameEventVT onShow = () => shown++, onEnd = () => ended++;
        // Triggering with no subscriber must not throw.
        GameEventManagerVT.TriggerGameReklama();
        GameEventManagerVT.GameReklama += onShow;
        GameEventManagerVT.GameReklamaEnd += onEnd;
        GameEventManagerVT.TriggerGameReklama();
        GameEventManagerVT.TriggerGameReklamaEnd();
        GameEventManagerVT.GameReklama -= onShow;
        GameEventManagerVT.GameReklamaEnd -= onEnd;
        // Fired after unsubscribing, this adds nothing, so each count stays at 1.
        GameEventManagerVT.TriggerGameReklamaEnd();
        Assert.Equal((1, 1), (shown, ended));
    }

    [Fact]
    public void FpsActionSetsTheFrameRate()
    {
        var scene = new Scene();
        scene.camera.GetComponent<FPSAction>().fps = 30;
        Host.Run(30);
        Assert.Equal(30, Application.targetFrameRate);
        // 30 frames at a 30 fps target add up to one second, so each frame advances time by 1/fps.
        Check.Near(1, Time.time);
    }

    [Fact]
    public void CameraFollowsItsPointAndLooksAtTheDevice()
    {
        var scene = new Scene();
        var point = scene.camera.GetComponent<CameraController>().movecamera.transform;
        point.position = new Vector3(2, 3, -2);
        Host.RunSeconds(3);
        Check.Near(point.position, scene.camera.transform.position);
        // The expected look direction is (device − point) divided by the point's own length, which
        // is the unit direction when the device sits at the origin.
        Check.Near(scene.camera.transform.rotation * Vector3.forward, (scene.blink.transform.position - point.position) / point.position.magnitude);
    }

    [Fact]
    public void BackgroundShowsThePhoneCamera()
    {
        var scene = new Scene();
        Host.Frame();
        var controller = scene.background.GetComponent<backgroundController>();
        var picture = Assert.IsType<WebCamTexture>(controller.backtextureandroid.GetComponent<Renderer>().material.mainTexture);
        Assert.True(picture.isPlaying);
        Assert.False(controller.backtextureios.activeSelf);
    }

    [Fact]
    public void CompasWorldTurnsAgainstTheHeading()
    {
        var scene = new Scene();
        Input.compass.trueHeading = 40;
        Host.Frame();
        // The world turns against the heading: 360 − 40 = 320.
        Check.Near(320, scene.centerWorld.transform.eulerAngles.y);
    }

    [Fact]
    public void AccelerometerTurnsWithTiltAndHeading()
    {
        var scene = new Scene();
        Input.acceleration = new Vector3(0.3f, -0.5f, -0.8f);
        Input.compass.trueHeading = 20;
        Host.Frame();
        // Pitch is atan2(z, y) plus 90. Roll is minus atan2(x, length of (y, z)), where 0.89 =
        // 0.5² + 0.8². The heading is then subtracted from the roll.
        float x = Mathf.Atan2(-0.8f, -0.5f) * Mathf.Rad2Deg + 90, z = -Mathf.Atan2(0.3f, Mathf.Sqrt(0.89f)) * Mathf.Rad2Deg;
        Check.Same(Quaternion.Euler(x, 0, z - 20), scene.accelerometer.transform.rotation);
        Assert.Equal("20", scene.statusText.text);

        // The rotation is still applied when there is no status text.
        scene.accelerometer.GetComponent<Accelerometer>().Status_Text = null;
        Input.compass.trueHeading = 50;
        Host.Frame();
        Check.Same(Quaternion.Euler(x, 0, z - 50), scene.accelerometer.transform.rotation);
    }

    [Fact]
    public void MagnetometerEasesTowardTheSidewaysTilt()
    {
        var scene = new Scene();
        Input.acceleration = new Vector3(0.6f, -0.8f, 0);
        float tilt = -Mathf.Atan2(0.6f, 0.8f) * Mathf.Rad2Deg;
        Host.Frame();
        // Euler z comes back in 0..360, so 360 is subtracted to compare it with the negative tilt
        // of about −36.9 degrees.
        float eased = scene.magnetometer.transform.eulerAngles.z - 360;
        // After one frame the angle has moved toward the tilt but has not reached it.
        Assert.InRange(eased, tilt + 1, -1);
        Host.RunSeconds(1);
        Check.Same(Quaternion.Euler(0, 0, tilt), scene.magnetometer.transform.rotation);
    }

    [Fact]
    public void SonarRingGrowsAndRestartsAtFive()
    {
        var scene = new Scene();
        Host.Run(10);
        // 10 frames give 0.5, so the ring grows by 0.05 per frame.
        Check.Near(0.5f, scene.sonarRing.transform.localScale.x);
        float largest = 0;
        while (scene.sonarRing.transform.localScale.x >= largest)
        {
            largest = scene.sonarRing.transform.localScale.x;
            Host.Frame();
        }
        // The last size before the restart is 4.95, which is 99 steps of 0.05; the next frame
        // resets the ring to 0 instead of reaching 5.
        Check.Near(4.95f, largest);
        Assert.Equal(0, scene.sonarRing.transform.localScale.x);
    }
}
