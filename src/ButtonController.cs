using UnityEngine;

using DG.Tweening;

namespace SyteRoLibrary
{
    /// <summary>
    /// A sprite button: sprites[0] shows it on, sprites[1] off or disabled. A tap runs the action of its type.
    /// </summary>
    public class ButtonController : InputBase
    {
        public enum ButtonType
        {
            PLAY,
            SOUNDS,
            MUSIC,
            LANGUAGES,
            LANGUAGE,
            NO_ADS,
            RATE_NOW,
            RATE_LATER,
            PAUSE,
            RESUME,
            MENU,
            NEXT_DAY,
            RESTART,
            CATALOG,
            BOOKMARK,
            BUY,
            CATALOG_BACK
        }

        public ButtonType type;
        public Sprite[] sprites;
        public AudioClip click_sound;

        private bool button_enabled = true;

        /// <summary>
        /// The sounds and music buttons show their channel's state; the others whether they are enabled.
        /// </summary>
        public void Init()
        {
            bool on = type == ButtonType.SOUNDS ? AudioController.IsSoundsEnabled()
                : type == ButtonType.MUSIC ? AudioController.IsMusicEnabled()
                : button_enabled;

            GetComponent<SpriteRenderer>().sprite = sprites[on ? 0 : 1];
        }

        public void EnableButton(bool enable)
        {
            button_enabled = enable;
            Init();
        }

        /// <summary>
        /// Ignored while the menu animates or the button is disabled; while the rate dialog is up, only its buttons
        /// answer, even over the catalog tutorial; otherwise, while the tutorial runs, only its current object answers
        /// and moves it on.
        /// </summary>
        public override bool OnTouchDown(Vector2 point)
        {
            if (MenuController.Instance.IsAnimating || !button_enabled)
            {
                return false;
            }

            CatalogTutorial tutorial = CatalogTutorial.Instance;
            if (RateMeDialog.Instance.IsEnabled())
            {
                if (type != ButtonType.RATE_NOW && type != ButtonType.RATE_LATER)
                {
                    return false;
                }
            }
            else if (tutorial.IsTutorialActive)
            {
                if (!tutorial.IsCurrentObject(gameObject))
                {
                    return false;
                }
                NextTutorialStep(tutorial);
            }

            AudioController.PlaySound(click_sound);
            DoAction();
            return true;
        }

        /// <summary>
        /// After the last step the tutorial is marked done, and once its hint has hidden, the group goes and input
        /// is free again.
        /// </summary>
        private void NextTutorialStep(CatalogTutorial tutorial)
        {
            bool last = gameObject == tutorial.step_click_objects[tutorial.step_click_objects.Length - 1];
            tutorial.NextStep();
            if (last)
            {
                tutorial.DisableTutorial();
                tutorial.HideHintWindow().OnComplete(() =>
                {
                    tutorial.tutorial_group.SetActive(false);
                    InputManager.Instance.LockListener(false);
                });
            }
        }

        private void DoAction()
        {
            switch (type)
            {
                case ButtonType.PLAY:
                    MenuController.Instance.OpenDoor();
                    break;
                case ButtonType.SOUNDS:
                    AudioController.EnableSounds(!AudioController.IsSoundsEnabled());
                    Init();
                    break;
                case ButtonType.MUSIC:
                    AudioController.EnableMusic(!AudioController.IsMusicEnabled());
                    Init();
                    break;
                case ButtonType.LANGUAGES:
                    MenuController.Instance.EnableLanguages(!MenuController.Instance.IsLanguagesEnabled);
                    break;
                case ButtonType.LANGUAGE:
                    // Language buttons are named after their column in the strings sheet.
                    Languages.Instance.SetLanguage(name);
                    // Entering the menu again shows its texts in the new language, closes the selector and sets the flag.
                    GameManager.Instance.LayoutTransition(GameManager.Scenes.Menu);
                    break;
                case ButtonType.NO_ADS:
                    BillingManager.Instance.Purchase(BillingManager.SKU_ADMOB);
                    break;
                case ButtonType.RATE_NOW:
                    RateMeDialog.Instance.RateNow();
                    break;
                case ButtonType.RATE_LATER:
                    RateMeDialog.Instance.RateLater();
                    break;
                case ButtonType.PAUSE:
                    PlaygroundController.Instance.Pause(true);
                    break;
                case ButtonType.RESUME:
                    PlaygroundController.Instance.Pause(false);
                    break;
                case ButtonType.MENU:
                    PlaygroundController.Instance.Pause(false);
                    GameManager.Instance.LayoutTransition(GameManager.Scenes.Menu);
                    break;
                case ButtonType.NEXT_DAY:
                case ButtonType.RESTART:
                    GameManager.Instance.LayoutTransition(MapController.Instance.NeedShowCutscene ? GameManager.Scenes.Map : GameManager.Scenes.Playground);
                    break;
                case ButtonType.CATALOG:
                    PlaygroundController.Instance.GoToCatalog = true;
                    GameManager.Instance.LayoutTransition(GameManager.Scenes.Catalog);
                    break;
                case ButtonType.BOOKMARK:
                    CatalogContrloller.Instance.EnablePage(System.Array.IndexOf(CatalogContrloller.Instance.bookmarks, gameObject));
                    break;
                case ButtonType.BUY:
                    Buy(GetComponentInParent<CatalogItem>());
                    break;
                case ButtonType.CATALOG_BACK:
                    GameManager.Instance.LayoutTransition(GameManager.Scenes.Playground);
                    break;
            }
        }

        private void Buy(CatalogItem item)
        {
            CatalogContrloller catalog = CatalogContrloller.Instance;
            if (catalog.PayItemPrice(item))
            {
                catalog.BuyUpgrade(item);
                catalog.SaveUpgrades();
                MoneyController.Instance.SaveMoney();
                catalog.SetBankMoney();
            }
            else
            {
                catalog.ShowNotEnoughMoney();
            }
        }
    }
}
