/*
 * Builds two lists of app entries, each under its own layout container. AddItem and AddItem2
 * instantiate a prefab, fill its ItemView with the entry's name, sprite and click action, and
 * parent it under _fitter or _fitter2. ClearList destroys the children of both containers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia.MoreAppsPage
{
    public class MoreAppsScrollController : MonoBehaviour
    {
        [SerializeField]
        Image _itemPrefab;
        [SerializeField]
        Image _eigenwerbungprefab;
		
        [SerializeField]
        ContentSizeFitter _fitter;
        [SerializeField]
        ContentSizeFitter _fitter2;
		
        /// <summary>
        /// Counts entries added through AddItem and is reset to zero by ClearList.
        /// </summary>
        public int _itemCount;
		
        int _itemCount2 = 0;

        public int ItemCount
        {
            get
            {
                return _itemCount;
            }
        }

        void Awake()
        {

        }

        void Update()
        {
            Debug.Log(_itemCount);
        }

        public void AddItem(MoreAppsHandler.ItemContainer itemData)
        {

            Image newItem = Instantiate(_itemPrefab);
            // The prefab must carry an ItemView on its root object, or the next line throws.
            ItemView _itemView = newItem.GetComponent<ItemView>();

            _itemView.btn.onClick.AddListener(itemData.btnAction);
            _itemView.appName.text = itemData.appName;
            _itemView.icon.sprite = itemData.sprite;

            newItem.transform.SetParent(_fitter.transform);
            // SetParent keeps world scale by default, so a scaled canvas would resize the item
            // unless local scale is reset.
            newItem.transform.localScale = Vector3.one;

            _itemCount++;
        }

        public void AddItem2(MoreAppsHandler.ItemContainer itemData)
        {

            Image newItem = Instantiate(_eigenwerbungprefab);
            ItemView _itemView = newItem.GetComponent<ItemView>();

            _itemView.btn.onClick.AddListener(itemData.btnAction);
            _itemView.appName.text = itemData.appName;
            _itemView.icon.sprite = itemData.sprite;

            newItem.transform.SetParent(_fitter2.transform);
            newItem.transform.localScale = Vector3.one;

            _itemCount2++;
        }

        public void ClearList()
        {
            _itemCount = 0;
            foreach (Transform Child in _fitter.transform)
            {
                // Destroy is deferred to the end of the frame, so the loop still enumerates every
                // child safely.
                if (Child != _fitter.transform)
                    Destroy(Child.gameObject);
            }

            foreach (Transform Child in _fitter2.transform)
            {
                if (Child != _fitter2.transform)
                    Destroy(Child.gameObject);
            }
        }
    }
}
