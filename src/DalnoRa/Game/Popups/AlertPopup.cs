using DalnoRa.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DalnoRa.Game.Popups
{
    /// <summary>
    /// A popup that shows a title and a message.
    /// </summary>
    public class AlertPopup : Popup
    {
        [SerializeField]
        private Text titleText;
        [SerializeField]
        private Text bodyText;

        public void SetTitle(string text)
        {
            titleText.text = text;
        }

        public void SetText(string text)
        {
            bodyText.text = text;
        }
    }
}
