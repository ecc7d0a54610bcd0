/*
 * Starts a character in one of six random animator poses; with LoopPoses off the animator is
 * frozen on that pose's first frame, otherwise each pose plays through and cross-fades to a
 * different random one.
 */
using System;
using UnityEngine;

public class RoadMapCharacter : MonoBehaviour
{
    private const int NumberOfPoses = 6;

    public bool LoopPoses;

    [Range(0f, 0.5f)]
    public float BlendTime = 0.15f;
    
    private string AnimatorPoseNamePrefix = "Roadmap_Pose_";

    private Animator animator;
    private int targetState;
    private string[] poses;

    void Start()
    {
        animator = GetComponent<Animator>();

        SetupRandomPose();
    }

    private void SetupRandomPose()
    {
        if (!animator)
        {
            return;
        }

        poses = new string[NumberOfPoses];

        for (int i = 0; i < NumberOfPoses; i++)
        {
            string posePrefix = AnimatorPoseNamePrefix;
            // Pads to two digits, giving Roadmap_Pose_01 to Roadmap_Pose_06.
            if (i < 10)
            {
                posePrefix += "0";
            }
            posePrefix += (i + 1);
            poses[i] = posePrefix;
        }

        animator.Play(GetRandomPoseHash(), 0, 0f);
        animator.speed = (LoopPoses) ? 1f : 0f;
    }

    private int GetRandomPoseHash()
    {
        int pose;

        // Redraws until the hash differs from the current state's, so a cross-fade never targets
        // the pose already playing.
        while (true)
        {
            int rnd = UnityEngine.Random.Range(0, poses.Length);
            pose = Animator.StringToHash(poses[rnd]);
            if (pose != animator.GetCurrentAnimatorStateInfo(0).nameHash)
            {
                break;
            }
        }
        return pose;
    }

    void Update()
    {
        if (!animator)
        {
            return;
        }

        if (!LoopPoses)
        {
            return;
        }

        if (!animator.IsInTransition(0))
        {
            // Above 1 means a full cycle has played; the transition check avoids restarting a
            // cross-fade mid-blend.
            if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f)
            {
                targetState = GetRandomPoseHash();
                animator.CrossFade(targetState, BlendTime);
            }
        }
    }
}
