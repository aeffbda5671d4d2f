/*
 * Scriptable asset holding the prefabs placed around a cross-promotion banner: a lock screen plus
 * a default and a custom cancel button. Its menu file name equals
 * CrossConstants.additionalBannerComponentsPath.
 */
using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
    [CreateAssetMenu(fileName = "Additional settings for banner", menuName = "CrossPromotion/Utils/Additional banner settings")]
    public class AdditionalBannerSettings : ScriptableObject
    {
        [SerializeField] public GameObject LockScreenPrefab;
        [Header("Cancel banner prefabs")]
        [Tooltip("Will be picked, if CustomCancelButton is null")]
        public GameObject DefaultCancelButton;
        public GameObject CustomCancelButton;

        void OnEnable()
        {
            if (CustomCancelButton == null)
            {
            }
        }
    }
}
