/*
 * Runs the upgrade catalog screen. It keeps one upgrade level per category, loaded from and saved
 * to PlayerPrefs, and uses that level to show each CatalogItem as bought, buyable or locked.
 * LoadUpgrades must run before Init, GetUpgradeGroupLevel, UpdateItemGroup or BuyUpgrade, because
 * it builds the dictionary they all read. A purchase takes two calls: PayItemPrice spends the
 * money, then BuyUpgrade raises the level and redraws the group. SaveUpgrades persists the levels.
 * Init and EnablePage switch the page objects and tween the bookmarks, and ShowNotEnoughMoney
 * plays a fade on a shared text.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CatalogContrloller : BaseController
{

    #region Variables
    /// <summary>
    /// Set in Awake, so it refers to whichever instance woke last.
    /// </summary>
    public static CatalogContrloller Instance;
    
    public GameObject[] catalog_pages;
    public GameObject[] catalog_pages_text;
    public GameObject[] bookmarks;

    public CatalogItem[] rollers;
    public CatalogItem[] tables;
    public CatalogItem[] chairs;
    public CatalogItem[] chefs;
    public CatalogItem[] entertainmnts;
    public CatalogItem[] decorations;

    public Text not_enough_money_text;
    public Text bank_money_text;

    public AudioSource source;
    public AudioClip music;

    private bool not_enough_money_animating;

    /// <summary>
    /// Maps each category to its items and current level. It stays null until LoadUpgrades runs.
    /// </summary>
    private Dictionary<CatalogUpgradeType, CatalogUpgradeGroup> upgrade_groups;
    #endregion

    #region Behaviour functions
    private void Awake()
    {
        Instance = this;
    }
    public void LoadUpgrades() 
    { 
        // A fresh dictionary is built on every call, so calling LoadUpgrades again re-reads
        // PlayerPrefs instead of failing on duplicate keys in Add.
        upgrade_groups = new Dictionary<CatalogUpgradeType, CatalogUpgradeGroup>();

        // With nothing saved, rollers and chefs start at level 1 and the other groups at 0. At
        // level 1, item 0 shows as bought and item 1 as buyable.
        AddUpgradeGroup(CatalogUpgradeType.ROLLERS, rollers, 1);
        AddUpgradeGroup(CatalogUpgradeType.TABLE, tables);
        AddUpgradeGroup(CatalogUpgradeType.CHAIR, chairs);
        AddUpgradeGroup(CatalogUpgradeType.CHEFS, chefs, 1);
        AddUpgradeGroup(CatalogUpgradeType.ENTERTAINMENT, entertainmnts);
        AddUpgradeGroup(CatalogUpgradeType.DECORATIONS, decorations);
    }
    public void SaveUpgrades() 
    { 
        foreach(KeyValuePair<CatalogUpgradeType, CatalogUpgradeGroup> pair in upgrade_groups)
        {
            PlayerPrefs.SetInt(GetSaveKey(pair.Key), pair.Value.upgrade_level);
        }
    }

    string GetSaveKey(CatalogUpgradeType _key)
    {
        // The key is the enum name plus a suffix, so ROLLERS gives "ROLLERS_LEVEL". Renaming an
        // enum member makes its saved level unreachable.
        return _key.ToString() + "_LEVEL";
    }

    private void AddUpgradeGroup(CatalogUpgradeType _key, CatalogItem[] _group, int default_level = 0)
    {
        CatalogUpgradeGroup _catalog_group = new CatalogUpgradeGroup();
        _catalog_group.items = _group;
        // A saved value takes precedence over default_level whenever the key exists.
        _catalog_group.upgrade_level = PlayerPrefs.GetInt(GetSaveKey(_key), default_level);
        upgrade_groups.Add(_key, _catalog_group);
    }

    public int GetUpgradeGroupLevel(CatalogUpgradeType type)
    {
        return upgrade_groups[type].upgrade_level;
    }

    public override void Init()
    {
        // Pages and their text objects share an index, so catalog_pages_text must be at least as
        // long as catalog_pages. Every page is switched on here, and EnablePage(0) below then
        // hides all but the first.
        for (int i = 0; i < catalog_pages.Length; i++)
        {
            catalog_pages[i].SetActive(true);
            catalog_pages_text[i].SetActive(true);
        }
        // The flag is reset here because Release kills the fade tween, and that tween's completion
        // callback is what would have cleared it. Alpha 0 hides the text until ShowNotEnoughMoney
        // runs.
        not_enough_money_animating = false;
        Color color = not_enough_money_text.color;
        color.a = 0;
        not_enough_money_text.color = color;

        SetBankMoney();

        foreach (KeyValuePair<CatalogUpgradeType, CatalogUpgradeGroup> pair in upgrade_groups)
        {
            // Writing each level back means a default level is also persisted the first time the
            // screen opens.
            PlayerPrefs.SetInt(GetSaveKey(pair.Key), pair.Value.upgrade_level);
            InitCatalogItems(pair.Value.items, pair.Value.upgrade_level);
        }

        // Passing true gives the bookmark tweens zero duration, so the first page appears at once.
        EnablePage(0, true);

        AudioController.PlayMusic(source, music, true);
    }

    public override void Release()
    {        
        not_enough_money_text.DOKill();     
        // Only money is saved on leaving the screen; upgrade levels are saved separately by
        // SaveUpgrades.
        MoneyController.Instance.SaveMoney();
    }
    #endregion

    public void SetBankMoney()
    {
        bank_money_text.text = "$ " + MoneyController.Instance.BankMoney;
    }

    public void ShowNotEnoughMoney()
    {
        // The call is ignored while a fade is running, so repeated failed purchases don't restart
        // it. One cycle is a 0.3 s fade in, a 1 s hold and a 0.3 s fade out, 1.6 s in all, before
        // the flag clears.
        if (not_enough_money_animating) return;

        float fade_time = 0.3f;

        not_enough_money_animating = true;
        not_enough_money_text.DOFade(1, fade_time).OnComplete(() =>
        {
            not_enough_money_text.DOFade(0, fade_time).SetDelay(1).OnComplete(() => { not_enough_money_animating = false; });
        });
    }

    private void InitCatalogItems(CatalogItem[] _items, int current_level)
    {
        for(int i = 0; i < _items.Length; i++)
        {
            CatalogItem _item = _items[i];
            // Item i is unlocked when i <= level and bought when i < level. At level 2, items 0
            // and 1 are bought, item 2 is buyable, and items 3 and up stay dark and locked.
            _item.Init(i <= current_level, i < current_level);
        }
    }

    public void EnablePage(int index, bool immediatly = false)
    {
        float time = immediatly ? 0 : 0.5f;

        for(int i = 0; i < catalog_pages.Length; i++)
        {
            Vector3 newPosition = bookmarks[i].transform.localPosition;
            // The chosen page's bookmark moves to local x -0.3 and every other bookmark to 0.2.
            // The bookmarks array needs an entry for each page.
            if (i != index) 
            {
                catalog_pages[i].SetActive(false);
                catalog_pages_text[i].SetActive(false);
                newPosition.x = 0.2f;
            }
            else
            {
                catalog_pages[i].SetActive(true);
                catalog_pages_text[i].SetActive(true);
                newPosition.x = -0.3f;
            }
            bookmarks[i].transform.DOLocalMove(newPosition, time);
        }
    }

    public int GetEnabledPage()
    {
        for (int i = 0; i < catalog_pages.Length; i++)
        {
            // The first active page wins. If no page is active, the method returns 0.
            if (catalog_pages[i].activeSelf) return i;
        }
        return 0;
    }

    public void UpdateItemGroup(CatalogUpgradeType type )
    {
        CatalogUpgradeGroup _catalog_unit = upgrade_groups[type];
        // Redraws the group from its stored level without changing that level.
        InitCatalogItems(_catalog_unit.items, _catalog_unit.upgrade_level);
    }

    /// <summary>
    /// Goes through MoneyController.BuyUpgrade, so a true result has already spent the money.
    /// </summary>
    public bool PayItemPrice(CatalogItem catalog_item)
    {
        return MoneyController.Instance.BuyUpgrade(catalog_item.price);
    }

    /// <summary>
    /// Only raises the level and refreshes the group; paying is left to PayItemPrice and saving
    /// to SaveUpgrades.
    /// </summary>
    public void BuyUpgrade(CatalogItem catalog_item)
    {
        CatalogUpgradeType _key = catalog_item.upgrade_type;
        CatalogUpgradeGroup _group_unit = upgrade_groups[_key];
        // Raising the level by one, for example from 1 to 2, marks the buyable item as bought and
        // unlocks the next one when InitCatalogItems redraws the group.
        _group_unit.upgrade_level++;

        InitCatalogItems(_group_unit.items, _group_unit.upgrade_level);

        // CatalogUpgradeGroup is a struct, so the changed copy is written back.
        upgrade_groups[_key] = _group_unit;
    }
}
