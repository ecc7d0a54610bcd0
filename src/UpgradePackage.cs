/*
 * On enable the package plays the flying sound, mirrors its spawn x before checkpoint 4 of
 * FirstThreeMinutesController, and starts a coroutine. After 5.5 seconds the coroutine plays the
 * unwrap sound and spawns the overlay effect, then shrinks the package, asks
 * FirstThreeMinutesGuiController to show the upgrade item, and destroys the object one second
 * later.
 */
using UnityEngine;
using System.Collections;

public class UpgradePackage : MonoBehaviour
{
    enum Side{
        Left = -1, Right = 1
    }
    public GameObject OpenPackageOverlayEffect;

    private Animator animator;
    private bool canTap = false;
    private bool hasTapped = false;
    private Side actualSide;

    public string AudioClipFlying;
    public string AudioClipJump;
    public string AudioClipUnwrap;

    void OnEnable(){
        SoundController.Instance.PlayOneShot(this.AudioClipFlying, SoundController.SoundLayer.Fx);
        StartCoroutine(StartOpenPackageAnimation());

        Vector3 spawnPosition = transform.position;
        if (FirstThreeMinutesController.Instance.CurrentCheckPoint < 4)
        {
            // Negating x mirrors the package across world x = 0; for example x 3 becomes -3.
            spawnPosition.x *= -1;
        }
        transform.position = spawnPosition;
    }

    private void PlayJumpSound(){
        SoundController.Instance.PlayOneShot(this.AudioClipJump, SoundController.SoundLayer.Fx);
        if(!this.hasTapped){
            // Repeats every 2.833 seconds for as long as hasTapped stays false.
            Invoke("PlayJumpSound",2.833f);
        }
    }

    private IEnumerator StartOpenPackageAnimation(){

        yield return new WaitForSeconds(5.5f);
        SoundController.Instance.PlayOneShot(this.AudioClipUnwrap, SoundController.SoundLayer.Fx);
        Instantiate(this.OpenPackageOverlayEffect, transform.position + new Vector3((int)this.actualSide * 0.25f, 0, 0), this.OpenPackageOverlayEffect.transform.rotation);

        yield return new WaitForSeconds(0.4f);
        // The package is shrunk to near zero instead of deactivated, so this coroutine keeps
        // running until Destroy.
        transform.localScale = Vector3.one * 0.001f;
        FirstThreeMinutesGuiController.Instance.ShowUpgradeItemAndNeedButton();
        yield return new WaitForSeconds(1f);
        Destroy(this.gameObject);
    }
}
