// Stands in for the cross-promotion SDK (CrossPromotion): its remote settings as plain fields,
// which the example fills in; nothing here picks what AdCheo shows.
using UnityEngine;

namespace CrossPromotion
{
    public class CrossPromotionController : MonoBehaviour
    {
        public static CrossPromotionController instance;

        public bool EnableCrossPromotion;

        // 1 is on, anything else off.
        public int EnableIconOnMenu;
        public int EnableVideoOnStart;
        public int EnableBannerOnSetting;
        public int EnableVideoOnEndgame;
        public int EnableIconOnEndgame;
        public int EnableBannerOnEndGame;

        public Texture2D appIcon;
        public Texture2D appBanner;
        public string QuickLink;
        public string VideoURL;

        private void Awake()
        {
            instance = this;
        }

        public string GetVideoURL()
        {
            return VideoURL;
        }
    }
}
