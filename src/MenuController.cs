/*
 * Runs the main menu. Init puts every animated piece back to its starting state, drops the title
 * in and starts the music. OpenDoor then plays a chain of timed callbacks: the play button fades,
 * the door opens, the character walks in and blinks, and a scene transition follows.
 * EnableLanguages slides the language overlay in or out. While that tween runs, IsAnimating
 * reports true, and IsLanguagesEnabled reports the state last requested.
 */
using UnityEngine;

using DG.Tweening;

using SyteRoLibrary;

public class MenuController : BaseController 
{
    /// <summary>
    /// Set in Awake, so it refers to whichever instance woke last.
    /// </summary>
    public static MenuController Instance;

    public ButtonController sounds_btn;
    public ButtonController music_btn;

    public SpriteRenderer play_btn_render;

    public Animator door_anim;

    public Transform character;
    public GameObject character_blink;

    public Transform language_selector;
    public SpriteRenderer fade;

    public SpriteRenderer title;

    public AudioSource source;
    public AudioClip music;

    public ButtonController languages_btn;
    public ButtonController[] languages;

    private bool animating;
    private bool languages_enabled;

    /// <summary>
    /// Local y the selector rests at while hidden; it slides from here down to local y 0 when
    /// shown.
    /// </summary>
    private float language_dy = 10.0f;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Undoes what OpenDoor and EnableLanguages change, so the menu can be shown again in its
    /// starting state.
    /// </summary>
    public override void Init()
    {
        sounds_btn.Init();
        music_btn.Init();

        Color tmpColor = play_btn_render.color;
        tmpColor.a = 1.0f;
        play_btn_render.color = tmpColor;

        door_anim.SetBool("Opening", false);

        Vector3 position = character.transform.position;
        position.x = -3.0f;
        character.transform.position = position;
        character_blink.SetActive(false);

        Vector3 titlePosition = title.transform.position;
        titlePosition.y = 7.5f;
        title.transform.position = titlePosition;
        // The title starts at world y 7.5, waits 1 second, then bounces down over 1 second to
        // local y 4.2.
        title.transform.DOLocalMoveY(4.2f, 1.0f).SetDelay(1.0f).SetEase(Ease.OutBounce);

        AudioController.PlayMusic(source, music, true);

        fade.gameObject.SetActive(false);
        language_selector.gameObject.SetActive(false);

        animating = false;
        languages_enabled = false;

        SetupLanguagesBtn();
    }

    public override void Release()
    {
        door_anim.SetBool("Opening", false);
    }

    public void OpenDoor()
    {
        // Nothing in this class unlocks input again; the sequence ends in a scene transition.
        InputManager.Instance.LockListener(true);

        // The steps are chained through callbacks: 0.3 s fade, door opens, 0.5 s wait, 1 s walk,
        // 0.2 s blink, so the transition starts about 2 seconds after the click.
        play_btn_render.DOFade(0.0f, 0.3f).OnComplete(() => 
        {
            door_anim.SetBool("Opening", true);

            DOVirtual.DelayedCall(0.5f, () => 
            {
                MoveCharacter();
            });
        });
    }

    public void MoveCharacter()
    {
        character.transform.DOMoveX(0.0f, 1.0f).SetEase(Ease.Linear).OnComplete(() => 
        {
            character_blink.SetActive(true);

            DOVirtual.DelayedCall(0.2f, () => 
            {
                character_blink.SetActive(false);

                // The Map scene comes first while the intro or a pending cutscene is flagged;
                // otherwise play goes straight to Playground.
                if (MapController.Instance.IsIntro || MapController.Instance.NeedShowCutscene)
                {
                    GameManager.Instance.LayoutTransition(GameManager.Scenes.Map);
                }
                else
                {
                    GameManager.Instance.LayoutTransition(GameManager.Scenes.Playground);
                }
            });
        });
    }

    /// <summary>
    /// Opens or closes the language selector: it slides down from language_dy above its place while the fade
    /// darkens the menu, and back.
    /// </summary>
    public void EnableLanguages(bool enable)
    {
        float time = 0.3f;
        animating = true;
        languages_enabled = enable;

        // Start values are reset only when opening. Closing tweens from wherever the selector and
        // fade currently are.
        if (enable)
        {
            Vector3 position = language_selector.localPosition;
            position.y = language_dy;
            language_selector.localPosition = position;
            Color color = fade.color;
            color.a = 0.0f;
            fade.color = color;
        }
        // Both objects are activated even when closing, so the closing tween stays visible; the
        // completion callback hides them.
        fade.gameObject.SetActive(true);
        language_selector.gameObject.SetActive(true);

        fade.DOFade(enable ? 0.5f : 0.0f, time);
        // animating is cleared only in this callback, so IsAnimating stays true for the whole 0.3
        // s.
        language_selector.DOLocalMoveY(enable ? 0.0f : language_dy, time).OnComplete(() =>
        {
            fade.gameObject.SetActive(enable);
            language_selector.gameObject.SetActive(enable);
            animating = false;
        });
    }

    public void SetupLanguagesBtn()
    {
        for (int i = 0; i < languages.Length; i++)
        {
            // Matches a button's GameObject name to the current language name, and the first match
            // wins. If nothing matches, languages_btn keeps its current sprites.
            if (languages[i].name.Equals(Languages.Instance.GetLanguageName()))
            {
                languages_btn.sprites = languages[i].sprites;
                break;
            }
        }

        // Runs after the sprite swap, so Init sees the chosen sprites.
        languages_btn.Init();
    }

    public bool IsAnimating
    {
        get
        {
            return animating;
        }
    }

    public bool IsLanguagesEnabled
    {
        get
        {
            return languages_enabled;
        }
    }
}
