/*
 * Hides its own object at start and wires the button to ask the purchaser to restore earlier
 * in-app purchases.
 */
using UnityEngine;
using UnityEngine.UI;

namespace _TheGame.Scripts.Settings
{
    public class RestorePurchases : MonoBehaviour
    {
        [SerializeField] private Button button;
        
        private void Start()
        {
            gameObject.SetActive(false);
            button.onClick.AddListener(TryRestoringIap);
        }

        private static void TryRestoringIap()
        {
            InAppPurchaser.Instance.RestorePurchases();
        }
    }
}
