/*
 * Runs a step-by-step catalog tutorial. Each step shows one step object, a localized hint and a
 * finger pointing at the object the player must click. The PlayerPrefs value "catalog_tutorial"
 * stays 1 until DisableTutorial writes 0, and that value decides both whether the tutorial is
 * needed and whether it is finished. Input is locked while the hint window fades, and NextStep
 * advances current_step only after the fade out completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class CatalogTutorial : MonoBehaviour
{
    public static CatalogTutorial Instance;

    private bool is_tutorial_active;

    private int current_step;

    public GameObject tutorial_group;
    public GameObject[] steps;
    public GameObject[] step_click_objects;
    public RectTransform finger_hint;

    public CanvasGroup hint_window;
    public Text hint_text;

    public bool IsTutorialActive
    {
        get { return is_tutorial_active; }
    }

    public bool IsTutorialFinished
    {
        // A missing key counts as not finished, because the default is 1.
        get { return PlayerPrefs.GetInt("catalog_tutorial", 1) == 0; }
    }

    // Use this for initialization
    private void Awake()
    {
        Instance = this;
    }

    public void Init()
    {
        is_tutorial_active = false;
        current_step = 0;
        tutorial_group.SetActive(false);
    }

    public bool NeedEnableTutorial()
    {
        // The bank must hold more than 80: a balance of 80 does not start the tutorial, while 81
        // does.
        return (MoneyController.Instance.BankMoney > 80 && PlayerPrefs.GetInt("catalog_tutorial", 1) == 1);
    }

    public void DisableTutorial()
    {
        PlayerPrefs.SetInt("catalog_tutorial", 0);
    }

    public void EnableTutorial()
    {
        is_tutorial_active = true;
        hint_window.alpha = 0;
        tutorial_group.SetActive(true);
        current_step = 0;
        SetupFingerHint();
        // Input stays locked until the first hint has finished fading in.
        InputManager.Instance.LockListener(true);
        ShowHintWindow().OnComplete(() => 
        {
            InputManager.Instance.LockListener(false);
        });

    }

    public bool IsCurrentObject(GameObject obj)
    {
        return obj.Equals(step_click_objects[current_step]);
    }

    public void NextStep()
    {
        InputManager.Instance.LockListener(true);
        HideHintWindow().OnComplete(() =>
        {
            current_step++;
            // Once current_step passes the last click object, the tutorial becomes inactive and no
            // further hint is shown.
            if (current_step > step_click_objects.Length - 1)
            {
                is_tutorial_active = false;
            }
            else
            {
                SetupFingerHint();
                // Each new hint starts fading in 0.5 s after the previous one has faded out.
                ShowHintWindow().SetDelay(0.5f).OnComplete(()=> 
                {
                    InputManager.Instance.LockListener(false);
                });               

            }
        });
       
    }

    /// <summary>
    /// Shows the current step's object and text, fading the hint window in.
    /// </summary>
    public Tweener ShowHintWindow()
    {
        for (int i = 0; i < steps.Length; i++)
        {
            // Only the step object matching current_step stays active.
            steps[i].SetActive(i == current_step);
        }
        // The text key is built from the step number, so step 2 reads "catalog_tutorial_2".
        hint_text.text = LocalizationManager.Instance.GetString("catalog_tutorial_" + current_step);

        return hint_window.DOFade(1, 0.5f);
    }

    public Tweener HideHintWindow()
    {
        return hint_window.DOFade(0, 0.5f);
    }

    public void SetupFingerHint()
    {
       // An object without a RectTransform has its world position scaled by 100 and used as the
       // finger's anchored position. A UI object passes its anchored position through unchanged.
       if(step_click_objects[current_step].GetComponent<RectTransform>() == null)
        {
            Vector3 obj_pos = step_click_objects[current_step].transform.position;           
            finger_hint.anchoredPosition = obj_pos * 100;
        }
        else
        {
            Vector3 obj_pos = step_click_objects[current_step].GetComponent<RectTransform>().anchoredPosition;
            finger_hint.anchoredPosition = obj_pos;
        }
        
       
    }
}
