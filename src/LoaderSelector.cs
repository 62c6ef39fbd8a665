/*
 * Wakes with notifications initialised, the Android loader active and the PC and web loaders
 * inactive; all three fields must be assigned. OnGUI draws an empty button mostly outside the
 * top-left corner.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

    public class LoaderSelector : MonoBehaviour
    {
        void OnGUI()
        {
            GUI.Button(new Rect(-3,-3, 4,4), string.Empty);
        }

        public LoaderLogic androidLoader;
        public LoaderLogic pcLoader;
        public LoaderLogic webLoader;

        void Awake()
        {
            Notifications.Initialize();
            NGUITools.SetActiveSelf(pcLoader.gameObject, false);
            NGUITools.SetActiveSelf(webLoader.gameObject, false);
            NGUITools.SetActiveSelf(androidLoader.gameObject, true);
            Debug.Log("Starting UNITY_ANDROID loader");
        }
    }
