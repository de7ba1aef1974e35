// The game's scene, built in code as its Unity scene would hold it: every script of src/ on an
// object, with its public fields set.
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
    /// <summary>
    /// Kept so the example can tap keys, read lamps and inspect the device after each step.
    /// </summary>
    public readonly GameObject camera, background, centerWorld, plato, blink, svarog, impulse,
        ecran, ecranVeres, lightBlink, elementBlink, indikator, lightIndikator, indicatorX, indicatorRegim,
        indicatorAm, switchOnOff, switchAlpha, switchBeta, detector, sonarRing,
        accelerometer, magnetometer, map;
    public readonly GameObject[] effects, panels;
    public readonly Text statusText, coordinat;

    public Scene()
    {
        // Destroys the previous scene's objects, drops its routines and trigger pairs, resets
        // input and sets the clock to 0, so any input must be set after construction.
        Host.Clear();
        var cameraPoint = Make("CameraPoint", null, new Vector3(0, 3, -3));
        camera = Make("Main Camera", null, cameraPoint.transform.position);
        // Camera.main finds the camera by this tag, and Tap projects through it.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var cameraController = camera.AddComponent<CameraController>();
        camera.AddComponent<FPSAction>();

        background = Make("Background");
        var backgroundController = background.AddComponent<backgroundController>();
        backgroundController.backtextureandroid = Make("BackAndroid", background);
        // Only the Android backdrop gets a Renderer.
        backgroundController.backtextureandroid.AddComponent<Renderer>();
        backgroundController.backtextureios = Make("BackIOS", background);

        // The world centre; the field turns with it.
        centerWorld = Make("CenterWorld");
        centerWorld.AddComponent<CompasWorld>();
        var nloController = centerWorld.AddComponent<NLOController>();
        var selectDetector = centerWorld.AddComponent<SelectDetectorController>();
        plato = Make("plato", centerWorld);
        // The field starts inactive, so its children take part in no triggers or updates until a
        // script activates it.
        plato.SetActive(false);
        var prefNLO = Make("NLO");
        prefNLO.tag = "NLO";
        Trigger(prefNLO, 0.1f);
        prefNLO.AddComponent<NLOTrigger>().activepoint = Make("ActivePoint", prefNLO);
        prefNLO.transform.GetChild(0).gameObject.SetActive(false);
        // The prefab is inactive with its ActivePoint child off; Instantiate copies activeSelf, so
        // each copy stays hidden until a script activates it.
        prefNLO.SetActive(false);
        nloController.PrefNLO = prefNLO;
        nloController.plato = plato;

        // The Blink device at the origin, its pulse emitter at its centre.
        blink = Make("Blink");
        var medved = Make("Medved");
        medved.SetActive(false);
        svarog = Make("Svarog");
        svarog.SetActive(false);
        // Blink is first and is the only one of the three left active.
        selectDetector.DetectorsList = new[] { blink, medved, svarog };
        selectDetector.CenterWorldController = centerWorld;
        impulse = Make("Impulse", blink);
        // With radius 0 the pulse touches a UFO only when their centres are closer than the UFO's
        // 0.1, since a trigger pair needs distance below the sum of the radii.
        Trigger(impulse, 0);
        var device = impulse.AddComponent<Impulseblink>();
        var detectorController = impulse.AddComponent<DetectorController>();
        // Each chained assignment fills the device's field and the scene's, so both refer to one
        // object.
        device.ecran = ecran = Make("Ecran", blink, new Vector3(0, 0.5f, 0.5f));
        device.ecranVeres = ecranVeres = Make("EcranVeres", blink);
        device.effect = effects = new[] { Make("Effect1", blink), Make("Effect2", blink) };
        foreach (var effect in effects) effect.AddComponent<ParticleSystem>();
        device.plato = plato;
        device.NLO = prefNLO;
        device.lightblink = lightBlink = Make("LightBlink", blink);
        lightBlink.AddComponent<Light>();
        // Lamp parents to blink, so these calls must come after blink is made.
        device.elementblink = elementBlink = Lamp("ElementBlink");
        device.object_indikator = indikator = Lamp("Indikator");
        device.light_indicator = lightIndikator = Make("LightIndikator", blink);
        lightIndikator.AddComponent<Light>();
        device.indicator_x = indicatorX = Lamp("indicator_x");
        device.indicator_regim = indicatorRegim = Lamp("indicator_regim");
        device.indicator_Am = indicatorAm = Lamp("indicator_Am");
        // The keys sit along x at -1, 0 and 1, one unit in front of the device.
        device.switch_onOff = switchOnOff = Switch("Switch_onOff", -1);
        device.switch_alpha = switchAlpha = Switch("Switch_alpha", 0);
        device.switch_beta = switchBeta = Switch("Switch_beta", 1);
        // One detector object is shared by the device and its controller; its first child, the
        // Marker, is what Report reads.
        device.detector = detectorController.detector = detector = Make("Detector", blink, new Vector3(0, 0.3f, 0));
        Make("Marker", detector, new Vector3(0, 0, 0.2f));
        detectorController.blink = blink;
        detectorController.listobjects = plato;
        var contactPoint = ecranVeres.AddComponent<VeresLCDContactPoint>();
        contactPoint.NLODetector = detector;
        contactPoint.Plato = plato;
        // A trigger of radius 1 around the device's centre.
        Trigger(Make("LCDPlane", blink), 1);
        cameraController.mycamera = camera;
        cameraController.movecamera = cameraPoint;
        cameraController.target = blink;

        // The artefact panels, shown after a catch.
        var artefact = Make("Artefact");
        device.artefact = artefact;
        // All panels start hidden, so the artefact count reads 0 until one is shown.
        panels = new[] { Make("Artefact1", artefact), Make("Artefact2", artefact), Make("Artefact3", artefact) };
        foreach (var panel in panels) panel.SetActive(false);
        artefact.AddComponent<randartefact>().artefacts = panels;

        var sonar = Make("Sonar");
        sonar.AddComponent<SonarController>().sonar = sonarRing = Make("SonarRing", sonar);
        accelerometer = Make("Accelerometer");
        accelerometer.AddComponent<Accelerometer>().Status_Text = statusText = Make("StatusText").AddComponent<Text>();
        magnetometer = Make("Magnetometer");
        magnetometer.AddComponent<Magnetometer>();
        map = Make("Map");
        var location = map.AddComponent<TestLocationService>();
        location.coordinat = coordinat = Make("Coordinat").AddComponent<Text>();
        location.plato = Make("MapPlato", map);
    }

    static GameObject Make(string name, GameObject parent = null, Vector3 position = default)
    {
        var made = new GameObject(name);
        // The parent is set before the position: the parent setter keeps the world pose, the
        // origin for a new object, and the local position then places the object relative to the
        // parent.
        if (parent != null) made.transform.parent = parent.transform;
        made.transform.localPosition = position;
        return made;
    }

    static void Trigger(GameObject owner, float radius)
    {
        var sphere = owner.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.radius = radius;
    }

    /// <summary>
    /// _Metallic 1 reads as unlit in Lit, and a float never set reads 0, which Lit counts as lit.
    /// </summary>
    GameObject Lamp(string name)
    {
        var lamp = Make(name, blink);
        lamp.AddComponent<Renderer>().material.SetFloat("_Metallic", 1); // the lamp's art is dark
        return lamp;
    }

    // A key at the front of the device that the camera can tap.
    GameObject Switch(string name, float x)
    {
        // A non-trigger sphere, so a ray from a tap can hit it; raycasts leave triggers out.
        var key = Make(name, blink, new Vector3(x, 0, -1));
        key.AddComponent<SphereCollider>().radius = 0.15f;
        return key;
    }

    public static bool Lit(GameObject lamp) => lamp.GetComponent<Renderer>().material.GetFloat("_Metallic") == 0;

    // A touch that begins and ends at a screen point.
    public static void Tap(Vector3 screenPoint)
    {
        Input.mousePosition = screenPoint;
        Input.held = true;
        // This frame sees the touch begin, so GetMouseButtonDown is true only here; the next frame
        // releases it.
        Host.Frame();
        Input.held = false;
        Host.Frame();
    }

    /// <summary>
    /// With the camera at (0, 3, -3) and no turn, one unit is 60 pixels, so the power key at (-1,
    /// 0, -1) maps to (340, 120).
    /// </summary>
    public static void Tap(GameObject target) => Tap(Camera.main.WorldToScreenPoint(target.transform.position));

    // Holds the touch at a corner of the screen, away from the device, and moves it by move.
    public static void Drag(Vector3 move, int steps = 10)
    {
        // The first frame presses here before any move. Each later move lands between frames, so a
        // drag takes steps + 2 frames and holds the full offset for one frame before release.
        Input.mousePosition = new Vector3(100, 500, 0);
        Input.held = true;
        for (int i = 0; i < steps; i++)
        {
            Host.Frame();
            Input.mousePosition += move / steps;
        }
        Host.Frame();
        Input.held = false;
        Host.Frame();
    }
}
