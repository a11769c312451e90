// Stands in for the maker's ad and billing bridge SDK (LormeTix.Bridge): no store, no ad network.
// A purchase answers unpaid unless a test marks the product paid; a rewarded ad counts as watched.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace LormeTix.Bridge
{
    public class UnityStringEvent : UnityEvent<string>
    {
    }

    public class BridgeController : MonoBehaviour
    {
        public static BridgeController instance;

        // Products a test's own code marks as paid; nothing in the game or the example fills it.
        internal static readonly HashSet<string> PaidProducts = new HashSet<string>();

        private void Awake()
        {
            instance = this;
        }

        public void PurchaseProduct(string productId, UnityStringEvent callback)
        {
            if (!PaidProducts.Contains(productId))
            {
                Debug.Log("Purchase of " + productId + " was not paid");
                return;
            }
            if (callback != null)
            {
                callback.Invoke(productId);
            }
        }

        public void RestorePurchase()
        {
            Debug.Log("Restore purchases: nothing to restore");
        }

        public void ShowRewardedAd(UnityEvent reward, UnityEvent fail = null)
        {
            Debug.Log("Rewarded ad watched");
            if (reward != null)
            {
                reward.Invoke();
            }
        }

        public void ShowIntersitialAd(UnityEvent closed = null)
        {
        }

        public void RateGame(UnityEvent callback)
        {
            Debug.Log("Rate game");
            if (callback != null)
            {
                callback.Invoke();
            }
        }

        public void ShareGame(UnityEvent callback)
        {
            Debug.Log("Share game");
            if (callback != null)
            {
                callback.Invoke();
            }
        }
    }
}
