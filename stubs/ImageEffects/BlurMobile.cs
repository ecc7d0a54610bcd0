// Stand-in for the mobile blur camera effect (BlurMobile), written for this project's scripts; it keeps its settings and draws nothing.
using UnityEngine;

public class BlurMobile : MonoBehaviour
{
    public float blurSize = 0f;
    public int downsample = 0;
    public int blurIterations = 0;
}
