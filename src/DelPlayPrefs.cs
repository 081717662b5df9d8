/*
 * Unity component whose public methods clear all PlayerPrefs data and set or reset EasyMobile's
 * ad-removal state.
 */
using UnityEngine;
using EasyMobile;

public class DelPlayPrefs : MonoBehaviour
{
    public void DelPrefs()
    {
        PlayerPrefs.DeleteAll();
    }

    public void RestoreAds()
    {
        EasyMobile.Advertising.ResetRemoveAds();
    }

    public void RemoveAds()
    {
        EasyMobile.Advertising.RemoveAds();
    }
}
