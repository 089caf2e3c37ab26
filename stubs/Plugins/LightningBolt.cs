// Stand-in for the LightningBolt effect script (Unity standard assets, global namespace): the game's
// scripts only set its target, so it holds the end point and draws nothing.
using UnityEngine;

public class LightningBolt : MonoBehaviour
{
    public Transform target;
}
