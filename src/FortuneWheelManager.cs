using System.Collections;
using UnityEngine;

/// <summary>
/// The fortune wheel, whose spin can be bought with a rewarded ad.
/// </summary>
public class FortuneWheelManager : MonoBehaviour
{
    public static FortuneWheelManager instance;

    [SerializeField]
    private rwCheckAds adButton;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Keeps the wheel's ad button locked while no rewarded ad is ready.
    /// </summary>
    public IEnumerator CheckAds()
    {
        return adButton.CheckAds();
    }
}
