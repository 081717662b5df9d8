/*
 * Sets up in-app purchasing with Unity IAP and handles the store's callbacks. The constructor
 * registers every configured coin pack as a consumable, plus one non-consumable ad-removal
 * product, and passes itself as the listener. Unity IAP then calls OnInitialized with the store
 * handles, and later calls ProcessPurchase or OnPurchaseFailed. Each purchase outcome closes the
 * loading state of any open BuyCoinsPopup and shows a localized alert in that popup's parent
 * scene.
 */
using System;
using EasyMobile;
using DalnoRa.Game.Popups;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace DalnoRa.Game.Common
{
    /// <summary>
    /// This class manages the in-app purchases of the game.
    /// </summary>
    public class IapManager : IStoreListener 
    {
        /// <summary>
        /// Needs PuzzleMatchManager.instance and its gameConfig to exist before construction.
        /// Initialization runs asynchronously, so controller and extensions stay null until
        /// OnInitialized is called back.
        /// </summary>
        public IapManager()
        {
            var purchasingModule = StandardPurchasingModule.Instance();
            var builder = ConfigurationBuilder.Instance(purchasingModule);

            // Create here your consumable items.
            foreach (var item in PuzzleMatchManager.instance.gameConfig.iapItems)
            {
                builder.AddProduct(item.storeId, ProductType.Consumable);
            }

            // Here's our non-consumable item.
            builder.AddProduct("no_ads_blast", ProductType.NonConsumable);

            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Set only by OnInitialized; code that starts a purchase through it must wait until
        /// initialization succeeds.
        /// </summary>
        public IStoreController controller { get; private set; }
        public IExtensionProvider extensions { get; private set; }

        public void OnInitialized(IStoreController storeController, IExtensionProvider extensionProvider)
        {
            controller = storeController;
            extensions = extensionProvider;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
        }

        private void OnEnable()
        {
            Advertising.AdsRemoved += AdsRemovedHandler;
        }

        private void AdsRemovedHandler()
        {
            Advertising.AdsRemoved -= AdsRemovedHandler;
        }
        /// <summary>
        /// Finds the catalog entry whose storeId matches the purchased id. An id missing from
        /// iapItems gives no reward. Every branch returns Complete, so the store treats the
        /// transaction as finished either way.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            var purchasedProductId = e.purchasedProduct.definition.id;
            var catalogProduct = PuzzleMatchManager.instance.gameConfig.iapItems.Find(x => x.storeId == purchasedProductId);
            if (catalogProduct != null)
            {
                // The ad-removal product is checked by its literal id and grants no coins.
                if (purchasedProductId == "no_ads_blast")
                {
                    Advertising.RemoveAds();
                }
                else
                {
                    // For example, an entry with numCoins 100 adds 100 coins here, and the alert
                    // then reads the localized "Youpurchased", then 100, then the localized
                    // "coins!".
                    PuzzleMatchManager.instance.coinsSystem.BuyCoins(catalogProduct.numCoins);
                    // Coins are granted even when no BuyCoinsPopup is in the scene; only the alert
                    // depends on finding one.
                    BuyCoinsPopup buyCoinsPopup = UnityEngine.Object.FindObjectOfType<BuyCoinsPopup>();
                    if (buyCoinsPopup != null)
                    {
                        buyCoinsPopup.CloseLoadingPopup();
                        buyCoinsPopup.parentScene.OpenPopup<AlertPopup>("Popups/AlertPopup2",
                        popup => {
                            popup.SetTitle(GameObject.Find("EasyMobile").GetComponent<LocalisationTexts>().GetLocalisedText("Purchase"));
                            popup.SetText(string.Format(GameObject.Find("EasyMobile").GetComponent<LocalisationTexts>().GetLocalisedText("Youpurchased") + " {0} " + GameObject.Find("EasyMobile").GetComponent<LocalisationTexts>().GetLocalisedText("coins!"), catalogProduct.numCoins));
                        }, false);
                    }

                }
            }

            return PurchaseProcessingResult.Complete;
        }


        /// <summary>
        /// Gives the same popup handling as a successful purchase, but shows the localized failure
        /// reason instead of a coin count.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            // A product purchase attempt did not succeed. Check reason for more detail.
            BuyCoinsPopup buyCoinsPopup = UnityEngine.Object.FindObjectOfType<BuyCoinsPopup>();
            if (buyCoinsPopup != null)
            {
                buyCoinsPopup.CloseLoadingPopup();
                buyCoinsPopup.parentScene.OpenPopup<AlertPopup>("Popups/AlertPopup2",
                popup => {

                    popup.SetTitle(GameObject.Find("EasyMobile").GetComponent<LocalisationTexts>().GetLocalisedText("error"));
                    // Only argument index 1 appears in the format, so the message is just the
                    // localized reason text.
                    popup.SetText(string.Format("{1}", product.metadata.localizedTitle, GetPurchaseFailureReasonString(reason)));
                }, false);
            }
        }

        /// <summary>
        /// Maps each failure reason to the localization key of the same name, and any unlisted
        /// value falls back to "Unknown". Every lookup needs a scene object named EasyMobile with a
        /// LocalisationTexts component.
        /// </summary>
        private string GetPurchaseFailureReasonString(PurchaseFailureReason reason)
        {
            switch (reason)
            {
                case PurchaseFailureReason.DuplicateTransaction:
                    return GameObject.Find("EasyMobile").GetComponent<LocalisationTexts>().GetLocalisedText("DuplicateTransaction");
                case PurchaseFailureReason.ExistingPurchasePending:
                    return GameObject.Find("EasyMobile").GetComponent<LocalisationTexts>().GetLocalisedText("ExistingPurchasePending");
                case PurchaseFailureReason.PaymentDeclined:
                    return GameObject.Find("EasyMobile").GetComponent<LocalisationTexts>().GetLocalisedText("PaymentDeclined");
                case PurchaseFailureReason.ProductUnavailable:
                    return GameObject.Find("EasyMobile").GetComponent<LocalisationTexts>().GetLocalisedText("ProductUnavailable");
                case PurchaseFailureReason.PurchasingUnavailable:
                    return GameObject.Find("EasyMobile").GetComponent<LocalisationTexts>().GetLocalisedText("PurchasingUnavailable");
                case PurchaseFailureReason.SignatureInvalid:
                    return GameObject.Find("EasyMobile").GetComponent<LocalisationTexts>().GetLocalisedText("SignatureInvalid");
                case PurchaseFailureReason.Unknown:
                    return GameObject.Find("EasyMobile").GetComponent<LocalisationTexts>().GetLocalisedText("Unknown");
                case PurchaseFailureReason.UserCancelled:
                    return GameObject.Find("EasyMobile").GetComponent<LocalisationTexts>().GetLocalisedText("UserCancelled");
                default:
                    return GameObject.Find("EasyMobile").GetComponent<LocalisationTexts>().GetLocalisedText("Unknown");
            }
        }
    }
}
