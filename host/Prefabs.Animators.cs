// The animator controllers of the prefabs whose Animator the code waits on, as the engine's player reads them from
// the controller assets: the states (full path, length in seconds, looping), the transitions on the parameters that
// the code sets, and the animation events of the clips, named by the code's own hashes (AnimatorStates,
// AnimatorParams, HedgehogStandingAnimationController). And the frog's behaviour animation settings for the level-up
// (AnimationController.BehaviourAnimations, inspector data), which the level-up screen reads.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class Prefabs
    {
        // Seconds that a transition between two states blends.
        const float Blend = 0.15f;

        static partial void RegisterAnimators()
        {
            var character = (GameObject)Resources.Load("CharacterController");
            GameObject frog = character.transform.Find("Frog").gameObject;
            FrogAnimator(frog.GetComponent<Animator>());
            // The frog's avatar: its body is the hips bone, which FrogIk's IK pass moves to the body effector.
            frog.GetComponent<Animator>().bodyBone = frog.transform.Find("hips_bone");
            LevelUpAnimations(character.GetComponent<AnimationController>(), frog.GetComponent<AnimationEventHandler>());
            CrawlAnimations(character.GetComponent<AnimationController>());
            foreach (string name in new[] { "Hedgehog_Pref", "Hedgehog_Goalkeeper_Pref" })
            {
                HedgehogAnimator(((GameObject)Resources.Load(name)).GetComponent<Animator>());
            }
        }

        // The frog's controller: all its state machines are on the base layer (layer 0), where the code looks for them.
        static void FrogAnimator(Animator animator)
        {
            int idle = AnimatorStates.IdleState;
            animator.AddState(idle, 3f, true);

            // The menu pose (CameraPathController plays it when the camera reaches the menu position) while DoOpenMenu holds;
            // back to idle when a menu closes, as before a mini game starts.
            animator.AddState(AnimatorStates.MenuOpenState, 2f, true);
            animator.AddTransition(idle, AnimatorStates.MenuOpenState, -1f, Blend, AnimatorCondition.If(AnimatorParams.DoOpenMenuHash));
            animator.AddTransition(AnimatorStates.MenuOpenState, idle, -1f, Blend, AnimatorCondition.IfNot(AnimatorParams.DoOpenMenuHash));

            // The stage jumps (CameraPathController.MoveCharacterToTarget's GoToJump… triggers, which it waits for before it
            // moves the frog): to a need's area or back to the centre, landing in the menu pose while DoOpenMenu holds.
            foreach (var jump in new[] { new[] { AnimatorStates.StageJumpCenterState, AnimatorParams.GoToJumpCenterHash },
                new[] { AnimatorStates.StageJumpToFoodState, AnimatorParams.GoToJumpFoodHash }, new[] { AnimatorStates.StageJumpToHygieneState, AnimatorParams.GoToJumpHygieneHash } })
            {
                animator.AddState(jump[0], 2f);
                animator.AddTransition(0, jump[0], -1f, Blend, AnimatorCondition.Trigger(jump[1]));
                animator.AddTransition(jump[0], AnimatorStates.MenuOpenState, 1f, Blend, AnimatorCondition.If(AnimatorParams.DoOpenMenuHash));
                animator.AddTransition(jump[0], idle, 1f, Blend, AnimatorCondition.IfNot(AnimatorParams.DoOpenMenuHash));
            }

            // Clap hands (MG3_Manager): the game's idle while DoPlayClapHands holds; a clap on each GoToClap… trigger,
            // back to the game's idle at its end, where the next round starts. A clap lasts 1.3 s (MG3_Manager.animationLength),
            // in which the round is scored.
            int clapIdle = AnimatorStates.ClapHandsIdleState;
            animator.AddState(clapIdle, 1f, true);
            animator.AddTransition(idle, clapIdle, -1f, Blend, AnimatorCondition.If(AnimatorParams.DoPlayClapHandsHash));
            animator.AddTransition(clapIdle, idle, -1f, Blend, AnimatorCondition.IfNot(AnimatorParams.DoPlayClapHandsHash));
            OneShot(animator, clapIdle, AnimatorStates.ClapHandsLeftState, ClapLength, AnimatorParams.GoToClapHandsLeftHash);
            OneShot(animator, clapIdle, AnimatorStates.ClapHandsRightState, ClapLength, AnimatorParams.GoToClapHandsRightHash);
            OneShot(animator, clapIdle, AnimatorStates.ClapHandsBothState, ClapLength, AnimatorParams.GoToClapHandsBothHash);
            OneShot(animator, clapIdle, AnimatorStates.ClapHandsDiagonal01State, ClapLength, AnimatorParams.GoToClapHandsDiag01Hash);
            OneShot(animator, clapIdle, AnimatorStates.ClapHandsDiagonal02State, ClapLength, AnimatorParams.GoToClapHandsDiag02Hash);
            OneShot(animator, clapIdle, AnimatorStates.ClapNoHandsState, ClapLength, AnimatorParams.GoToClapNoHandsHash);

            // Catch the fly on the skateboard (MiniGameController.PlayMinigame, MG5_Manager): the jumping idle while
            // PlayJumpGame holds.
            int jumpIdle = AnimatorStates.JumpIdleState;
            animator.AddState(jumpIdle, 1f, true);
            animator.AddTransition(idle, jumpIdle, -1f, Blend, AnimatorCondition.If(AnimatorParams.PlayJumpGameHash));
            animator.AddTransition(jumpIdle, idle, -1f, Blend, AnimatorCondition.IfNot(AnimatorParams.PlayJumpGameHash));

            // Jump rope (JumpRopeGame): the rope's idle while PlayJumpRope holds; a jump on StartJumpUp, whose landing
            // sends PlayLandSound (CharacterEventHandler); a fall to the front or back on its trigger.
            int ropeIdle = AnimatorStates.JumpRopeIdleState;
            animator.AddState(ropeIdle, 1f, true);
            animator.AddTransition(idle, ropeIdle, -1f, Blend, AnimatorCondition.If(AnimatorParams.PlayJumpRopeHash));
            animator.AddTransition(ropeIdle, idle, -1f, Blend, AnimatorCondition.IfNot(AnimatorParams.PlayJumpRopeHash));
            OneShot(animator, ropeIdle, AnimatorStates.JumpRopeJumpUpState, 0.8f, AnimatorParams.StartJumpUpHash);
            animator.AddStateEvent(AnimatorStates.JumpRopeJumpUpState, 0.6f, "PlayLandSound");
            OneShot(animator, ropeIdle, AnimatorStates.JumpRopeFallFrontState, 2f, AnimatorParams.StartJumpRopeFallFrontHash);
            OneShot(animator, ropeIdle, AnimatorStates.JumpRopeFallBackState, 2f, AnimatorParams.StartJumpRopeFallBackHash);

            // The baby's crawl (Crawler: the tutorial's walks): from any state a start on StartCrawlLeft or StartCrawlRight,
            // the crawl's loop, whose clip moves the frog sideways (its root motion, a unit a second), and on StartCrawlEnd
            // the end, back to idle.
            Crawl(animator, AnimatorStates.CrawlLeftStartState, AnimatorStates.CrawlLeftState, AnimatorStates.CrawlLeftEndState, AnimatorParams.StartCrawlLeftHash, -1f);
            Crawl(animator, AnimatorStates.CrawlRightStartState, AnimatorStates.CrawlRightState, AnimatorStates.CrawlRightEndState, AnimatorParams.StartCrawlRightHash, 1f);
            animator.applyRootMotion = true;

            // The level-up (AnimationController.StartLevelUpAnimation cross-fades to it by its behaviour animation
            // settings, below); back to idle at its end.
            foreach (int levelUp in new[] { AnimatorStates.LevelUpState, AnimatorStates.LevelUpBabyState })
            {
                animator.AddState(levelUp, LevelUpLength);
                animator.AddTransition(levelUp, idle, 1f, Blend);
            }
        }

        // A state played once from another on a trigger, back to it at its end.
        static void OneShot(Animator animator, int from, int state, float length, int trigger)
        {
            animator.AddState(state, length);
            animator.AddTransition(from, state, -1f, Blend, AnimatorCondition.Trigger(trigger));
            animator.AddTransition(state, from, 1f, Blend);
        }

        static void Crawl(Animator animator, int start, int loop, int end, int trigger, float direction)
        {
            animator.AddState(start, 0.5f);
            animator.AddState(loop, 1f, true);
            animator.SetStateRootMotion(loop, new Vector3(direction, 0f, 0f));
            animator.AddState(end, 0.5f);
            animator.AddTransition(0, start, -1f, Blend, AnimatorCondition.Trigger(trigger));
            animator.AddTransition(start, loop, 1f, Blend);
            animator.AddTransition(loop, end, -1f, Blend, AnimatorCondition.Trigger(AnimatorParams.StartCrawlEndHash));
            animator.AddTransition(end, AnimatorStates.IdleState, 1f, Blend);
        }

        // Crawler starts and ends the crawl by these settings' triggers.
        static void CrawlAnimations(AnimationController controller)
        {
            foreach (var (type, trigger) in new[] { (Enums.AnimationType.CrawlLeftStart, "StartCrawlLeft"), (Enums.AnimationType.CrawlRightStart,
                "StartCrawlRight"), (Enums.AnimationType.CrawlLeftEnd, "StartCrawlEnd"), (Enums.AnimationType.CrawlRightEnd, "StartCrawlEnd") })
                controller.BehaviourAnimations.Add(new AnimationSettings { Description = type.ToString(), AnimationType = type, StartBoolName = trigger });
        }

        const float LevelUpLength = 4f;
        const float ClapLength = 1.3f;

        // AnimationController plays the level-up by these settings (the state, the clip's length); AnimationEventHandler
        // opens the level-up screen at the clip's frame ShowGuiFrame (30 frames a second), 80 % into the animation.
        static void LevelUpAnimations(AnimationController controller, AnimationEventHandler events)
        {
            controller.BehaviourAnimations.Add(LevelUpSettings("Level up", Enums.AnimationType.LevelUp, "Frog_level_up", "StartLevelUp"));
            controller.BehaviourAnimations.Add(LevelUpSettings("Baby level up", Enums.AnimationType.LevelUpBaby, "Frog_baby_level_up", "StartLevelUpBaby"));
            events.LevelUpGuiLevelUp.ShowGuiFrame = 96;
            events.LevelUpGuiBabyLevelUp.ShowGuiFrame = 96;
        }

        static AnimationSettings LevelUpSettings(string description, Enums.AnimationType type, string state, string startBool)
        {
            return new AnimationSettings
            {
                Description = description,
                AnimationType = type,
                AnimationCategory = Enums.AnimationCategory.Special,
                AnimationClip = new AnimationClip { length = LevelUpLength, frameRate = 30f },
                AnimationLength = LevelUpLength,
                StartBoolName = startBool,
                MyAnimatorStateInfo = new List<MyAnimatorStateInfo> { new MyAnimatorStateInfo(0, "Base Layer", state) }
            };
        }

        // The standing hedgehog's controller (the Character bundle's Hedgehog_Pref and Hedgehog_Goalkeeper_Pref): its
        // idle, and while DoPlaySoccer holds the goalkeeper's idle, from which it jumps on its triggers and comes back
        // (the soccer game's next shot waits for the keeper's idle); the jump into the ball on StartJumpToGo, which it
        // holds until HedgehogStandingAnimationController swaps it for the rolling ball.
        static void HedgehogAnimator(Animator animator)
        {
            int idle = HedgehogStandingAnimationController.IdleState;
            int soccerIdle = HedgehogStandingAnimationController.SoccerIdleState;
            animator.AddState(idle, 2f, true);
            animator.AddState(soccerIdle, 2f, true);
            animator.AddTransition(idle, soccerIdle, -1f, Blend, AnimatorCondition.If("DoPlaySoccer"));
            animator.AddTransition(soccerIdle, idle, -1f, Blend, AnimatorCondition.IfNot("DoPlaySoccer"));
            animator.AddState(HedgehogStandingAnimationController.JumpToGoState, 0.5f);
            animator.AddTransition(idle, HedgehogStandingAnimationController.JumpToGoState, -1f, Blend, AnimatorCondition.Trigger(HedgehogStandingAnimationController.StartJumpToGoHash));
            animator.AddState(HedgehogStandingAnimationController.SoccerJumpGoToState, 0.5f);
            animator.AddTransition(soccerIdle, HedgehogStandingAnimationController.SoccerJumpGoToState, -1f, Blend, AnimatorCondition.Trigger(HedgehogStandingAnimationController.StartJumpToGoHash));
            OneShot(animator, soccerIdle, HedgehogStandingAnimationController.SoccerSideJumpLeftState, 1f, Animator.StringToHash("StartJumpLeft"));
            OneShot(animator, soccerIdle, HedgehogStandingAnimationController.SoccerSideJumpRightState, 1f, Animator.StringToHash("StartJumpRight"));
            OneShot(animator, soccerIdle, HedgehogStandingAnimationController.SoccerJumpUpState, 1f, Animator.StringToHash("StartJumpUp"));
            OneShot(animator, soccerIdle, HedgehogStandingAnimationController.SoccerFrontalHeaderState, 1f, Animator.StringToHash("StartFrontalHeader"));
        }
    }
}
