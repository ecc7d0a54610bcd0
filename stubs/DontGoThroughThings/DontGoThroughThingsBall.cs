// Stand-in for the DontGoThroughThings anti-tunnelling script on the ball, written for this project's scripts; physics is inert, so it does nothing.
using UnityEngine;

public class DontGoThroughThingsBall : MonoBehaviour
{
}
