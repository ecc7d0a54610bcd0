/*
 * Moves one fly pattern horizontally across the screen in the catch-the-fly mini-game and removes
 * it at the far side. InitPattern must run first, because it fetches the manager that FixedUpdate
 * and Update read. FixedUpdate moves the object while the game plays or the tutorial runs. Update
 * watches the distance to the end point, first to request the next pattern and then to delete this
 * one.
 */
using System;
using System.Linq;
using UnityEngine;

public class MiniGame_CatchTheFlyPattern : MonoBehaviour {

    private Vector3 startPosition;
    private Vector3 endPosition;
    private Vector3 actualPosition;
    private int flyDirection;
    private bool flying;
    private bool hit;
    private float flyAccelerator;

    private bool activateNewPattern;
    private bool patternWithBigFly;

    private MG5_Manager manager;

    void FixedUpdate() {
        if (manager.playState == MG5_Manager.PlayState.Play || manager.IsInTutorialMode) {
            if (flying) {
                actualPosition = transform.position;
                // Time.deltaTime inside FixedUpdate returns the fixed step. Speed is the pattern's
                // accelerator times the manager's RotationAccelerator, with the sign set by
                // direction.
                actualPosition.x += Time.deltaTime * flyDirection * flyAccelerator * manager.RotationAccelerator;
                transform.position = actualPosition;
            }
        }
    }

    void Update() {
        if (patternWithBigFly == false) {

            if (manager.playState == MG5_Manager.PlayState.Play || manager.IsInTutorialMode) {
                if (flying) {

                    // Within 0.2 units of the end, the pattern stops and destroys itself.
                    if (Mathf.Abs(endPosition.x - transform.position.x) < 0.2f) {
                        flying = false;
                        DeletePattern();
                    }

                    if (activateNewPattern == false) {
                        // Within 3.2 units of the end, the manager is asked once for the next fly;
                        // activateNewPattern stops any repeat request.
                        if (Mathf.Abs(endPosition.x - transform.position.x) < 3.2f) {
                            activateNewPattern = true;
                            manager.WaitingForNewFlyObjectInit = true;
                        }
                    }
                }
            }

        }
    }

    public void InitPattern(int direction, float accelerator) {

        manager = MiniGameController.Instance.GetComponentInChildren<MG5_Manager>();

        flyDirection = direction;
        // For direction 1 the pattern runs from x = -3 to x = 8; for -1 it runs from x = 3 to x =
        // -8.
        startPosition = new Vector3(-3 * flyDirection, 0, 0);
        endPosition = new Vector3(-8 * -flyDirection, 0, 0);
        transform.position = startPosition;

        // An accelerator of exactly 0 marks a big-fly pattern. It never moves, and Update skips
        // its end checks, so it is not deleted there.
        if (accelerator == 0) {
            patternWithBigFly = true;
            flyAccelerator = 0;
        } else {
            flyAccelerator = accelerator + manager.LevelAccelerator;
        }

        flying = true;
    }

    void DeletePattern() {

        // The array also holds this object's own transform, so the root is destroyed together with
        // its children.
        Transform[] destroyObjects = this.GetComponentsInChildren<Transform>();

        for (int i = 0; i < destroyObjects.Count(); i++) {
            if (destroyObjects[i] != null) {
                Destroy(destroyObjects[i].gameObject);
            }
        }
        Destroy(gameObject);
    }
}
