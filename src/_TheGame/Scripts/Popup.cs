/*
 * Modal popup. Start hides it, makes clicks on the grey veil hide it, positions the content
 * container and fills it with one instance of the content prefab; Show reveals the veil and the
 * container again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace _TheGame.Scripts
{
    public class Popup : MonoBehaviour
    {
        [SerializeField]
        private Button greyVeil;
        [SerializeField]
        private Transform contentContainer;
        [SerializeField]
        private GameObject contentPrefab;

        [SerializeField] private float contentPositionX;
        [SerializeField] private float contentPositionY;
        

        private void Start()
        {
            Hide();
            greyVeil.onClick.AddListener(Hide);
            contentContainer.localPosition = new Vector3(contentPositionX, contentPositionY);
            // The content is created only once, here, so repeated Show calls reuse the same
            // instance.
            Instantiate(contentPrefab, contentContainer);
        }

        private void Hide()
        {
            contentContainer.gameObject.SetActive(false);
            greyVeil.gameObject.SetActive(false);
        }

        public void Show()
        {
            contentContainer.gameObject.SetActive(true);
            greyVeil.gameObject.SetActive(true);
        }
    }
}
