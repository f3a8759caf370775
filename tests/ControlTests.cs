/*
 * Runs the loaded scene through input lines and checks its control pieces: a power grid, a pair of
 * connectors and their beam, a throttle dragged by the pointer, a turbine on a boat, a typewriter
 * and a push button. The static properties look objects up by name on every read, and each test
 * reads state only after Run has advanced the frames the check needs.
 */
using System.Collections.Generic;
using Interactables;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ControlTests : SceneTest
{
    static ConsumerDevice Lamp => Get<ConsumerDevice>("Lamp");
    static ConsumerDevice Heater => Get<ConsumerDevice>("Heater");
    static ProviderDevice Generator => Get<ProviderDevice>("Generator");
    static BatteryDevice Battery => Get<BatteryDevice>("Battery");
    static Connector A => Get<Connector>("Connector A");
    static Connector B => Get<Connector>("Connector B");
    static ConnectorBeam[] Beams => Object.FindObjectsOfType<ConnectorBeam>();

    [Fact]
    public void PowerGridChargesOnSurplusAndSharesTheDeficitAsTheBatteryDrains()
    {
        Run("wait 10");
        Assert.Equal(2, Lamp.power);
        Assert.Equal(6, Heater.power);
        // The battery takes what its charge curve allows, and the generator runs at what is used.
        Assert.Equal(-Battery.maxInput, Battery.powerOutput, 2);
        Assert.InRange(Battery.maxInput, 1f, 2f);
        // A negative output means the battery draws, so with an output of -1.5 the generator would
        // run at 8 + 1.5 = 9.5.
        Assert.Equal(8 - Battery.powerOutput, Generator.power, 2);
        float charge = Battery.charge;
        Run("wait 1");
        // One wait step moves the charge by a tenth of the output: drawing 1.5 adds 0.15.
        Assert.Equal(charge - Battery.powerOutput * 0.1f, Battery.charge, 2);

        // Capped at 3 against a demand of 8, the generator leaves 5 for the battery, which still
        // covers it, so the lamp gets its full 2.
        Run("set Generator / ProviderDevice.maxOutput = 3", "wait 1");
        Assert.Equal(3, Generator.power);
        Assert.Equal(5, Battery.powerOutput);
        Assert.Equal(1, Lamp.power / 2);
        Run("wait 150");
        // Below a fifth of its charge the discharge curve limits the battery and both shares fall.
        Assert.InRange(Battery.charge, 0f, 20f);
        Assert.InRange(Lamp.power / 2, 0.375f, 0.99f);
        // Equal fractions of each full demand mean the deficit is split in proportion to demand.
        Assert.Equal(Lamp.power / 2, Heater.power / 6, 4);
        // Battery output plus the generator's 3 must equal what both consumers draw.
        Assert.Equal(Battery.powerOutput + 3, Lamp.power + Heater.power, 3);
    }

    [Fact]
    public void PowerGridWithoutBatteryGivesNoNaN()
    {
        Object.DestroyImmediate(Battery.gameObject);
        Run("wait 1");
        Assert.Equal(8, Generator.power, 4);
        // Supply 4 against demand 8 gives each consumer half: the lamp 1 of 2, the heater 3 of 6.
        Run("set Generator / ProviderDevice.maxOutput = 4", "wait 1");
        Assert.Equal(0.5f, Lamp.power / 2, 4);
        Assert.Equal(3, Heater.power, 4);
        // All-zero supply and demand is where a share of supply over demand would be zero over
        // zero; Assert.Equal with 0 fails on NaN.
        Run("set Generator / ProviderDevice.maxOutput = 0", "set Lamp / ConsumerDevice.maxInput = 0", "set Heater / ConsumerDevice.maxInput = 0");
        Assert.Equal(0, Lamp.power);
        Assert.Equal(0, Generator.power);
    }

    [Fact]
    public void ConnectorsPairWithOneBeamThatPullsButNeverPushes()
    {
        Run("wait 12");
        var beam = Assert.Single(Beams);
        Assert.Same(B, A.target);
        Assert.Same(A, B.target);
        Assert.Equal("A", Get<EmbeddedUI>("Connector B Screen").myDocument.rootVisualElement.Q<UnityEngine.UIElements.Label>().text);
        Assert.Equal(1, beam.width);
        var a = Get<Rigidbody>("Connector A");
        var b = Get<Rigidbody>("Connector B");
        // With a rest length of 3 the connectors are within it, so a beam that only pulls leaves A
        // still.
        beam.restLength = 3;
        Run("wait 5");
        Assert.Equal(Vector3.zero, a.velocity);
        // At 2 the beam pulls them together from either side, A toward +x and B toward -x.
        beam.restLength = 2;
        Run("wait 2");
        Assert.True(a.velocity.x > 0.01f && b.velocity.x < -0.01f, $"{a.velocity} {b.velocity}");
    }

    [Fact]
    public void ChangingThePairingFreesBothAndPairingRoundAgainJoinsThem()
    {
        Run("wait 12");
        A.ChangePairingId(1);
        Run("wait 2");
        Assert.True(Assert.Single(Beams).dying);
        Run("wait 10");
        Assert.Empty(Beams);
        Assert.Null(A.target);
        Assert.Null(B.target);
        A.ChangePairingId(3);
        Run("wait 1");
        Assert.Single(Beams);
        Assert.Same(B, A.target);

        // A pairs anew with a third connector while its old beam still fades: the old beam's end
        // leaves the new pairing alone.
        var c = Object.Instantiate(B);
        // Instantiate copies B's fields, so the copy's target is cleared and its id set to 1 to
        // make it a free partner.
        c.target = null;
        c.pairingIdx = 1;
        Run("wait 1");
        A.ChangePairingId(1);
        Assert.Same(c, A.target);
        Run("wait 12");
        Assert.Single(Beams);
        Assert.Same(c, A.target);
        Assert.Same(A, c.target);
        Assert.Null(B.target);
    }

    [Fact]
    public void DraggingThrottleMovesAxisHandleAndFlapAndSnapToZeroEasesBack()
    {
        Run("Alpha2", "wait 10", "Mouse_X=90", "Mouse_X=0", "Fire1", "Mouse_Y=0.5", "wait 1", "Mouse_Y=0", "wait 5");
        Assert.Same(Get<HandSlider>("Throttle"), Get<HandInteractor>("Pointer").currentInteractableDrag);
        float v = Get<InputAxis>("Throttle Axis").value;
        Assert.InRange(v, 0.2f, 0.5f);
        // Handle height is a quarter of the value and flap tilt 30 degrees per unit: at 0.4 that
        // is 0.1 and 12 degrees.
        Assert.Equal(v * 0.25f, Get<Transform>("Throttle Handle").localPosition.y, 3);
        Assert.Equal(v * 30, Get<Transform>("Flap").localRotation.eulerAngles.x, 1);
        Run("-Fire1", "wait 5");
        Assert.Equal(v, Get<InputAxis>("Throttle Axis").value);
        Run("Fire1", "Mouse_Y=-1", "wait 2", "Mouse_Y=0", "set Throttle / HandSlider.snapToZero = true", "-Fire1");
        // Just after release with snapToZero the value is still negative; it eases to zero over
        // the following waits instead of jumping.
        Assert.InRange(Get<InputAxis>("Throttle Axis").value, -0.99f, -0.01f);
        Run("wait 3");
        Assert.Equal(0, Get<InputAxis>("Throttle Axis").value);
        Assert.Equal(0, Get<Transform>("Throttle Handle").localPosition.y);
    }

    [Fact]
    public void TurbineDrivesTheBoatAlongItsUpAxisWithTheThrottlesSign()
    {
        var boat = Get<ArticulationBody>("Boat");
        Get<InputAxis>("Throttle Axis").SetValue(0.5f);
        Run("wait 30");
        Assert.Equal(0, boat.velocity.z, 3);
        Get<Turbine>("Boat").SetActive(true);
        Run("wait 30");
        float z = boat.velocity.z;
        Assert.True(z > 0.5f);
        Assert.Equal(z, Get<VelocityProbe>("Probe").velocity.z, 2);
        Get<InputAxis>("Throttle Axis").SetValue(-1);
        Run("wait 60");
        Assert.True(boat.velocity.z < -z);
    }

    [Fact]
    public void TypewriterDeletesBackToTheFirstDifferenceAndTypesTheRest()
    {
        var typewriter = Get<Typewriter>("Typewriter");
        var text = Get<TextMeshProUGUI>("Typewriter");
        typewriter.SetString("Hello world");
        Run("wait 20");
        Assert.Equal("Hello world", text.text);
        // Hello world and Help me share the prefix Hel, so the text should shrink to Hel, never to
        // He, then grow through Help.
        typewriter.SetString("Help me");
        var shown = new List<string>();
        for (int i = 0; i < 20; i++)
        {
            Run("wait 1");
            shown.Add(text.text);
        }
        Assert.Contains("Hel", shown);
        Assert.DoesNotContain("He", shown);
        Assert.Contains("Help", shown);
        Assert.Equal("Help me", text.text);
    }

    [Fact]
    public void PushButtonSwitchesOnlyWhenReleasedOnItself()
    {
        var hand = Get<HandInteractor>("Pointer");
        var button = Get<PushButton>("Turbine Button");
        var data = new RayData();
        Run("wait 1");
        // A drag that starts on the button but ends elsewhere must toggle nothing.
        hand.OnDragStart(button, data);
        hand.OnDragEnd(Get<HandSlider>("Throttle"), data);
        Assert.False(button.buttonState);
        Assert.False(Get<Turbine>("Boat").active);
        hand.OnDragStart(button, data);
        hand.OnDragEnd(button, data);
        Assert.True(button.buttonState);
        Assert.True(Get<Turbine>("Boat").active);
    }
}
