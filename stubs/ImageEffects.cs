// Stand-in for Unity's standard image-effects package (UnityStandardAssets.ImageEffects): a plain replacement written from what the game calls.
// The blur draws nothing; the host can read whether it is enabled.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour { }
}
