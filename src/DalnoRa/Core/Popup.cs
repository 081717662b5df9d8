using UnityEngine;

namespace DalnoRa.Core
{
    /// <summary>
    /// The base class of the popups.
    /// </summary>
    public class Popup : MonoBehaviour
    {
        public BaseScene parentScene;
    }
}
