/*
 * Lets a toy brick break loose as a physics body and later glide back to where it sat. OnInitToy,
 * raised by the root BrickToyController, records the resting pose. GoPhysical unparents the brick
 * and gives it a Rigidbody on the Toy layer. OnInitRebuild reparents it to the root bone, removes
 * the Rigidbody, stores the current pose and sets doRebuild. Update then blends from that pose
 * back to the resting pose over retransformTime seconds.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BrickToyController))]
public class PhysicalBrick : MonoBehaviour 
{
    public bool IsPhysical { get; private set; }
 
    private Vector3 PrePhysicPosition;
    private Quaternion PrePhysicRotation;

    private Vector3 PostPhysicPosition;
    private Quaternion PostPhysicRotation;

    private bool doRebuild;
    private float t;
    private float retransformTime = 1.0f;

    private BrickToyController brickToyController;

    void Awake()
    {
        // Subscribing happens in OnEnable and unsubscribing in OnDisable, so a brick disabled and
        // enabled again subscribes once more.
        brickToyController = gameObject.transform.root.GetComponent<BrickToyController>();
    }

    void OnEnable()
    {
        brickToyController.OnInitRebuild += OnInitRebuild;
        brickToyController.OnInitToy += OnInitToy;
    }

    void OnDisable()
    {
        brickToyController.OnInitRebuild -= OnInitRebuild;
        brickToyController.OnInitToy -= OnInitToy;
    }

    void OnInitToy()
    {
        PrePhysicPosition = transform.position;
        PrePhysicRotation = transform.rotation;
    }

    void Update()
    {
        if (doRebuild)
        {
            // t rises linearly at 1/retransformTime per second, and MoveTowards caps it at exactly
            // 1. With retransformTime 2 at 60 frames per second, t climbs about 0.0083 per frame
            // and reaches 1 after 2 seconds.
            t = Mathf.MoveTowards(t, 1, Time.deltaTime * (1.0f / retransformTime));
            transform.position = Vector3.Slerp(PostPhysicPosition, PrePhysicPosition, t);
            transform.rotation = Quaternion.Slerp(PostPhysicRotation, PrePhysicRotation, t);

            if (t >= 1.0f)
            {
                doRebuild = false;
            }
        }
    }

    // this method isnt used, but some animation could
    IEnumerator Rebuild()
    {
        while (t < 1.0f)
        {
            t = Mathf.MoveTowards(t, 1, Time.deltaTime * (1.0f / retransformTime));
            transform.position = Vector3.Slerp(PostPhysicPosition, PrePhysicPosition, t);
            transform.rotation = Quaternion.Slerp(PostPhysicRotation, PrePhysicRotation, t);

            yield return null;
        }

        print(name + " reset rebuild");

        doRebuild = false;
    }

    void OnInitRebuild(float setRetransformTime)
    {
        retransformTime = setRetransformTime;

        // Only a brick that went physical is rebuilt. t restarts at 0 so the blend in Update
        // begins at the pose the brick fell to.
        if (IsPhysical)
        {
            transform.parent = brickToyController.RootBone.transform;

            PostPhysicPosition = transform.position;
            PostPhysicRotation = transform.rotation;
            if (rigidbody)
            {
                Destroy(gameObject.rigidbody);
            }
            gameObject.layer = LayerMask.NameToLayer("Default");
            doRebuild = true;
            IsPhysical = false;
            t = 0.0f;
        }
    }

    public void GoPhysical()
    {
        // A brick that is already physical or still blending back is ignored, so a second call
        // does not add another Rigidbody.
        if (!IsPhysical && !doRebuild)
        {
            transform.parent = null;

            Rigidbody rb = gameObject.AddComponent<Rigidbody>();

            ToyPhysicSettings phSettings = brickToyController.ToyController.GetCurrentToyPhysicSettings();

            if (phSettings == null)
            {
                Debug.LogError(
                    "Error: Unable to get ToyPhysicSettings of the current toy");
                return;
            }

            rb.mass = phSettings.Mass;
            rb.drag = phSettings.Drag;

            gameObject.layer = LayerMask.NameToLayer("Toy");
            IsPhysical = true;
        }
    }
}
