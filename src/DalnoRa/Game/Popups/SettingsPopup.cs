using DalnoRa.Core;

namespace DalnoRa.Game.Popups
{
    /// <summary>
    /// The game's settings popup.
    /// </summary>
    public class SettingsPopup : Popup
    {
    }
}
