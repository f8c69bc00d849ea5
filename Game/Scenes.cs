/*
 * Builds the Select and Game scenes and the two player templates in code, and registers the scene
 * builders with Engine by name so that SceneManager.LoadScene("Game") runs BuildGame. Register
 * must come first: it reads Controls.inputactions beside the executable into s_Controls, the one
 * asset shared by the Select controller and by every player's PlayerInput. Make creates and
 * parents objects, and Set fills private serialized fields by reflection. Objects made while
 * Engine.MakingPrefabs is true are the templates the game clones: the boundary marker and the
 * players. Object names matter, because Program.Screen and the click command look several of them
 * up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using PlayerInputSelector;
using SubCamera;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// The two scenes and the player prefab, built in code with the objects, components and field values that the
/// scripts look up or read: what the missing scene and prefab assets would hold.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The planet's layer and each player's ground mask must name the same layer: 1 &lt;&lt; 6 = 64
    /// selects layer 6, and if the two differ no player ever counts as grounded.
    /// </summary>
    const int GroundLayer = 6;
    /// <summary>
    /// The planet collider has a radius of 10, so a start at height 13 is 3 units above its
    /// surface.
    /// </summary>
    static readonly Vector3 PlayerStartPosition = new Vector3(0, 13, 0);

    static InputActionAsset s_Controls;

    public static void Register()
    {
        // File.ReadAllText throws if the file is missing, and that happens before any scene is
        // registered.
        s_Controls = InputActionAsset.FromJson(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Controls.inputactions")));
        Engine.RegisterScene("Select", BuildSelect);
        Engine.RegisterScene("Game", BuildGame);
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // A null parent leaves the object at the root; passing active false makes it start
        // inactive.
        go.transform.SetParent(parent?.transform);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Sets a private serialized field, as the inspector would.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        // GetField with these flags finds only private fields declared on the target's own class,
        // not those on a base class, and it returns null for a misspelled name, so a wrong name
        // fails with a NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static void BuildSelect()
    {
        Set(Make("PlayerInputController").AddComponent<PlayerInputController>(), "m_InputAction", s_Controls);
        var selectors = new PlayerInputSelector.PlayerInputSelector[2];
        for (int i = 0; i < 2; i++)
        {
            var selector = Make("Selector" + (i + 1));
            // Each selector holds one dropdown and one button, which Program.Screen finds with
            // GetComponentInChildren; the buttons' names, Detect1 and Detect2, are what a click
            // command uses.
            Make("Dropdown" + (i + 1), selector).AddComponent<TMP_Dropdown>();
            Make("Detect" + (i + 1), selector).AddComponent<Button>();
            selectors[i] = selector.AddComponent<PlayerInputSelector.PlayerInputSelector>();
        }
        var autoSelect = Make("PlayerInputAutoSelect").AddComponent<PlayerInputAutoSelect>();
        autoSelect.selectors = selectors;
        autoSelect.submit = autoSelect.gameObject.AddComponent<SubmitAndLoadScene>();
        autoSelect.sceneName = "Game";
        autoSelect.autoSubmit = true;
        BuildSound();
    }

    /// <summary>
    /// Both scenes call this, so each scene gets its own sound and music managers; the Game scene
    /// keeps the returned BGMManager to wire the StopMusic button.
    /// </summary>
    static BGMManager BuildSound()
    {
        var sound = Make("SoundManager");
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundManager>().quit = new AudioClip("quit");
        var music = Make("BGMManager");
        music.AddComponent<AudioSource>();
        var bgm = music.AddComponent<BGMManager>();
        bgm.backgroundMusic = new AudioClip("music");
        return bgm;
    }

    /// <summary>
    /// The parameter name is hashed the same way SetTrigger and SetBool hash theirs, so a script
    /// setting "attack" reaches the state added here; active, when given, is the child shown only
    /// while the state plays.
    /// </summary>
    static Animator AddAnimator(GameObject go, string state, string parameter, float duration, GameObject active, params Type[] behaviours)
    {
        var animator = go.AddComponent<Animator>();
        animator.AddState(state, parameter, duration, active, behaviours);
        return animator;
    }

    static void BuildGame()
    {
        var mainCamera = Make("Main Camera");
        mainCamera.tag = "MainCamera";
        mainCamera.transform.position = new Vector3(0, 0, -10);
        var camera = mainCamera.AddComponent<Camera>();
        camera.orthographicSize = 16;
        mainCamera.AddComponent<CinemachineBrain>();
        var group = Make("TargetGroup").AddComponent<CinemachineTargetGroup>();
        // The virtual camera tracks the target group, whose member list the report prints as the
        // camera group.
        Make("CinemachineCamera").AddComponent<CinemachineCamera>().Target.TrackingTarget = group.transform;

        var planet = Make("Planet");
        planet.layer = GroundLayer;
        planet.AddComponent<StaticGravity>();
        planet.AddComponent<CircleCollider2D>().radius = 10;
        Make("PlayerStart").AddComponent<PlayerStart>().transform.position = PlayerStartPosition;

        var ui = Make("UI").AddComponent<UIControl>();
        ui.sodaSliders = new UIControl.SodaSlider[2];
        for (int i = 0; i < 2; i++)
        {
            var slider = Make("Soda" + (i + 1), ui.gameObject);
            ui.sodaSliders[i].slider = slider.AddComponent<Slider>();
            ui.sodaSliders[i].fgImage = Make("Fg" + (i + 1), slider).AddComponent<Image>();
            // Because the image starts transparent, the report shows the charge bar as hidden.
            ui.sodaSliders[i].fgImage.color = Color.clear;
            ui.sodaSliders[i].bgImage = Make("Bg" + (i + 1), slider).AddComponent<Image>();
        }
        ui.timer = Make("Timer", ui.gameObject).AddComponent<TextMeshProUGUI>();
        ui.score = Make("Score", ui.gameObject).AddComponent<TextMeshProUGUI>();

        var results = Make("Results");
        var settle = ui.m_SettleUI = results.AddComponent<SettleUIController>();
        settle.m_Animator = results.AddComponent<Animator>();
        var pointers = Make("Pointers", results);
        settle.playerPointerRoot = pointers.transform;
        for (int i = 0; i < 2; i++)
        {
            // The pointers start inactive and in player order, so the first one switched on names
            // the winner in the report.
            Make("Pointer" + (i + 1), pointers, false).AddComponent<Animator>();
        }
        var transition = Make("Transition", results);
        settle.transition = transition.AddComponent<RectTransform>();
        // The report prints this x, which starts at 1920.
        settle.transition.anchoredPosition = new Vector2(1920, 0);
        settle.transitionCanvas = transition.AddComponent<CanvasGroup>();
        var main = Make("Main", results);
        settle.main = main.AddComponent<RectTransform>();
        settle.mainCanvas = main.AddComponent<CanvasGroup>();
        var restart = results.AddComponent<ClickToRestart>();
        var reselect = Make("Reselect", results);
        var changer = reselect.AddComponent<SceneChanger>();
        reselect.AddComponent<Button>().onClick.AddListener(() => changer.ChangeScene("Select"));

        var round = Make("ProcessControl");
        var process = round.AddComponent<ProcessControl>();
        var boundary = round.AddComponent<GameBoundary>();
        boundary.radius = 60;
        Engine.MakingPrefabs = true;
        // The report looks up a clone of this template under the name Marker(Clone).
        boundary.circlePrefab = new GameObject("Marker");
        Engine.MakingPrefabs = false;
        // UnityEvent listeners run in the order they were added, so the round restarts before the
        // results screen hides.
        restart.OnRestart.AddListener(process.RestartGame);
        restart.OnRestart.AddListener(settle.Hide);

        var effects = Make("EffectControl");
        effects.AddComponent<EffectControl>();
        foreach (string effect in new[] { "GetHurt", "Jump1", "Jump2", "Land1", "Land2" })
        {
            // Each effect gets a single state, play, which is entered when its "trigger" parameter
            // is set and lasts 0.5 seconds of scaled time, with an EffectPlayFinishedCallback.
            AddAnimator(Make(effect, effects), "play", "trigger", 0.5f, null, typeof(EffectPlayFinishedCallback));
        }

        var pause = Make("PauseManager").AddComponent<PauseManager>();
        pause.pausemenu = Make("PauseMenu", pause.gameObject, false);
        // The pause menu and its two buttons start inactive.
        Make("Resume", pause.pausemenu).AddComponent<Button>().onClick.AddListener(pause.stopGame);
        var bgm = BuildSound();
        Make("StopMusic", pause.pausemenu).AddComponent<Button>().onClick.AddListener(bgm.StopBackgroundMusic);

        var subCameras = Make("SubCameraController").AddComponent<SubCameraController>();
        var infos = new List<SubCameraInfo>();
        for (int i = 1; i <= 2; i++)
        {
            // The brain, camera and view of each rig start inactive; the report reads View1 and
            // View2 for on or off, and Cam1 and Cam2 for the rotation.
            var rig = Make("SubCamera" + i, subCameras.gameObject);
            var brain = Make("Brain" + i, rig, false);
            brain.AddComponent<Camera>();
            var view = Make("Cam" + i, rig, false);
            var info = new SubCameraInfo { brain = brain.AddComponent<CinemachineBrain>(), camera = view.AddComponent<CinemachineCamera>() };
            view.AddComponent<CinemachineRotateByGravity>();
            info.ui = Make("View" + i, rig, false).AddComponent<RawImage>();
            infos.Add(info);
        }
        // The controller's private list is filled directly, in rig order 1 then 2.
        Set(subCameras, "m_SubCameras", infos);

        Make("EditorOnly").AddComponent<DeleteOnStartPlay>();

        Engine.MakingPrefabs = true;
        // Array order is spawn order: index 0 is Player1.
        var prefabs = new[] { BuildPlayer("Player1"), BuildPlayer("Player2") };
        Engine.MakingPrefabs = false;
        var spawn = Make("PlayerSpawn").AddComponent<PlayerSpawn>();
        spawn.playerPrefabs = prefabs;
    }

    static GameObject BuildPlayer(string name)
    {
        var player = Make(name);
        player.tag = "Player";
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<CircleCollider2D>();
        player.AddComponent<Rigidbody2DRegister>().rotationLock = true;
        // Every player shares the same actions asset, so players differ only by their paired
        // device and control scheme.
        player.AddComponent<PlayerInput>().actions = s_Controls;
        player.AddComponent<PlayerController>().m_attackSound = new AudioClip("attack");
        player.AddComponent<Character>();
        player.AddComponent<PlayerAttack>();
        var poop = player.AddComponent<PlayerPoop>();
        poop.m_PoopSound = new AudioClip("launch");
        var charge = player.AddComponent<PlayerCharge>();
        charge.m_ChargeSound = new AudioClip("charge");
        player.AddComponent<PlayerAnim>();
        player.AddComponent<PlayerAutoRecoverSoda>();
        player.AddComponent<PlayerSettingsLoader>();
        player.AddComponent<PlayerRegister>();
        player.AddComponent<SubCameraRegister>();

        Make("Centre", player).AddComponent<CameraTrackPoint>();
        var groundCheck = Make("GroundCheck", player);
        // Set half a unit below the centre with a 0.2 radius, the check circle reaches 0.7 below
        // the centre and only touches ground layer 6.
        groundCheck.transform.localPosition = new Vector3(0, -0.5f, 0);
        var physicsCheck = groundCheck.AddComponent<PhysicsCheck>();
        physicsCheck.checkRadius = 0.2f;
        physicsCheck.groundLayer = 1 << GroundLayer;
        var sprite = Make("Sprite", player);
        // The hitbox sits 0.9 units ahead of the centre and stays inactive except while the attack
        // state holds it on for 0.2 seconds.
        var hitbox = Make("Hitbox", player, false);
        hitbox.transform.localPosition = new Vector3(0.9f, 0, 0);
        var hitboxCollider = hitbox.AddComponent<CircleCollider2D>();
        hitboxCollider.isTrigger = true;
        var animator = AddAnimator(sprite, "attack", "attack", 0.2f, hitbox);
        // The land state starts when the isGround bool turns true and runs a PlayerOnLandCallback;
        // hurt starts when getHurt is set.
        animator.AddState("land", "isGround", 0.3f, null, typeof(PlayerOnLandCallback));
        animator.AddState("hurt", "getHurt", 0.3f, null);
        var chargeCircle = Make("ChargeCircle", player, false).AddComponent<CircleCollider2D>();
        chargeCircle.isTrigger = true;
        chargeCircle.radius = 0.45f;
        charge.chargeCircle = chargeCircle;
        poop.m_Bubbles = Make("Bubbles", player).AddComponent<ParticleSystem>();
        return player;
    }
}
