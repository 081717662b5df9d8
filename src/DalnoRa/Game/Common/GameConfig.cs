using System;
using System.Collections.Generic;

namespace DalnoRa.Game.Common
{
    /// <summary>
    /// The game's configuration, read from game_configuration.json.
    /// </summary>
    [Serializable]
    public class GameConfig
    {
        public List<IapItem> iapItems;
    }
}
