/*
 * Maps a fixed set of keys to English strings: a lookup returns the text for a known key and
 * otherwise the key itself, so an unlisted key shows up as its own name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts in English; a key without a text is shown as it is.
/// </summary>
public class LocalisationTexts : MonoBehaviour
{
    private readonly Dictionary<string, string> texts = new Dictionary<string, string>
    {
        { "Youpurchased", "You purchased" },
        { "error", "Error" },
        { "DuplicateTransaction", "This purchase was already made." },
        { "ExistingPurchasePending", "A purchase is already pending." },
        { "PaymentDeclined", "The payment was declined." },
        { "ProductUnavailable", "This product is not available." },
        { "PurchasingUnavailable", "Purchasing is not available." },
        { "SignatureInvalid", "The purchase could not be verified." },
        { "Unknown", "The purchase failed." },
        { "UserCancelled", "The purchase was cancelled." },
    };

    public string GetLocalisedText(string key)
    {
        // Keys are case-sensitive, so "error" gives "Error" while "Error" comes back unchanged.
        return texts.TryGetValue(key, out var text) ? text : key;
    }
}
