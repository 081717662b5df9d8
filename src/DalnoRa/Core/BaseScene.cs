using System;
using UnityEngine;
using UnityEngine.UI;

namespace DalnoRa.Core
{
    /// <summary>
    /// The base class of the scenes, which can open popups.
    /// </summary>
    public class BaseScene : MonoBehaviour
    {
        /// <summary>
        /// Opens the popup prefab with the given name in this scene, optionally over a darkened
        /// background.
        /// </summary>
        public void OpenPopup<T>(string popupName, Action<T> onOpened = null, bool darkenBackground = true) where T : Popup
        {
            if (darkenBackground)
            {
                var background = new GameObject("PopupBackground");
                background.AddComponent<Image>().color = new Color(0, 0, 0, 0.5f);
                background.transform.SetParent(transform, false);
            }
            var popup = Instantiate(Resources.Load<GameObject>(popupName)).GetComponent<T>();
            popup.transform.SetParent(transform, false);
            popup.parentScene = this;
            onOpened?.Invoke(popup);
        }
    }
}
