using System;

namespace DalnoRa.Game.Common
{
    /// <summary>
    /// An in-app purchase item of the shop.
    /// </summary>
    [Serializable]
    public class IapItem
    {
        public string storeId;
        public int numCoins;
    }
}
