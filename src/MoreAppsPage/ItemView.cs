/*
 * Holds one list entry's button, name label and icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia.MoreAppsPage
{
    public class ItemView : MonoBehaviour
    {
        public Button btn;
        public Text appName;
        public Image icon;
    }
}
