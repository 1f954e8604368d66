/*
 * Shows one catalog entry and sets its look from two flags. Unlocked picks the colourful icon over
 * the dark one, and unlocked but not bought shows the price and the buy button. Init refills the
 * localized label and price on every call, while BuyItem and UnblockItem switch straight to the
 * bought or unlocked look.
 */
using UnityEngine;

public class CatalogItem : MonoBehaviour
{
    public Sprite icon_dark;
    public Sprite icon_colorful;

    public int price;
    public string text_label;

    public SpriteRenderer icon_render;
    public TextMesh text_description;
    public TextMesh text_price;

    public GameObject button;
    public GameObject check_icon;

    public CatalogUpgradeType upgrade_type;

    public void Init(bool enable, bool bought)
    {
        text_description.text = LocalizationManager.Instance.GetString(text_label);
        text_price.text = "$ " + price.ToString();

        TextMeshController _text = text_description.GetComponent<TextMeshController>();
        // Awake is called by hand here so the component is set up before WrapText uses it.
        _text.Awake();
        _text.WrapText(LocalizationManager.Instance.GetString(text_label));

        SetupObjects(enable, bought);
    }
    public void Release()
    {
    }

    public void BuyItem()
    {
        SetupObjects(true, true);
        
    }

    public void UnblockItem()
    {
        SetupObjects(true, false);
    }

    private void SetupObjects(bool enable, bool bought)
    {
        icon_render.sprite = enable ? icon_colorful : icon_dark;
        text_price.gameObject.SetActive(enable && !bought);
        button.SetActive(enable && !bought);
        // The check icon depends on bought alone, so bought with enable false shows a check over
        // the dark icon.
        check_icon.SetActive(bought);
    }
}
