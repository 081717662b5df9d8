using UnityEngine;

namespace DalnoRa.Game.Common
{
    /// <summary>
    /// This class manages the player's coins.
    /// </summary>
    public class CoinsSystem
    {
        /// <summary>
        /// Adds the given amount to the player's saved coins.
        /// </summary>
        public void BuyCoins(int amount)
        {
            PlayerPrefs.SetInt("num_coins", PlayerPrefs.GetInt("num_coins") + amount);
        }
    }
}
