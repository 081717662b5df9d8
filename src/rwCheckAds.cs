using System.Collections;
using EasyMobile;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a rewarded-ad button locked while no rewarded ad is ready.
/// </summary>
public class rwCheckAds : MonoBehaviour
{
    /// <summary>
    /// Checks each second for a rewarded ad and unlocks the button once one is ready.
    /// </summary>
    public IEnumerator CheckAds()
    {
        Button button = GetComponent<Button>();
        while (!Advertising.IsRewardedAdReady())
        {
            button.interactable = false;
            yield return new WaitForSeconds(1);
        }
        button.interactable = true;
    }
}
