/*
 * Checks how UFOs are spawned on the field, kept hidden, shown, marked, removed and pointed at by
 * the detector arrow, and how the chosen detector sets the UFO limit. Tests set maxNLO on the
 * NLOController to control how many UFOs exist, place UFOs by hand and step frames with Host.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FieldTests
{
    readonly Scene scene = new Scene();
    Transform field => scene.plato.transform;
    GameObject marker => scene.detector.transform.GetChild(0).gameObject;

    [Fact]
    public void UfosAppearHiddenOnTheFieldAndShowFiveSecondsLater()
    {
        Host.Frame();
        scene.centerWorld.GetComponent<NLOController>().maxNLO = 40;
        // One UFO appears per frame: the first frame and 39 more give the 40 checked below.
        Host.Run(39);
        Assert.Equal(40, field.childCount);
        foreach (Transform ufo in field)
            foreach (float at in new[] { ufo.position.x, ufo.position.z })
            {
                Assert.InRange(at, -1, 2);
                // Coordinates lie on a 0.1 grid: multiplied by ten, they are whole numbers.
                Check.Near(Mathf.RoundToInt(at * 10), at * 10, 0.001f);
            }
        // UFOs stay hidden for about 5 s after they appear: all are still hidden at 4.2 s and all
        // are shown a second later.
        Host.RunSeconds(4.2f);
        Assert.All(field.Cast<Transform>(), ufo => Assert.False(ufo.gameObject.activeSelf));
        Host.RunSeconds(1);
        Assert.All(field.Cast<Transform>(), ufo => Assert.True(ufo.gameObject.activeSelf));
    }

    [Fact]
    public void UfoMarksTouchingTheLcdPlaneAndLeavesPastThreeUnits()
    {
        scene.plato.SetActive(true);
        Host.RunSeconds(5.1f);
        var ufo = field.GetChild(0);
        var activepoint = ufo.GetChild(0).gameObject;
        ufo.position = new Vector3(0.5f, 0, 0);
        Host.Run(2);
        Assert.True(activepoint.activeSelf);
        ufo.position = new Vector3(2, 0, 0);
        Host.Frame();
        // Moving the UFO out to 2 units hides its point within one frame.
        Assert.False(activepoint.activeSelf);
        ufo.position = new Vector3(0.5f, 0, 0);
        Host.Run(2);
        scene.plato.SetActive(false);
        // Deactivating the field also hides the point.
        Assert.False(activepoint.activeSelf);

        scene.plato.SetActive(true);
        ufo.position = new Vector3(3.1f, 0, 0);
        Host.Run(2);
        Assert.False(ufo);
        // Past 3 units the UFO is destroyed, and the field is brought back to one UFO.
        Assert.Equal(1, field.childCount);
    }

    [Fact]
    public void DetectorArrowTurnsToTheNearestShownUfo()
    {
        Host.Frame();
        var ufo = field.GetChild(0);
        ufo.position = new Vector3(1, 0, 1.8f);
        Host.Frame();
        // The arrow marker waits until the UFO is shown.
        Assert.False(marker.activeSelf);
        Host.RunSeconds(5);
        Assert.True(marker.activeSelf);
        // 29 degrees rounds down to 15, plus 180.
        Check.Near(195, scene.detector.transform.localEulerAngles.y);

        scene.centerWorld.GetComponent<NLOController>().maxNLO = 0;
        // With maxNLO at 0 no replacement spawns, so the field is left empty and the marker hides.
        Object.Destroy(ufo.gameObject);
        Host.Run(2);
        Assert.False(marker.activeSelf);
    }

    [Fact]
    public void EqualDistancesGiveTheArrowToTheLaterUfo()
    {
        Host.Frame();
        scene.centerWorld.GetComponent<NLOController>().maxNLO = 2;
        Host.Frame();
        field.GetChild(0).position = new Vector3(1, 0, 0);
        field.GetChild(1).position = new Vector3(0, 0, 1);
        Host.Frame();
        // Both UFOs are 1 unit away. The later child, at (0,0,1), gives 0 plus 180; the earlier
        // one, at (1,0,0), would give 270.
        Check.Near(180, scene.detector.transform.localEulerAngles.y);
    }

    [Fact]
    public void SelectDetectorCircleTurnsToTheNextDetector()
    {
        var nloController = scene.centerWorld.GetComponent<NLOController>();
        var select = scene.centerWorld.GetComponent<SelectDetectorController>();
        nloController.maxNLO = 9;
        Host.Frame();
        // The first detector forces the limit to 1, whatever was set before.
        Assert.Equal(1, nloController.maxNLO);
        select.selectDetectorCircle();
        select.selectDetectorCircle();
        // Two selections reach the third detector, which sets the limit to 5; a third selection
        // wraps back to the first detector and a limit of 1.
        Assert.Equal(new[] { false, false, true }, select.DetectorsList.Select(detector => detector.activeSelf));
        Assert.Equal(5, nloController.maxNLO);
        select.selectDetectorCircle();
        Assert.Equal(new[] { true, false, false }, select.DetectorsList.Select(detector => detector.activeSelf));
        Assert.Equal(1, nloController.maxNLO);
    }

    [Fact]
    public void SvarogKeepsFiveUfos()
    {
        scene.blink.SetActive(false);
        scene.svarog.SetActive(true);
        Host.Run(10);
        Assert.Equal(5, field.childCount);
    }
}
