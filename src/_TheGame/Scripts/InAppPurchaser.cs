// Billing stand-in: there is no store here, so nothing is ever paid unless a test says so.
using System;
using UnityEngine;

namespace _TheGame.Scripts
{
    /// <summary>
    /// Buys and restores the premium purchase. Unpaid, a purchase fails and a restore finds
    /// nothing.
    /// </summary>
    public class InAppPurchaser
    {
        private static InAppPurchaser instance;

        public static InAppPurchaser Instance
        {
            get { return instance ?? (instance = new InAppPurchaser()); }
        }

        private bool paid;

        /// <summary>
        /// For tests only: plays the store's answer that premium was paid (or not). Nothing in the
        /// game or the start calls it, and it stays set for the life of the process.
        /// </summary>
        public void SetPaid(bool isPaid)
        {
            paid = isPaid;
        }

        /// <summary>
        /// Calls onSuccess when paid, otherwise onError. The caller grants premium itself.
        /// </summary>
        public void BuyPremium(Action onSuccess, Action onError)
        {
            if (paid)
            {
                Debug.Log("Purchase: premium bought");
                onSuccess();
            }
            else
            {
                Debug.Log("Purchase: premium could not be bought");
                onError();
            }
        }

        /// <summary>
        /// Grants premium through DataPersistence when paid; otherwise there is nothing to restore.
        /// </summary>
        public void RestorePurchases()
        {
            if (paid)
            {
                Debug.Log("Purchase: premium restored");
                DataPersistence.Instance.PurchasePremium();
            }
            else
            {
                Debug.Log("Purchase: nothing to restore");
            }
        }
    }
}
