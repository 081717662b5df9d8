using DalnoRa.Core;

namespace DalnoRa.Game.Popups
{
    /// <summary>
    /// The popup that offers to buy lives.
    /// </summary>
    public class BuyLivesPopup : Popup
    {
    }
}
