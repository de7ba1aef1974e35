/*
 * Drives the blink detector frame by frame and checks what the user sees: switch positions,
 * indicator lamps, the screen opening, the pulse collider's radius and the flash light. xUnit
 * makes a new test instance for each test, so each test gets its own Scene. Time moves forward
 * through Host, and switches are tapped through Scene. PowerOnWithUfo and RunToFlash hold the
 * shared setup: place the first UFO, power the device on, then wait for the flash that shows the
 * pulse has reached a UFO.
 */
using UnityEngine;
using Xunit;

public class BlinkTests
{
    readonly Scene scene = new Scene();
    float radius => scene.impulse.GetComponent<SphereCollider>().radius;
    bool powered => scene.lightIndikator.GetComponent<Light>().enabled;

    // Puts the hidden UFO at a distance from the device and powers it; the UFO then appears.
    GameObject PowerOnWithUfo(float distance)
    {
        // A power tap at 2 s leaves the device unpowered (see the power switch test), so setup
        // waits past 3 s before tapping.
        Host.RunSeconds(3.1f);
        var ufo = scene.plato.transform.GetChild(0).gameObject;
        ufo.transform.position = new Vector3(distance, 0, 0);
        Scene.Tap(scene.switchOnOff);
        Host.RunSeconds(2);
        return ufo;
    }

    // Runs to the next flash of the blink light: the pulse has reached a UFO.
    void RunToFlash()
    {
        var flash = scene.lightBlink.GetComponent<Light>();
        while (flash.enabled) Host.Frame();
        // The 200-frame cap makes a missing flash fail the assert instead of hanging the test.
        for (int frame = 0; frame < 200 && !flash.enabled; frame++) Host.Frame();
        Assert.True(flash.enabled);
    }

    [Fact]
    public void PowerSwitchOpensAndClosesTheDevice()
    {
        Host.RunSeconds(2);
        Scene.Tap(scene.switchOnOff);
        Assert.False(powered);
        Host.RunSeconds(1);
        Scene.Tap(scene.switchOnOff);
        // Right after power-on the field stays hidden; it shows only once the screen has opened, a
        // second later.
        Assert.True(powered && Scene.Lit(scene.indikator) && !scene.plato.activeSelf);
        Check.Near(-0.7f, scene.switchOnOff.transform.localPosition.x);
        Host.RunSeconds(1);
        Check.Same(Quaternion.Euler(-110, 0, 0), scene.ecran.transform.localRotation);
        Check.Near(new Vector3(0, 1.18f, 0), scene.ecranVeres.transform.localPosition);
        Assert.True(scene.detector.activeSelf && scene.plato.activeSelf);

        Scene.Tap(scene.switchOnOff);
        Host.RunSeconds(1);
        Assert.False(powered || Scene.Lit(scene.indikator) || scene.detector.activeSelf || scene.plato.activeSelf);
        Check.Near(-1, scene.switchOnOff.transform.localPosition.x);
        Check.Same(Quaternion.Euler(0.1f, 0, 0), scene.ecran.transform.localRotation);
        Check.Near(Vector3.zero, scene.ecranVeres.transform.localPosition);
    }

    [Fact]
    public void AlphaAndBetaFlipTheirModes()
    {
        Host.RunSeconds(3.1f);
        Scene.Tap(scene.switchAlpha);
        Check.Near(-0.3f, scene.switchAlpha.transform.localPosition.x);
        Assert.True(Scene.Lit(scene.indicatorRegim) && !Scene.Lit(scene.indicatorAm));
        Scene.Tap(scene.switchBeta);
        Scene.Tap(scene.switchAlpha);
        Check.Near(0, scene.switchAlpha.transform.localPosition.x);
        Check.Near(0.7f, scene.switchBeta.transform.localPosition.x);
        Assert.True(!Scene.Lit(scene.indicatorRegim) && Scene.Lit(scene.indicatorAm));
    }

    [Fact]
    public void PulseGrowsRestartsAndFlashesOnUfos()
    {
        Host.RunSeconds(3.1f);
        scene.plato.transform.GetChild(0).position = new Vector3(0, 0, 20);
        Scene.Tap(scene.switchOnOff);
        float start = radius, largest = 0;
        Host.Frame();
        Check.Near(start + 0.1f, radius);
        // At 0.1 per frame the radius would reach 12 after 120 frames; 130 frames cover a whole
        // growth, and a maximum near 12 shows the pulse restarts there instead of growing on.
        for (int frame = 0; frame < 130; frame++, Host.Frame()) largest = System.Math.Max(largest, radius);
        Check.Near(12, largest, 0.1f);

        // The far UFO has left; the next one appears 5 s later.
        var ufo = scene.plato.transform.GetChild(0);
        ufo.position = new Vector3(0.8f, 0, 0);
        Host.RunSeconds(5);
        RunToFlash();
        Check.Near(0.1f, radius);
        Assert.True(scene.impulse.GetComponent<AudioSource>().isPlaying && Scene.Lit(scene.elementBlink));
        Assert.False(Scene.Lit(scene.indicatorX));
        ufo.position = new Vector3(1.5f, 0, 0);
        RunToFlash();
        Host.RunSeconds(0.15f);
        // The flash and the blink element go out again within 0.15 s.
        Assert.False(scene.lightBlink.GetComponent<Light>().enabled || Scene.Lit(scene.elementBlink));

        Scene.Tap(scene.switchAlpha);
        Scene.Tap(scene.switchBeta);
        RunToFlash();
        // With both modes flipped, a UFO at 1.5 units flashes without lighting X, while one at 0.8
        // lights it, so X depends on distance.
        Assert.False(Scene.Lit(scene.indicatorX));
        ufo.position = new Vector3(0.8f, 0, 0);
        RunToFlash();
        Assert.True(Scene.Lit(scene.indicatorX));

        Scene.Tap(scene.switchOnOff);
        start = radius;
        // With power off, a UFO at 0.2 units is closer than the 0.3 units that gets caught in the
        // catching test, yet it is neither caught nor reached by the pulse.
        ufo.position = new Vector3(0.2f, 0, 0);
        Host.RunSeconds(1);
        Assert.True(ufo);
        Assert.Equal(start, radius);
    }

    [Fact]
    public void UnassignedSwitchCountsBothModesOn()
    {
        // A null beta switch counts as both modes on, so X lights at 0.8 without any tap.
        scene.impulse.GetComponent<Impulseblink>().switch_beta = null;
        PowerOnWithUfo(0.8f);
        RunToFlash();
        Assert.True(Scene.Lit(scene.indicatorX));
    }

    [Fact]
    public void CloseUfoIsCaughtAndShowsAnArtefactUntilATap()
    {
        var ufo = PowerOnWithUfo(0.3f);
        // Unity's object-to-bool test turns false once the UFO is destroyed, which ends the loop
        // early.
        for (int frame = 0; frame < 200 && ufo; frame++) Host.Frame();
        Assert.False(ufo);
        Assert.Contains(scene.effects, effect => effect.GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(4, Handheld.vibrations);
        Host.Frame();
        Assert.False(scene.detector.transform.GetChild(0).gameObject.activeSelf);
        Assert.Single(scene.panels, panel => panel.activeSelf);
        Assert.Equal(1, randartefact.viewElementsGUI());

        float still = radius;
        Host.Run(5);
        Assert.Equal(still, radius);
        // While the artefact shows, the first alpha tap only closes it and leaves the switch at 0;
        // the second tap moves it to -0.3.
        Scene.Tap(scene.switchAlpha);
        Assert.Equal(0, randartefact.viewElementsGUI());
        Check.Near(0, scene.switchAlpha.transform.localPosition.x);
        Scene.Tap(scene.switchAlpha);
        Check.Near(-0.3f, scene.switchAlpha.transform.localPosition.x);
    }

    [Fact]
    public void DragMovesTheField()
    {
        Host.RunSeconds(3.1f);
        // The drag maps 50 pixels to one field unit: 100 in x gives x = 2, and -50 in y gives z =
        // -1.
        Scene.Drag(new Vector3(100, -50, 0));
        Check.Near(new Vector3(2, 0, -1), scene.plato.transform.localPosition);
    }
}
