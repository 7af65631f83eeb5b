/*
 * Carries one app entry's name, icon and tap action into the list's AddItem calls.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Velnotia.MoreAppsPage
{
    public class MoreAppsHandler
    {
        public class ItemContainer
        {
            public UnityAction btnAction;
            public string appName;
            public Sprite sprite;
        }
    }
}
