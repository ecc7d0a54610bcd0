// The asset bundles' GameObjects: the Character bundle's frog "CharacterController" and the Environment bundle's
// level "WaterfallHills" (LaunchController.Instantiate reads them through AssetBundleContainer.GetGameObjectWithName).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
    public static partial class Prefabs
    {
        static partial void RegisterCharacter()
        {
            // AssetBundle.Load falls back to Resources' registered assets by name, whatever the bundle's file name.
            Resources.Register("CharacterController", CharacterController());
            Resources.Register("WaterfallHills", WaterfallHills());
            // EnvironmentCustomizationController.LoadStageForCurrentLevel puts the level band's scenery of each stage
            // side and of the foliage into the level's "LevelBasedEnv<side>" objects; a missing band falls back to a
            // lower one, so band 0 is the one every start needs.
            foreach (Enums.EnvCustSlot slot in new[] { Enums.EnvCustSlot.North, Enums.EnvCustSlot.East, Enums.EnvCustSlot.South, Enums.EnvCustSlot.West, Enums.EnvCustSlot.Foliage })
            {
                string name = EnvironmentCustomizationController.GetEnvUpdateAssetName(slot, 0, Enums.EnvEvents.None);
                Resources.Register(name, Prefab(name));
            }
            // The default shelter (item 25001 of Items.xml) that EnvironmentCustomizationSlot puts into the shelter slot.
            Resources.Register("Shelter_Leaf_Pref", Prefab("Shelter_Leaf_Pref"));
            // HedgehogController.InitAwake takes the Character bundle's hedgehogs: the rolling ball and the two standing ones;
            // FeedbackBubble and FingerAnimationController find the spawned one by the tag "Hedgehog".
            Resources.Register("Hedgehog_Ball_Pref", Keeper(Hedgehog<HedgehogBallAnimationController>("Hedgehog_Ball_Pref")));
            Resources.Register("Hedgehog_Pref", Hedgehog<HedgehogStandingAnimationController>("Hedgehog_Pref"));
            Resources.Register("Hedgehog_Goalkeeper_Pref", Keeper(Hedgehog<HedgehogStandingAnimationController>("Hedgehog_Goalkeeper_Pref")));
        }

        static readonly string[] Sides = { "left", "right" };

        // The frog: a root tagged "CharacterController" (MiniGameController.InitAwake reads AnimationController and
        // AnimatorController from it) with the frog model as child (FrogIk, which tags it "Player", and its Animator).
        static GameObject CharacterController()
        {
            GameObject root = Prefab("CharacterController");
            root.tag = "CharacterController";
            // AnimationController.Instance / AnimatorController.Instance / IdleController.Instance / FrogInputHandler.Instance
            // are read by the stage, menu, minigame and need code.
            root.AddComponent<AnimationController>();
            root.AddComponent<AnimatorController>();
            // IdleController.Awake walks IdleAnimations and SetNewIdleIndexForMood picks an entry of the current mood.
            root.AddComponent<IdleController>().IdleAnimations = IdleAnimations();
            // Its body-part raycasts see the layer "Frog" of the bones; a grabbed body part follows a touch origin (with a
            // renderer).
            var input = root.AddComponent<FrogInputHandler>();
            input.RayCastFrogLayer = LayerMask.GetMask("Frog");
            // The scene's input mode: FingerGestures' finger events, so a finger's release always reaches it (also while a pet
            // locks the frog) and a finger on the scene starts the frog's look-at.
            input.iMode = Enums.InputMode.FingerGestures;
            input.TouchOriginPrefab = Prefab("TouchOrigin");
            input.TouchOriginPrefab.AddComponent<MeshRenderer>();
            // The touch origin is the lifted frog's camera path (layer CameraPath), which StageFrogCollider's trigger meets.
            input.TouchOriginPrefab.layer = (int)Enums.Layer.CameraPath;
            var origin = input.TouchOriginPrefab.AddComponent<SphereCollider>();
            origin.radius = 0.1f;
            origin.isTrigger = true;
            KinematicBody(input.TouchOriginPrefab);
            // It stands 0.1 in front of the touched bone: the scene's gesture raycaster passes through its layer, so a finger
            // held on the frog still selects the bone (a pet or tickle).
            FingerGestures.IgnoreLayerMask = 1 << (int)Enums.Layer.CameraPath;
            // FrogIk.Update reads LookController.Instance.IsInLookAtMode; it drives the frog's look-at weights.
            root.AddComponent<LookController>().LookAtSettings = new LookAtSettings();
            // SitLayerController.Instance (FirstThreeMinutesController, AnimationController): the feet animations of the
            // animator's sit layer; SetNewFeetAnimation picks one allowed for the current mood.
            var sit = root.AddComponent<SitLayerController>();
            sit.FeetAnimations = new[] { new FeetAnimation { Description = "Swing", AllowedMoods = new[] { Enums.Mood.Happy, Enums.Mood.Neutral, Enums.Mood.Sad }, AnimatorFlag = "FeetSwing" } };
            sit.MinFeetLoopCount = 2;
            sit.MaxFeetLoopCount = 4;
            // SleepController.Instance (GuiController, MainMenuController, NeedController): the frog's sleep and wake-up.
            // SetCharacterToShelterSleepPosition places the sleeping frog by the current shelter's settings.
            root.AddComponent<SleepController>().ShelterSleepSettings.Add(new ShelterSleepSettings { Description = "Leaf", ShelterId = 25001, SleepLeft = true });
            // LipSync.Instance (GuiController, FirstThreeMinutesController): the frog repeats what it hears; Start takes
            // its AudioSource. While it hears a voice, it opens the mouth by one of its phonemes' blend shapes of the frog's
            // mesh (not the closed one), and blends them back to 0 on silence.
            root.AddComponent<AudioSource>();
            root.AddComponent<LipSync>().BlendShapPhonems = new[] { "A", "E", "O", "M" }
                .Select((name, index) => new LipSync.PhonemBlendShape { Index = index, Name = name, IsClosed = name == "M" }).ToArray();
            // HedgehogController.Instance (the soccer game, the wheel of fortune, the customization) spawns the hedgehog.
            root.AddComponent<HedgehogController>();

            GameObject frog = Child(root, "Frog");
            frog.tag = "Player";
            frog.layer = LayerMask.NameToLayer("Frog");
            // The frog stands where the games send their things and look from: MG5_Manager's flies start at z -5.6, the
            // froggy jump's platforms lie at z -5.3, the rewards land near z -5.5, MenuCamera's poses are near z -8.
            frog.transform.localPosition = FrogPosition;
            // FrogIk [RequireComponent(Animator)]; LipSync, StageController, MG2/MG3 read the Player's Animator.
            frog.AddComponent<Animator>();
            FrogIk ik = frog.AddComponent<FrogIk>();
            // The animation events of the frog's clips go to the Animator's GameObject.
            frog.AddComponent<CharacterEventHandler>();
            var events = frog.AddComponent<AnimationEventHandler>();
            // AnimationEventHandler reads the level-up GUI frames when a level-up animation plays.
            events.LevelUpGuiBabyLevelUp = new LevelUpGuiAnimation();
            events.LevelUpGuiLevelUp = new LevelUpGuiAnimation();
            events.LevelUpGuiEvolution = new LevelUpGuiAnimation();
            // Walker.Instance [RequireComponent(Animator)] walks and jumps the frog (EventController, the wheel of fortune, the
            // soccer game); InitAwake turns each step frame list into times and throws on an empty one.
            var walker = frog.AddComponent<Walker>();
            walker.Footsteps = new[] { "Sounds/Frog/Step_Var1" };
            walker.TurnLeft90StepSoundFrames = new[] { 5f };
            walker.TurnRight90StepSoundFrames = new[] { 5f };
            walker.TurnLeft180StepSoundFrames = new[] { 5f };
            // No Rigidbody: the froggy jump (MiniGameFroggyJumpObjectFrog.OnEnable) adds its own to the Player, which the
            // engine refuses when there is one already; FrogIk.Awake only sets it up when there is one.

            // FrogIk.Awake instantiates EffectorsFrogPrefab as "Effectors_Frog"; IkBodyParts.Init finds the bones by name
            // under the FrogIk object and the effectors by name in the scene; CreateRotationHelper instantiates GoOrangeGizmo.
            ik.EffectorsFrogPrefab = EffectorsFrog();
            ik.GoOrangeGizmo = Prefab("OrangeGizmo");
            ik.GoGreenGizmo = Prefab("GreenGizmo"); // the body drag limit gizmos
            ik.IkBodyparts = new IkBodyParts
            {
                Head = new IkBodyPart(), Body = new IkBodyPart(), ArmLeft = new IkBodyPart(), ArmRight = new IkBodyPart(),
                LegLeft = new IkBodyPart(), LegRight = new IkBodyPart(), IkActive = true, AllowIkInteraction = true
            };
            ik.IkModesSettings = IkModes();
            ik.bodyConstraints = new BodyConstraints();

            // Bones, named as IkBodyParts.GetBone builds the names ("hand_left_bone"); their colliders carry the body
            // tags that FrogInputHandler reads from raycast hits and FrogIk.SetFrogCollider switches.
            GameObject hips = Bone(frog, "hips_bone", new Vector3(0f, 0.35f, 0f), "Body", true);
            GameObject spine = Bone(hips, "spine_bone", new Vector3(0f, 0.15f, 0f), "Body", false);
            GameObject head = Bone(spine, "head_bone", new Vector3(0f, 0.2f, 0f), "Head", true);
            hips.GetComponent<CapsuleCollider>().radius = head.GetComponent<CapsuleCollider>().radius = 0.15f;
            hips.GetComponent<CapsuleCollider>().height = 0.4f;
            head.GetComponent<CapsuleCollider>().center = new Vector3(0f, 0.1f, 0f);
            // CustomizationFrogInventoryBubble finds these face bones by name.
            Child(head, "lower_mouth_right_bone");
            Child(head, "eyebrow_down_right_04");
            Child(head, "eyebrow_up_left_02");
            Child(head, "eyebrow_down_left_01");
            // Pacifier and CartoonFXController find the tongue by tag.
            Child(head, "tongue_bone").tag = "Tongue";
            foreach (string side in Sides)
            {
                float x = side == "left" ? -1f : 1f;
                string armTag = side == "left" ? "Left Arm" : "Right Arm";
                string legTag = side == "left" ? "Left Leg" : "Right Leg";
                GameObject upperArm = Bone(spine, "upper_arm_" + side + "_bone", new Vector3(0.12f * x, 0.1f, 0f), armTag, true);
                GameObject lowerArm = Bone(upperArm, "lower_arm_" + side + "_bone", new Vector3(0.12f * x, 0f, 0f), armTag, true);
                GameObject hand = Bone(lowerArm, "hand_" + side + "_bone", new Vector3(0.1f * x, 0f, 0f), armTag, true);
                // The sitting frog's thighs lie in front of its body, where a finger reaches them (a tickle).
                GameObject upperLeg = Bone(hips, "upper_leg_" + side + "_bone", new Vector3(0.1f * x, -0.05f, -0.15f), legTag, true);
                GameObject lowerLeg = Bone(upperLeg, "lower_leg_" + side + "_bone", new Vector3(0f, -0.15f, 0.15f), legTag, true);
                GameObject foot = Bone(lowerLeg, "foot_" + side + "_bone", new Vector3(0f, -0.15f, 0f), legTag, false);
                var sole = foot.AddComponent<BoxCollider>();
                sole.size = new Vector3(0.1f, 0.05f, 0.15f);
                sole.center = new Vector3(0f, 0.025f, 0.03f);
                KinematicBody(foot);
                // ItemController and AnimationEventHandler find the item mount points by tag.
                string upper = side == "left" ? "Left" : "Right";
                Child(hand, "SlotHand" + upper).tag = "SlotHand" + upper;
                Child(hand, "Mount" + upper + "Hand").tag = "Mount" + upper + "Hand";
                Child(foot, "SlotFoot" + upper).tag = "SlotFoot" + upper;
            }
            foreach (string slot in new[] { "SlotHat", "SlotGlasses", "SlotBeard", "SlotNose" }) Child(head, slot).tag = slot;
            Child(hips, "SlotHip").tag = "SlotHip";
            Child(spine, "SlotSpine").tag = "SlotSpine";

            // FrogShaderDelegator [RequireComponent(SkinnedMeshRenderer)] reads materials[0] (skin) and [1] (eyes) in Awake;
            // LipSync takes the Player's SkinnedMeshRenderer.
            GameObject mesh = Child(frog, "Frog_Mesh");
            var skin = mesh.AddComponent<SkinnedMeshRenderer>();
            skin.sharedMaterials = new[] { new Material(Shader.Find("MyWeatherfrog/FrogRimShader")), new Material(Shader.Find("MyWeatherfrog/FrogRimShader")) };
            mesh.AddComponent<FrogShaderDelegator>();
            return root;
        }

        // The lifted frog's triggers under the GameController (MenuCamera.SetCameraFrogCollider switches them off in the games):
        // the frog's head lifted into CameraFrogColliderUp (above the head at rest) has the camera follow it, coming down into
        // CameraFrogColliderDown (between the two) sets it back; StageController holds both. While the frog is lifted, its touch
        // origin (layer CameraPath) drawn to a side of the screen enters that side's StageFrogCollider, which turns the level a
        // stage on: the stage that lies to that side (the next in StageDirection's order lies to the left).
        static void LiftColliders(GameObject gameController)
        {
            var stage = gameController.GetComponent<StageController>();
            stage.CameraTriggerUp = Trigger(gameController, "CameraFrogColliderUp", new Vector3(0f, 1.6f, -5.6f), new Vector3(6f, 0.2f, 2f));
            stage.CameraTriggerUp.AddComponent<CameraFrogCollider>();
            stage.CameraTriggerDown = Trigger(gameController, "CameraFrogColliderDown", new Vector3(0f, 1.3f, -5.6f), new Vector3(6f, 0.2f, 2f));
            stage.CameraTriggerDown.AddComponent<CameraFrogCollider>();
            foreach (string side in Sides)
            {
                float x = side == "left" ? -1f : 1f;
                GameObject go = Trigger(gameController, "StageFrogCollider" + (side == "left" ? "Left" : "Right"), new Vector3(2f * x, 2f, -5.6f), new Vector3(1f, 4f, 2f));
                go.AddComponent<StageFrogCollider>().Direction = side == "left" ? 1 : -1;
            }
        }

        static GameObject Trigger(GameObject parent, string name, Vector3 position, Vector3 size)
        {
            GameObject go = Child(parent, name);
            go.transform.localPosition = position;
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = true;
            return go;
        }

        // A hedgehog of the Character bundle: its animation controller reads the Animator.
        static GameObject Hedgehog<T>(string name) where T : MonoBehaviour
        {
            GameObject go = Prefab(name);
            go.tag = "Hedgehog";
            go.AddComponent<Animator>();
            go.AddComponent<T>();
            return go;
        }

        // The soccer keeper, standing or rolled up in a jump: the ball that meets its body's collider on "root_bone" bounces
        // off (MiniGameSoccerBall's keeper sound), and MiniGameSoccerGoalkeeper there tells the game that the keeper was hit.
        static GameObject Keeper(GameObject hedgehog)
        {
            GameObject bone = Child(hedgehog, "root_bone");
            bone.transform.localPosition = new Vector3(0f, 0.35f, 0f);
            bone.AddComponent<SphereCollider>().radius = 0.35f;
            bone.AddComponent<MiniGameSoccerGoalkeeper>();
            return hedgehog;
        }

        // FrogSetup.AddRigidbodys gives every collider of the character a kinematic Rigidbody without gravity: the
        // animation moves the bones, and their triggers (the flies, the camera's frog colliders) get their messages.
        static void KinematicBody(GameObject bone)
        {
            var body = bone.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
        }

        static GameObject Bone(GameObject parent, string name, Vector3 localPosition, string tag, bool capsule)
        {
            GameObject bone = Child(parent, name);
            bone.transform.localPosition = localPosition;
            bone.tag = tag;
            bone.layer = LayerMask.NameToLayer("Frog");
            // A limb-sized capsule along the bone (the head and the body get bigger ones); the foot's box sits on the ground.
            if (capsule)
            {
                var c = bone.AddComponent<CapsuleCollider>();
                c.radius = 0.06f;
                c.height = 0.2f;
                c.direction = localPosition.y == 0f ? 0 : 1;
                KinematicBody(bone);
            }
            return bone;
        }

        // The IK targets FrogIk instantiates once; named as IkBodyParts.GetEffector builds them ("HandLeft_Effector"),
        // tagged with the body tags FrogInputHandler compares; Pet and FrogInputHandler read their components.
        static GameObject EffectorsFrog()
        {
            GameObject effectors = Prefab("Effectors_Frog");
            var parts = new[]
            {
                new[] { "Head_Effector", "Head" }, new[] { "Body_Effector", "Body" },
                new[] { "HandLeft_Effector", "Left Arm" }, new[] { "HandRight_Effector", "Right Arm" },
                new[] { "FootLeft_Effector", "Left Leg" }, new[] { "FootRight_Effector", "Right Leg" }
            };
            foreach (var part in parts)
            {
                GameObject effector = Child(effectors, part[0]);
                effector.tag = part[1];
                // IKEffectorRigidbodyBounce pushes the effector's rigidbody (Pet reads it from the head and body effectors).
                effector.AddComponent<Rigidbody>().isKinematic = true;
                effector.AddComponent<IKEffectorRigidbodyBounce>();
                // FrogIk.Update switches each effector's renderer by renderEffectors.
                effector.AddComponent<MeshRenderer>();
            }
            GameObject body = effectors.transform.Find("Body_Effector").gameObject;
            // FrogIk.Awake instantiates them at the origin: the body effector starts at the frog's hips (the Frog at z -5.6
            // on the ground at y 0, its hips 0.35 above), as it leads the IK pass's body from the first frame in the
            // interaction mode that FrogIk.InitAwake sets.
            body.transform.localPosition = new Vector3(0f, 0.35f, -5.6f);
            // FrogInputHandler.InitAwake reads the body effector's FrustumCollisionDetector; Pet rotates it by IKEffectorRotator.
            body.AddComponent<FrustumCollisionDetector>();
            body.AddComponent<IKEffectorRotator>();
            return effectors;
        }

        // FrogIk.SetIkModeTo reads the weights and checks of every mode.
        static IkModesSettings IkModes()
        {
            return new IkModesSettings
            {
                Animation = IkMode(Enums.IkModes.Animation, false), Interaction = IkMode(Enums.IkModes.Interaction, true),
                BodyDrag = IkMode(Enums.IkModes.BodyDrag, true), Lift = IkMode(Enums.IkModes.Lift, true),
                Struggle = IkMode(Enums.IkModes.Struggle, true), Jump = IkMode(Enums.IkModes.Jump, false),
                Clean = IkMode(Enums.IkModes.Clean, true), Pet = IkMode(Enums.IkModes.Pet, true),
                Tickle = IkMode(Enums.IkModes.Tickle, true), LookAt = IkMode(Enums.IkModes.LookAt, true)
            };
        }

        static IkMode IkMode(Enums.IkModes name, bool allowIk)
        {
            return new IkMode
            {
                name = name, check = new Check(),
                Head = new IkBodyPartSettings { AllowIk = allowIk }, Body = new IkBodyPartSettings { AllowIk = allowIk },
                ArmLeft = new IkBodyPartSettings { AllowIk = allowIk }, ArmRight = new IkBodyPartSettings { AllowIk = allowIk },
                LegLeft = new IkBodyPartSettings { AllowIk = allowIk }, LegRight = new IkBodyPartSettings { AllowIk = allowIk },
                LookAtWeights = new LookAtWeights(1), LookAtWeightsMenu = new LookAtWeights(1), LookAtWeightsMenuDrag = new LookAtWeights(1)
            };
        }

        // One blend tree sequence with one idle index for each mood.
        static IdleMoodBlendTreeSequences[] IdleAnimations()
        {
            var moods = new List<IdleMoodBlendTreeSequences>();
            int index = 0;
            foreach (Enums.Mood mood in System.Enum.GetValues(typeof(Enums.Mood)))
            {
                if (mood == Enums.Mood.None) continue;
                var animation = new IdleBlendTreeAnimation { Description = mood.ToString(), IdleIndex = index++, AudioClipPath = new List<string>() };
                var sequence = new IdleBlendTreeSequence { Description = mood.ToString(), IdleBlendTreeAnimations = new[] { animation } };
                moods.Add(new IdleMoodBlendTreeSequences { Description = mood.ToString(), Mood = mood, IdleBlendTreeSequences = new[] { sequence } });
            }
            return moods.ToArray();
        }

        // The level: the scenery that EventController swaps by tag "Environment" and StageController rotates, so the
        // controllers that outlive the swap (StageController, EnvironmentCustomizationController, the cameras) are not here.
        static GameObject WaterfallHills()
        {
            GameObject level = Prefab("WaterfallHills");
            level.tag = "Environment";
            // The level's up is its z axis (x at 270): StageController turns the stages about the level's z and the weather
            // system about y together, MG5_Manager reads the turn back from the angles' y.
            level.transform.localEulerAngles = new Vector3(270f, 0f, 0f);
            // WaterfallHills.Instance switches the four sides' stage and scenery objects.
            var hills = level.AddComponent<global::WaterfallHills>();
            // FrogIk.InitPlatform takes the ground height (and its BoxCollider) from the object tagged "Platform".
            GameObject platform = Child(level, "Platform");
            platform.tag = "Platform";
            platform.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
            // Its top is the ground (FrogIk's groundZeroHeight is its y).
            var ground = platform.AddComponent<BoxCollider>();
            ground.size = new Vector3(20f, 1f, 20f);
            ground.center = new Vector3(0f, -0.5f, 0f);
            // The ground is the stage's scenery (layer Stage), which the frog's own collider does not meet: the froggy jump
            // lays its first platforms below the ground (MiniGameFroggyJumpController.platformStartHeight -0.55 under the
            // frog standing at y 0), and a GameOver platform's trigger, not the ground, catches a frog that falls.
            platform.layer = LayerMask.NameToLayer("Stage");
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Frog"), LayerMask.NameToLayer("Stage"));

            // CameraPathController's StageSettings point at the level's camera and character positions
            // ("Camera_pos_<direction>", "Character_pos_<need>"), so it lives with them.
            var path = level.AddComponent<CameraPathController>();
            var needs = new Dictionary<Stage.StageDirection, Enums.StageNeedSlotType>
            {
                { Stage.StageDirection.South, Enums.StageNeedSlotType.Food }, { Stage.StageDirection.West, Enums.StageNeedSlotType.Fun },
                { Stage.StageDirection.North, Enums.StageNeedSlotType.Energy }, { Stage.StageDirection.East, Enums.StageNeedSlotType.Hygiene }
            };
            int sceneId = 0;
            foreach (var pair in needs)
            {
                string direction = pair.Key.ToString();
                string need = pair.Value.ToString().ToLower();
                GameObject stage = Side(hills, pair.Key, level);
                // EnvironmentCustomizationController finds the level based objects by tag and name suffix.
                Child(level, "LevelBasedEnv" + direction).tag = "LevelBasedEnv";
                // EnvironmentCustomizationController finds the customization slots by tag.
                Slot(stage, "EnvironmentSlot" + direction, EnvironmentCustomizationSlotType.UniversalEnvironmentSlot, sceneId * 10 + 1, sceneId);
                EnvironmentCustomizationSlotType upgrade = pair.Value == Enums.StageNeedSlotType.Food ? EnvironmentCustomizationSlotType.HungerUpgradeSlot
                    : pair.Value == Enums.StageNeedSlotType.Hygiene ? EnvironmentCustomizationSlotType.HygieneUpgradeSlot
                    : pair.Value == Enums.StageNeedSlotType.Fun ? EnvironmentCustomizationSlotType.FunUpgradeSlot : EnvironmentCustomizationSlotType.ShelterSlot;
                Slot(stage, "UpgradeSlot" + direction, upgrade, sceneId * 10 + 2, sceneId);
                // Each stage's positions are where the camera and the frog are once StageController has turned the stage to
                // the front (its z angle for the stage, from South): the frog where it starts, the camera at MenuCamera's start
                // pose, the menu camera at MenuCamera's menu pose of the need (hygiene and medicine alike; energy at the start
                // pose), looking at the frog.
                float turn = -90f * (int)pair.Key;
                Vector3 menu = pair.Value == Enums.StageNeedSlotType.Food ? new Vector3(20.4f, 0f, 0f) : pair.Value == Enums.StageNeedSlotType.Hygiene
                    ? new Vector3(16.9f, 0f, 0f) : pair.Value == Enums.StageNeedSlotType.Fun ? new Vector3(22f, 0f, 0f) : StartRotation;
                Vector3 menuAt = pair.Value == Enums.StageNeedSlotType.Fun ? new Vector3(0f, 1.25f, -8.4f) : pair.Value == Enums.StageNeedSlotType.Energy
                    ? StartPosition : new Vector3(0f, 1f, -8.1f);
                path.StageSettings.Add(new StageInfo
                {
                    Name = direction, StageDirection = pair.Key, StageNeedSlotType = pair.Value,
                    NormalCameraPosition = Place(level, "Camera_pos_" + direction.ToLower(), turn, StartPosition, StartRotation),
                    NormalCharacterPosition = Place(level, "Character_pos_" + direction.ToLower(), turn, FrogPosition, Vector3.zero),
                    StageCustomizationCameraPosition = Place(level, "Camera_pos_" + need, turn, menuAt, menu),
                    StageCustomizationCharacterPosition = Place(level, "Character_pos_" + need, turn, FrogPosition, Vector3.zero)
                });
                sceneId++;
            }
            // The menu position with no need (CameraPathController reads the entry of StageNeedSlotType.None).
            path.StageSettings.Add(new StageInfo
            {
                Name = "Center", StageDirection = Stage.StageDirection.South, StageNeedSlotType = Enums.StageNeedSlotType.None,
                NormalCameraPosition = level.transform.Find("Camera_pos_south").gameObject,
                NormalCharacterPosition = level.transform.Find("Character_pos_south").gameObject
            });
            Child(level, "LevelBasedEnvFoliage").tag = "LevelBasedEnv";
            hills.FoliageStandard = Child(level, "FoliageStandard");
            hills.FoliageSoccer = Child(level, "FoliageSoccer");
            hills.WorldGuiSpawnPanel = Child(level, "WorldGuiSpawnPanel");
            return level;
        }

        // MenuCamera's start pose (startPositionBaby, startRotationBaby) and where the frog stands.
        internal static readonly Vector3 StartPosition = new Vector3(0f, 0.79f, -8.3f), StartRotation = new Vector3(3.8f, 0f, 0f);
        static readonly Vector3 FrogPosition = new Vector3(0f, 0f, -5.6f);

        // A point of the level that is at the world position and rotation given when the level is turned by that z angle.
        static GameObject Place(GameObject level, string name, float turn, Vector3 position, Vector3 rotation)
        {
            GameObject go = Child(level, name);
            Quaternion back = Quaternion.Inverse(Quaternion.Euler(270f, 0f, turn));
            go.transform.localPosition = back * position;
            go.transform.localRotation = back * Quaternion.Euler(rotation);
            return go;
        }

        // A side's stage and scenery objects, which WaterfallHills switches on and off.
        static GameObject Side(global::WaterfallHills hills, Stage.StageDirection direction, GameObject level)
        {
            GameObject stage = Child(level, "Stage" + direction);
            GameObject big = Child(level, "EnvironmentBig" + direction);
            GameObject small = Child(level, "EnvironmentSmall" + direction);
            switch (direction)
            {
                case Stage.StageDirection.South: hills.StageSouth = stage; hills.EnvironmentBigSouth = big; hills.EnvironmentSmallSouth = small; break;
                case Stage.StageDirection.West: hills.StageWest = stage; hills.EnvironmentBigWest = big; hills.EnvironmentSmallWest = small; break;
                case Stage.StageDirection.North: hills.StageNorth = stage; hills.EnvironmentBigNorth = big; hills.EnvironmentSmallNorth = small; break;
                default: hills.StageEast = stage; hills.EnvironmentBigEast = big; hills.EnvironmentSmallEast = small; break;
            }
            return stage;
        }

        static void Slot(GameObject parent, string name, EnvironmentCustomizationSlotType type, int slotId, int sceneId)
        {
            GameObject go = Child(parent, name);
            go.tag = "EnvironmentCustomizationSlot";
            var slot = go.AddComponent<EnvironmentCustomizationSlot>();
            slot.SlotType = type;
            slot.SlotID = slotId;
            slot.SceneID = sceneId;
        }
    }
}
