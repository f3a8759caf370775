// The scene, as Unity's scene file would hold it: objects, their field values and the event wiring.
using System;
using Cinemachine;
using Crest;
using Interactables;
using JalmeTec;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UIElements;
using Object = UnityEngine.Object;

/// <summary>
/// Build does all the wiring in one pass, so an object must be made before any later setup or
/// listener refers to it; the helpers above it each make one object, attach its components and
/// return the component callers need.
/// </summary>
public static class Scene
{
    public const string Name = "Sandbox";

    /// <summary>
    /// The object is parented with worldPositionStays false, so position is read in the parent's
    /// space: a hook at (0, 0.3, 0) under a tilted orb sits 0.3 along the orb's own up axis. With a
    /// null parent it stays at the root.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// The setup delegate runs right after AddComponent, before the caller gets the component, so
    /// fields set there are already in place when the caller wires events; a null setup only adds
    /// the component.
    /// </summary>
    static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
    {
        var component = go.AddComponent<T>();
        setup?.Invoke(component);
        return component;
    }

    static BoxCollider Box(GameObject go, Vector3 size) => Add<BoxCollider>(go, b => b.size = size);

    /// <summary>
    /// With 4410 samples, one channel and 44100 Hz, each clip lasts a tenth of a second and is not
    /// streamed.
    /// </summary>
    static AudioClip Clip(string name) => AudioClip.Create(name, 4410, 1, 44100, false);

    static InputAxis Axis(string name) => Add<InputAxis>(Make(name));

    /// <summary>
    /// The handle moves between local y -0.25 and +0.25, inside the 0.6-tall collider; snapToZero
    /// is true for the winch slider and false for the throttle.
    /// </summary>
    static HandSlider Slider(string name, Vector3 position, InputAxis axis, bool snapToZero)
    {
        var go = Make(name, null, position);
        Box(go, new Vector3(0.2f, 0.6f, 0.2f));
        return Add<HandSlider>(go, s =>
        {
            s.handle = Make(name + " Handle", go.transform).transform;
            s.localLowerPoint = new Vector3(0, -0.25f, 0);
            s.localUpperPoint = new Vector3(0, 0.25f, 0);
            s.inputAxis = axis;
            s.snapToZero = snapToZero;
        });
    }

    /// <summary>
    /// The listener calls the given action each time OnSwitch fires, so both lambdas and method
    /// groups such as controller.FixToGround can be passed.
    /// </summary>
    static PushButton Button(string name, Vector3 position, Action onSwitch)
    {
        var go = Make(name, null, position);
        Box(go, new Vector3(0.2f, 0.2f, 0.2f));
        Add<AudioSource>(go);
        var button = Add<PushButton>(go, b =>
        {
            b.localSwitchMove = new Vector3(0.05f, 0, 0);
            b.switchAudio = Clip("click");
        });
        button.OnSwitch.AddListener(() => onSwitch());
        return button;
    }

    /// <summary>
    /// Gravity is off, so a part stays where it is placed. The persistence id comes from the name:
    /// "Part A" becomes "part a", then "part-a".
    /// </summary>
    static AtomicUnit Part(string name, Vector3 position)
    {
        var go = Make(name, null, position);
        Box(go, new Vector3(0.5f, 0.5f, 0.5f));
        Add<MeshRenderer>(go);
        Add<ArticulationBody>(go, b => b.useGravity = false);
        Add<ArticulationProxy>(go);
        return Add<AtomicUnit>(go, u => u.persistenceIdentifier = name.ToLowerInvariant().Replace(' ', '-'));
    }

    /// <summary>
    /// EmbeddedUI on the screen child is handed that child's UIDocument and MeshRenderer. The orb
    /// sits 0.5 above the body and is turned aim degrees about z, so its hook turns with it; the
    /// ring stays on the body. Both connectors share one winch axis, beam prefab and panel
    /// settings.
    /// </summary>
    static Connector Connector(string name, Vector3 position, float aim, InputAxis winch, ConnectorBeam beam, PanelSettings panel)
    {
        var go = Make(name, null, position);
        var screen = Make(name + " Screen", go.transform);
        var document = Add<UIDocument>(screen, d => d.uxml = "src/EmbeddedUI.uxml");
        var renderer = Add<MeshRenderer>(screen, r => r.sharedMaterial = new Material("Screen"));
        var ui = Add<EmbeddedUI>(screen, e =>
        {
            e.settingsTemplate = panel;
            e.myDocument = document;
            e.screen = renderer;
        });
        Add<Rigidbody>(go, r => { r.useGravity = false; r.mass = 10; });
        Add<RigidbodyProxy>(go);
        var orb = Make(name + " Orb", go.transform, new Vector3(0, 0.5f, 0));
        orb.transform.localRotation = Quaternion.Euler(0, 0, aim);
        Add<SphereCollider>(orb, s => s.radius = 0.25f);
        return Add<Connector>(go, c =>
        {
            c.orb = orb.transform;
            c.beamHook = Make("Hook", orb.transform, new Vector3(0, 0.3f, 0)).transform;
            c.ring = Make("Ring", go.transform, new Vector3(0, 0.2f, 0)).transform;
            c.embeddedUI = ui;
            c.winchAxis = winch;
            c.beamPrefab = beam;
            c.maxDegreesPerSecond = 90;
        });
    }

    /// <summary>
    /// Control points are parented without components of their own and are used under the player,
    /// at the boat's corners and at the glider's tips.
    /// </summary>
    static SimpleFluidMechanicsControlPoint ControlPoint(string name, Transform parent, Vector3 position) =>
        Add<SimpleFluidMechanicsControlPoint>(Make(name, parent, position));

    public static void Build()
    {
        var gameManager = Add<GameManager>(Make("GameManager"));
        Add<ReloadSceneController>(Make("ReloadSceneController"));

        // Power grid
        var grid = Make("PoweredSystem");
        Add<PoweredSystem>(grid);
        // The lamp and heater can draw at most 2 + 6 = 8, which is under the generator's 10.
        Add<ProviderDevice>(Make("Generator", grid.transform), p => p.maxOutput = 10);
        Add<ConsumerDevice>(Make("Lamp", grid.transform), c => c.maxInput = 2);
        Add<ConsumerDevice>(Make("Heater", grid.transform), c => c.maxInput = 6);
        Add<BatteryDevice>(Make("Battery", grid.transform), b =>
        {
            b.charge = 80;
            // Over inputs 0 to 1, the charge curve falls linearly from 1 to 0.2, while the
            // discharge curve climbs from 0 to 1 by 0.2 and stays at 1.
            b.chargeCurve = AnimationCurve.Linear(0, 1, 1, 0.2f);
            b.dischargeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.2f, 1), new Keyframe(1, 1));
        });

        // World
        var ground = Make("Ground", null, new Vector3(0, -0.5f, 0));
        // The box is centred at y -0.5 and is 1 tall, so its top face is at y 0. The parts made
        // below at y 1.7, with half-size 0.25, float with their bottoms at 1.45.
        Box(ground, new Vector3(20, 1, 20));
        Add<ArticulationBody>(ground, b => b.immovable = true);
        Add<ArticulationProxy>(ground);
        Add<OceanRenderer>(Make("Ocean", null, new Vector3(0, -0.3f, 0)));
        var ledge = Make("Ledge", null, new Vector3(-1.5f, 0.6f, -3));
        // Centred at 0.6 and 1.2 tall, the ledge spans y 0 to 1.2 and rests on the ground.
        Box(ledge, new Vector3(2, 1.2f, 2));
        Add<PersistentTransform>(ledge, p => p.persistenceIdentifier = "ledge");
        var partA = Part("Part A", new Vector3(0, 1.7f, 0));
        Part("Part B", new Vector3(1.2f, 1.7f, 0));

        var tapePrefab = Engine.Prefab("Sticky Tape");
        // On "Ignore Raycast" the tape is missed by raycasters that keep the default mask, which
        // leaves that layer out, and the glue raycaster, whose mask holds only this layer, sees
        // nothing else.
        tapePrefab.layer = LayerMask.NameToLayer("Ignore Raycast");
        var tape = Add<InflatingDoubleSidedStickyTape>(tapePrefab, t =>
        {
            t.runtimeGenerationIdentifier = "sticky-tape";
            t.material = new Material("Foam");
        });
        // The tape component is listed here and given to the glue gun later, so both refer to the
        // same prefab.
        Add<Persistence>(Make("Persistence"), p => p.runtimeGameObjects = new Persistable[] { tape });

        // Joining
        var joiner = Add<GlueJoiner>(Make("GlueJoiner"));
        var cameraHelper = Make("GlueCameraHelper");
        Add<GlueCameraHelper>(cameraHelper);
        Add<CinemachineFreeLook>(Make("Free Look", cameraHelper.transform));
        var manipulator = Make("Rotate Manipulator", cameraHelper.transform);
        Add<RotateManipulator>(manipulator);
        // The manipulator starts inactive, so only the free-look camera is live under the helper
        // at first.
        manipulator.SetActive(false);
        var gluePanel = Make("Glue Panel");
        var panel = Add<GlueQualityPanel>(gluePanel, p =>
        {
            p.fillImage = Add<Image>(gluePanel);
            p.colorGradient = new Gradient();
            // The gradient runs from red at 0 to green at 1, with a single alpha key of 1, so it
            // stays opaque throughout.
            p.colorGradient.SetKeys(new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.green, 1) }, new[] { new GradientAlphaKey(1, 0) });
        });
        Add<UnityEngine.UI.Slider>(gluePanel);
        // The confirm button is assigned after the panel exists, because it lives on a child that
        // is made outside the panel's setup.
        panel.confirmButton = Add<Button>(Make("Confirm", gluePanel.transform));
        panel.confirmButton.onClick.AddListener(panel.Confirm);
        Add<Button>(Make("Cancel", gluePanel.transform)).onClick.AddListener(panel.Cancel);
        var screen = Make("Glue Gun Screen");
        var warning = Make("Warning", screen.transform);
        // The warning starts hidden.
        warning.SetActive(false);
        Add<GlueGunScreen>(screen, s =>
        {
            s.qualityPanel = Make("Quality", screen.transform);
            s.warningPanel = warning;
            s.warningDuration = 1;
            // Over its 0 to 1 range, the blink curve alternates 1, 0, 1, 0, 1 at quarter steps.
            s.blink = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.25f, 0), new Keyframe(0.5f, 1), new Keyframe(0.75f, 0), new Keyframe(1, 1));
            s.audioSource = Add<AudioSource>(screen, a => a.clip = Clip("warning"));
        });

        // Player
        var player = Make("Player", null, new Vector3(0, 0.9f, -3));
        // The eye sits at 0.9 + 0.8 = 1.7, level with the parts. The player is at z -3 and faces
        // +z, so the centre ray meets Part A's near face 2.75 away, inside the raycasters' default
        // 5.
        var camera = Make("Camera", player.transform, new Vector3(0, 0.8f, 0));
        Add<Camera>(camera);
        // All three raycasters sit on the camera object because each looks up the Camera on its
        // own object when it starts.
        var units = Add<AtomicUnitRaycaster>(camera);
        var interactables = Add<InteractableRaycaster>(camera);
        // Shifting 1 by the layer index gives a mask with only that layer set.
        var glues = Add<GlueRaycaster>(camera, g => g.layerMask = 1 << LayerMask.NameToLayer("Ignore Raycast"));
        var mantleSound = Make("MantleSound", player.transform);
        var hand = Make("Hand", camera.transform);
        Add<ScreenLocation>(hand, s =>
        {
            s.customCamera = camera.GetComponent<Camera>();
            s.viewportPosition = new Vector3(0.7f, 0.3f, 0.6f);
            s.pivot = hand.transform;
        });
        var shaky = Make("Shaky Hand", hand.transform);
        var shakyHand = Add<ShakyHand>(shaky);
        Add<ChangeHandheld>(shaky, c => c.shakyHand = shakyHand);
        var glueGunObject = Make("Glue Gun", shaky.transform);
        Add<Handheld>(glueGunObject);
        var glueGun = Add<GlueGun>(glueGunObject, g =>
        {
            g.stickyTapePrefab = tape;
            g.joiner = joiner;
            g.source = Add<AudioSource>(glueGunObject);
        });
        // The current handheld is set after the glue gun's Handheld exists, so the glue gun starts
        // in hand and the pointer, deactivated below, does not.
        shaky.GetComponent<ChangeHandheld>().current = glueGunObject.GetComponent<Handheld>();
        var pointer = Make("Pointer", shaky.transform);
        Add<Handheld>(pointer);
        var handInteractor = Add<HandInteractor>(pointer);
        pointer.SetActive(false);
        Add<Rigidbody>(player);
        Add<RigidbodyProxy>(player);
        var controller = Add<FirstPersonController>(player, f =>
        {
            f.cameraTransform = camera.transform;
            f.grabHand = Make("GrabHand", player.transform, new Vector3(0, 0.4f, 0.6f)).transform;
            // Only the Default layer is used, so tape on "Ignore Raycast" is outside this mask.
            f.layerMask = LayerMask.GetMask("Default");
            f.mantleSound = Add<RandomSoundPlayer>(mantleSound, r =>
            {
                r.audioClips = new[] { Clip("mantle 1"), Clip("mantle 2") };
                r.audioSource = Add<AudioSource>(mantleSound);
            });
        });
        ControlPoint("ControlPoint", player.transform, Vector3.zero);
        Add<PlayerInput>(player, p =>
        {
            p.player = controller;
            p.handheldParent = shaky.transform;
            // The handhelds list holds the glue gun first and then the pointer.
            p.handhelds.Add(glueGunObject);
            p.handhelds.Add(pointer);
        });
        Add<SimpleFluidMechanics>(player, s => s.drag = 6);

        // The glue gun gets enter, exit and hover for parts, and enter and exit for glue; only the
        // hand interactor gets the drag events.
        units.onEnter.AddListener(glueGun.OnAtomicUnitEnter);
        units.onExit.AddListener(glueGun.OnAtomicUnitExit);
        units.onDuring.AddListener(glueGun.Hover);
        glues.onEnter.AddListener(glueGun.OnGlueEnter);
        glues.onExit.AddListener(glueGun.OnGlueExit);
        interactables.onEnter.AddListener(handInteractor.OnEnter);
        interactables.onDuring.AddListener(handInteractor.OnDuring);
        interactables.onExit.AddListener(handInteractor.OnExit);
        interactables.onDragStart.AddListener(handInteractor.OnDragStart);
        interactables.onDragging.AddListener(handInteractor.OnDragging);
        interactables.onDragEnd.AddListener(handInteractor.OnDragEnd);

        // Connectors
        var winch = Axis("Winch");
        var beamPrefab = Engine.Prefab("Beam");
        var beam = Add<ConnectorBeam>(beamPrefab);
        // The LineRenderer is taken from the prefab and is not added here.
        beam.lineRenderer = beamPrefab.GetComponent<LineRenderer>();
        var panelSettings = ScriptableObject.CreateInstance<PanelSettings>();
        // Euler(0, 0, 60) turns the orb's up axis to about (-0.87, 0.5, 0). So B's orb at x 1.5
        // leans toward A, and A's at -60 leans toward B.
        var connectorA = Connector("Connector A", new Vector3(-1.5f, 0.5f, 4), -60, winch, beam, panelSettings);
        Connector("Connector B", new Vector3(1.5f, 0.5f, 4), 60, winch, beam, panelSettings);
        Slider("Winch Slider", new Vector3(2, 2.2f, -3.6f), winch, true);

        // Hand controls, on the player's right (+x)
        var throttle = Axis("Throttle Axis");
        Slider("Throttle", new Vector3(2, 1.7f, -3), throttle, false);
        var wing = Make("Wing", null, new Vector3(4, 1, 0));
        Add<Wing>(wing, w =>
        {
            w.input = throttle;
            w.flap = Make("Flap", wing.transform).transform;
        });
        var boat = Make("Boat", null, new Vector3(0, -0.3f, 14));
        // Turning 90 degrees about x lays the box's local y along world z. The boat is then 2 long
        // in z and 0.4 thick, centred at the ocean's height of -0.3.
        boat.transform.localRotation = Quaternion.Euler(90, 0, 0);
        Box(boat, new Vector3(1, 2, 0.4f));
        Add<ArticulationBody>(boat, b => b.mass = 10);
        Add<ArticulationProxy>(boat);
        Add<SimpleFluidMechanics>(boat);
        // The four floats sit at the corners of the boat's 1-by-2 face.
        foreach (var corner in new[] { new Vector3(-0.5f, -1, 0), new Vector3(0.5f, -1, 0), new Vector3(-0.5f, 1, 0), new Vector3(0.5f, 1, 0) })
        {
            ControlPoint("Float", boat.transform, corner);
        }
        var turbine = Add<Turbine>(boat, t =>
        {
            t.rotationSpeed = throttle;
            t.maxForce = 50;
            t.maxVelocity = 3;
            t.normalizedForceOverSpeed = AnimationCurve.Linear(0, 1, 1, 0);
            // Local -y points along world -z, so the propeller and rudder sit just past the stern
            // end at world z 13.
            t.propeller = Make("Propeller", boat.transform, new Vector3(0, -1.1f, 0)).transform;
        });
        var rudder = Make("Rudder", boat.transform, new Vector3(0, -1.2f, 0));
        Add<ArticulationBody>(rudder, b =>
        {
            b.jointType = ArticulationJointType.RevoluteJoint;
            // The parent anchor matches the rudder's local position, so the hinge sits where the
            // rudder was placed.
            b.parentAnchorPosition = new Vector3(0, -1.2f, 0);
            b.jointVelocity = new ArticulationReducedSpace(0.2f);
        });
        Add<JointInfo>(rudder);
        Add<VelocityProbe>(Make("Probe", boat.transform, new Vector3(0, 1, 0)));

        var typewriter = Add<Typewriter>(Make("Typewriter"));
        // The buttons and sliders share a grid at x 2: y 1.2, 1.7, 2.2 by z -3.6, -3, -2.4, with
        // two cells left empty.
        Button("Turbine Button", new Vector3(2, 1.7f, -2.4f), () => turbine.SetActive(true));
        Button("Pairing Button", new Vector3(2, 1.2f, -3), () => connectorA.ChangePairingId(1));
        Button("Fix Button", new Vector3(2, 2.2f, -2.4f), controller.FixToGround);
        Button("Unfix Button", new Vector3(2, 1.2f, -2.4f), controller.UnfixFromGround);
        Button("Type Button", new Vector3(2, 1.7f, -3.6f), () => typewriter.SetString("Hello from the sandbox.", true));

        var glider = Make("Glider", null, new Vector3(-4, 1, 4));
        Add<Glider>(glider, g =>
        {
            // These axis names match the ones given to the joystick test below.
            g.leftAxis = "Left";
            g.rightAxis = "Right";
            g.leftCP = ControlPoint("Left", glider.transform, new Vector3(-1, 0, 0)).transform;
            g.rightCP = ControlPoint("Right", glider.transform, new Vector3(1, 0, 0)).transform;
            g.brakeEulerLeft = new Vector3(60, 0, 0);
            g.brakeEulerRight = new Vector3(60, 0, 0);
        });

        // Remote control and the debug tools
        var remote = Make("Remote");
        // The remote and the joystick test start inactive.
        remote.SetActive(false);
        Add<NetworkedControl>(remote, n =>
        {
            n.HOST = "localhost";
            n.image = Add<RawImage>(remote);
        });
        var joystick = Make("Joystick Test");
        joystick.SetActive(false);
        Add<JoystickTest>(joystick, j => j.axes = new[] { "Left", "Right" });
        var intersection = Make("Intersection Debug", null, new Vector3(1, 2, 3));
        // The MeshRenderer is added inside the debug's setup, and its material is passed on.
        Add<IntersectionPositionDebug>(intersection, d => d.material = Add<MeshRenderer>(intersection, r => r.sharedMaterial = new Material("Intersection")).sharedMaterial);
        Add<QRCode>(Make("QR Code"));
        Add<JalmeTecNetworkManager>(Make("Network Manager"));
    }
}
