// The start: plays one short session in the scene through the phone's input, printing each step.
using System.Linq;
using UnityEngine;

static class Program
{
    /// <summary>
    /// Built once in Main and read by Report on every printed step.
    /// </summary>
    static Scene scene;

    static void Main()
    {
        scene = new Scene();
        // Set after new Scene(), because the scene's constructor clears the host, which resets
        // compass, location and acceleration to defaults.
        Input.compass.trueHeading = 30;
        Input.acceleration = new Vector3(0.2f, -0.6f, -0.7f);
        Input.location.isEnabledByUser = true;
        Input.location.lastData = new LocationInfo { latitude = 0.0012f, longitude = 0.0008f };
        // While no frame rate is set, each frame adds 1/60 s to Time.time, so this runs about 60
        // frames, and the first of them wakes and starts every script.
        Host.RunSeconds(1);
        Report("started; taps are ignored for 3 s");
        Scene.Tap(scene.switchOnOff);
        Report("tapped the power switch early");
        // A tap takes two frames, so the clock reads about 1.03 s before this wait and about 3.53
        // s after it.
        Host.RunSeconds(2.5f);
        Scene.Tap(scene.switchOnOff);
        Host.RunSeconds(1);
        Report("tapped the power switch");
        Scene.Tap(scene.switchAlpha);
        Scene.Tap(scene.switchBeta);
        Report("tapped alpha and beta");
        while (!scene.plato.transform.Cast<Transform>().Any(ufo => ufo.gameObject.activeSelf)) Host.Frame();
        Report("a UFO appeared");

        // Drags the field until the UFO stands 0.3 units from the device, in the world's turn.
        Vector3 ufo = scene.plato.transform.GetChild(0).position;
        // The point 0.3 along the UFO's direction, minus the UFO, gives the shift the field needs,
        // turned into the world's own axes and scaled by 50 for screen units. For example, a UFO
        // at (0, 0, 1.5) gives (0, 0, 0.3) - (0, 0, 1.5) = (0, 0, -1.2), times 50 is (0, 0, -60).
        // A UFO already within 0.3 gives no shift.
        Vector3 move = Quaternion.Inverse(scene.centerWorld.transform.rotation) * (ufo * (0.3f / System.Math.Max(ufo.magnitude, 0.3f)) - ufo) * 50;
        // The world's local x becomes screen x and its local z becomes screen y.
        Scene.Drag(new Vector3(move.x, move.z, 0), 30);
        Report("dragged the field toward the device");
        // Waits up to 300 frames, 5 s at 1/60 s each, for an artefact panel to become active.
        for (int frame = 0; frame < 300 && randartefact.viewElementsGUI() == 0; frame++) Host.Frame();
        Report("the pulse caught the UFO");
        // Screen point (700, 100) lies 5 units right of the camera's centre, beyond every key, so
        // it only counts as a tap that hides the artefact.
        Scene.Tap(new Vector3(700, 100, 0));
        Report("tapped the artefact away");
        Scene.Tap(scene.switchOnOff);
        Host.RunSeconds(1);
        Report("turned the device off");
    }

    static void Report(string step)
    {
        var ufos = scene.plato.transform.Cast<Transform>().Where(ufo => ufo.gameObject.activeSelf).Select(ufo => ufo.position);
        // Atan2(-y, z) of the screen's turned forward axis is its tilt about x, 0 when it faces
        // +z.
        Vector3 screen = scene.ecran.transform.localRotation * Vector3.forward;
        System.Console.WriteLine($"t={Time.time:F2}s {step}\n  lamps power/regim/Am/x: {Lamp(scene.indikator)}{Lamp(scene.indicatorRegim)}" +
            $"{Lamp(scene.indicatorAm)}{Lamp(scene.indicatorX)}; screen {Mathf.Atan2(-screen.y, screen.z) * Mathf.Rad2Deg:F0} deg; " +
            $"pulse {scene.impulse.GetComponent<SphereCollider>().radius:F1}; detector {scene.detector.activeSelf}, " +
            $"arrow {scene.detector.transform.localEulerAngles.y:F0} deg, marker {scene.detector.transform.GetChild(0).gameObject.activeSelf}\n" +
            $"  field {scene.plato.activeSelf}, UFOs [{string.Join(" ", ufos)}]; artefacts {randartefact.viewElementsGUI()}; " +
            $"vibrations {Handheld.vibrations}; compass \"{scene.statusText.text}\"; GPS \"{scene.coordinat.text}\" " +
            $"{TestLocationService.connection()}, map {scene.map.transform.GetChild(0).localPosition}");
    }

    static string Lamp(GameObject lamp) => Scene.Lit(lamp) ? "+" : "-";
}
