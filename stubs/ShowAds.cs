// Stand-in for the ad service: a plain empty behaviour, so that GameManager's reference builds. No ad
// is shown.
using UnityEngine;

public class ShowAds : MonoBehaviour { }
