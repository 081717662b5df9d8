using DalnoRa.Core;
using DalnoRa.Game.Common;
using UnityEngine;

namespace DalnoRa.Game.Popups
{
    /// <summary>
    /// The shop popup where coins are bought.
    /// </summary>
    public class BuyCoinsPopup : Popup
    {
        [SerializeField]
        private GameObject loadingPopup;

        /// <summary>
        /// Starts the purchase of the given item of the game configuration.
        /// </summary>
        public void OnBuyButtonPressed(int numItem)
        {
            loadingPopup.SetActive(true);
            var item = PuzzleMatchManager.instance.gameConfig.iapItems[numItem];
            PuzzleMatchManager.instance.iapManager.controller.InitiatePurchase(item.storeId);
        }

        public void CloseLoadingPopup()
        {
            loadingPopup.SetActive(false);
        }
    }
}
