/*
 * Unity component whose Start and Update hooks are empty, so it does nothing.
 */
using UnityEngine;

public class AdvertisementController : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
