/*
 * Checks the map under the location service. With a connection, the map moves and turns with the
 * heading. Without one, a reason is printed and the coordinate label shows the no-connection text.
 */
using UnityEngine;
using Xunit;

public class LocationTests
{
    readonly Scene scene = new Scene();

    [Fact]
    public void ConnectedServiceMovesTheMapAndTurnsWithTheHeading()
    {
        Input.location.isEnabledByUser = true;
        Input.location.lastData = new LocationInfo { latitude = 0.001f, longitude = 0.002f };
        Input.compass.trueHeading = 30;
        scene.map.GetComponent<TestLocationService>().testvector = new Vector3(0, 10, 0);
        var map = scene.map.transform.GetChild(0);
        map.localPosition = new Vector3(0, 0.5f, 0);
        Host.Frame();
        Assert.True(TestLocationService.connection());
        Check.Near(340, scene.map.transform.eulerAngles.y);
        Host.RunSeconds(3);
        // After 3 s the map's inner child has moved from (0,0.5,0) to (5,0.5,10), keeping its
        // height.
        Check.Near(new Vector3(5, 0.5f, 10), map.localPosition);
    }

    [Theory]
    [InlineData(false, LocationServiceStatus.Stopped, "")]
    [InlineData(true, LocationServiceStatus.Initializing, "Timed out")]
    [InlineData(true, LocationServiceStatus.Failed, "Unable to determine device location")]
    public void UnreachableServiceAlerts(bool enabledByUser, LocationServiceStatus status, string printed)
    {
        var console = System.Console.Out;
        var output = new System.IO.StringWriter();
        // Console output is captured so the printed reason can be checked. It is restored before
        // the asserts, so a failing assert does not leave the console redirected.
        System.Console.SetOut(output);
        Input.location.isEnabledByUser = enabledByUser;
        Input.location.status = status;
        Host.RunSeconds(21);
        System.Console.SetOut(console);
        Assert.Contains(printed, output.ToString());
        Assert.Equal("Нет GPS подключения...", scene.coordinat.text);
        Assert.False(TestLocationService.connection());
    }
}
