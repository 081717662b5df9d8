using DalnoRa.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DalnoRa.Game.Popups
{
    /// <summary>
    /// The popup that starts a level.
    /// </summary>
    public class StartGamePopup : Popup
    {
        [SerializeField]
        private Text levelText;

        public void LoadLevelData(int levelNum)
        {
            levelText.text = levelNum.ToString();
        }
    }
}
