/*
 * Lays out the whole game in code. It creates a Managers object carrying every manager script, one
 * root object per scene controller and a Tutorial root, and fills each controller's fields with
 * children made by Obj, Button and Collider. Art sprites are empty Sprite objects that only carry
 * a name, which is what look prints. Order matters: the playground and catalog are built before
 * the tutorial and the rate dialog refer to their objects. GameManager.controllers is filled in
 * the order of its Scenes enum. Once wiring is done, each parentless object goes through
 * Host.FillPlaceholders, and Host.Load runs last.
 */
using System;
using System.IO;
using System.Linq;
using DG.Tweening;
using SyteRoLibrary;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part: lays out the game's scene in code, as the editor would, and leaves the rest to blank
/// placeholders.
/// </summary>
public static class Scene
{
    public static void Build()
    {
        Host.Reset();

        GameObject managers = new GameObject("Managers");
        Add<Languages>(managers);
        // The strings sheet is read from Resources/strings.csv beside the running program;
        // File.ReadAllText throws if the file is absent, which stops the build here.
        Add<LocalizationManager>(managers).strings = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "strings.csv")));
        Add<LevelsController>(managers);
        Add<MoneyController>(managers);
        Upgrades upgrades = Add<Upgrades>(managers);
        upgrades.tables_sprites = Sprites("table", 4);
        upgrades.tablesclothes_sprites = Sprites("tablecloth", 4);
        upgrades.chairs_sprites = Sprites("chair", 4);
        // Four roller levels with speed 200 + 50 * i, that is 200, 250, 300 and 350, each with its
        // own rollers sprite.
        upgrades.waiter_rollers = Enumerable.Range(0, 4).Select(i => new WaiterRollers { rollers = Art("rollers_" + i), movespeed = 200 + 50 * i }).ToArray();
        upgrades.chefs_coocking_time = new float[] { 10, 8, 6, 4 };
        upgrades.chefs_dishes_count = new int[] { 2, 3, 4 };
        Add<InputManager>(managers);
        Add<BillingManager>(managers);
        Add<AdmobManager>(managers);
        ManagerGoogle google = Add<ManagerGoogle>(managers);
        RateMeDialog rate = Add<RateMeDialog>(managers);
        rate.package_name = "com.example.cafe";
        GameManager game = Add<GameManager>(managers);

        // Root adds the controller and points its self field at the root object, which GameManager
        // switches on and off.
        GameObject splash = Root<SplashController>("Splash");
        Obj("logo", splash.transform, 0, 0, Art("logo"));

        MenuController menu = Root<MenuController>("Menu").GetComponent<MenuController>();
        Transform m = menu.transform;
        // The play button's renderer is kept for the menu; its label is a child TextMesh localized
        // under the key play.
        menu.play_btn_render = Button("play", m, 0, -1, ButtonController.ButtonType.PLAY).GetComponent<SpriteRenderer>();
        Add<TextMeshLocalization>(Add<TextMesh>(Obj("play_text", menu.play_btn_render.transform, 0, 0)).gameObject).localization_key = "play";
        menu.sounds_btn = Button("sounds", m, -7, -4, ButtonController.ButtonType.SOUNDS);
        menu.music_btn = Button("music", m, -5.5f, -4, ButtonController.ButtonType.MUSIC);
        menu.languages_btn = Button("languages", m, 5.5f, -4, ButtonController.ButtonType.LANGUAGES);
        google.purchase_btn = Button("no_ads", m, 7, -4, ButtonController.ButtonType.NO_ADS).gameObject;
        menu.language_selector = Obj("language_selector", m, 0, 0).transform;
        // The language buttons sit at x = -1 and 1 under the selector and are named after
        // languages. ButtonController passes that name to SetLanguage, and their sprites come from
        // flag_English and flag_Russian.
        menu.languages = new[] { "English", "Russian" }.Select((name, i) => Button(name, menu.language_selector, -1 + 2 * i, 0, ButtonController.ButtonType.LANGUAGE, "flag_" + name)).ToArray();

        MapController map = Root<MapController>("Map").GetComponent<MapController>();
        // Cafe icons at x = -6, -2, 2 and 6.
        map.cafe_icons = Enumerable.Range(0, 4).Select(i => Obj("cafe_" + i, map.transform, -6 + 4 * i, 0, Art("cafe_" + i)).GetComponent<SpriteRenderer>()).ToArray();
        map.character_icon = Obj("character_icon", map.transform, 0, 0, Art("character_icon")).GetComponent<SpriteRenderer>();
        map.character_big = Obj("character_big", map.transform, 0, 0, Art("character_big")).transform;
        map.text_group = Add<CanvasGroup>(Obj("text_group", map.transform, 0, 2));
        map.character_text = Add<Text>(Obj("character_text", map.text_group.transform, 0, 0));
        map.tap_to_continue = Add<CanvasGroup>(Obj("tap_to_continue", map.transform, 0, -4));
        Add<UITextLocalization>(Add<Text>(map.tap_to_continue.gameObject).gameObject).localization_key = "tap_to_continue";
        // The map's touch area is a 20 by 12 collider centred on the map, placed at z 10.
        Collider(Add<MapControllerTouch>(Obj("map_touch", map.transform, 0, 0, null, 10)).gameObject, 20, 12);

        PlaygroundController playground = BuildPlayground();
        CatalogContrloller catalog = BuildCatalog();
        BuildTutorial(playground, catalog);

        // The rate dialog hangs under the playground at z -3, so it is active only while the
        // playground root is.
        rate.dialog = Obj("rate_dialog", playground.transform, 0, 0, Art("rate_dialog"), -3);
        Add<UITextLocalization>(Add<Text>(Obj("rate_text", rate.dialog.transform, 0, 1)).gameObject).localization_key = "rate_text";
        Button("rate_now", rate.dialog.transform, -1, -1, ButtonController.ButtonType.RATE_NOW);
        Button("rate_later", rate.dialog.transform, 1, -1, ButtonController.ButtonType.RATE_LATER);

        // Must follow the Scenes enum order (Splash, Menu, Map, Playground, Catalog), because
        // LayoutTransition indexes this array by the enum value. Tutorial is not listed, so scene
        // switches never deactivate it.
        game.controllers = new BaseController[] { splash.GetComponent<SplashController>(), menu, map, playground, catalog };

        // Parentless objects here include Managers, the five scene roots and Tutorial; their whole
        // subtrees are created by this point.
        foreach (GameObject root in Host.Objects.Where(o => o.transform.parent == null))
        {
            Host.FillPlaceholders(root);
        }
        Host.Load();
    }

    private static PlaygroundController BuildPlayground()
    {
        PlaygroundController p = Root<PlaygroundController>("Playground").GetComponent<PlaygroundController>();
        Transform t = p.transform;

        // Three tables at x = -3, 0 and 3, each with a 2 by 1 collider and chairs one unit to
        // either side.
        p.tables = Enumerable.Range(0, 3).Select(i =>
        {
            Table table = Add<Table>(Obj("table_" + i, t, -3 + 3 * i, 0));
            Collider(table.gameObject, 2, 1);
            table.upgrade_levels = new[] { 0, 1, 2, 3 };
            table.table_render = Obj("table_render", table.transform, 0, 0).GetComponent<SpriteRenderer>();
            table.tablecloth_render = Obj("tablecloth", table.transform, 0, 0.1f).GetComponent<SpriteRenderer>();
            table.left_chair = Obj("chair_left", table.transform, -1, 0).transform;
            table.right_chair = Obj("chair_right", table.transform, 1, 0).transform;
            // The chair renderers are the empty SpriteRenderers that Obj put on the chair objects.
            table.chair_left_render = table.left_chair.GetComponent<SpriteRenderer>();
            table.chair_right_render = table.right_chair.GetComponent<SpriteRenderer>();
            return table;
        }).ToArray();
        p.flowers = Sprites("flowers", 2);
        // Dish price is 10 + 3 * i: soup 10, salad 13, steak 16, cake 19. Only the even indices,
        // soup and steak, need a plate.
        p.food = new[] { "soup", "salad", "steak", "cake" }.Select((name, i) => new DishSprite { sprite = Art(name), plate = Art("plate"), need_plate = i % 2 == 0, price = 10 + 3 * i }).ToArray();
        // Two bar places at x = 4.5 and 6, y 3, each with a 1 by 1 collider.
        p.bar_places = Enumerable.Range(0, 2).Select(i => Collider(Add<BarPlace>(Obj("bar_place_" + i, t, 4.5f + 1.5f * i, 3)).gameObject, 1, 1).GetComponent<BarPlace>()).ToArray();
        Collider(Add<Wastebasket>(Obj("wastebasket", t, 7.5f, 1, Art("wastebasket"))).gameObject, 1, 1);
        Button("pause", t, 7, 4.5f, ButtonController.ButtonType.PAUSE);

        // Start, winner and pause overlays sit at z -2.
        p.start_group = Add<CanvasGroup>(Obj("start_group", t, 0, 0, null, -2));
        p.start_day_text = Add<Text>(Obj("start_day_text", p.start_group.transform, 0, 1));
        p.start_money_text = Add<Text>(Obj("start_money_text", p.start_group.transform, 0, -1));

        p.winner_group = Add<CanvasGroup>(Obj("winner_group", t, 0, 0, null, -2));
        Transform w = p.winner_group.transform;
        p.result_day_text = Add<Text>(Obj("result_day_text", w, 0, 3));
        string[] sums = { "needed", "earned", "bank", "total" };
        // Row i sits at y = 2 - i, with the localized label at x -2 and the value at x 2. The
        // values come back in the order needed, earned, bank, total, which the four assignments
        // below rely on.
        Text[] sum_texts = sums.Select((key, i) =>
        {
            Add<UITextLocalization>(Add<Text>(Obj(key + "_label", w, -2, 2 - i)).gameObject).localization_key = key;
            return Add<Text>(Obj(key + "_sum", w, 2, 2 - i));
        }).ToArray();
        p.needed_text_sum = sum_texts[0];
        p.earned_text_sum = sum_texts[1];
        p.bank_text_sum = sum_texts[2];
        p.total_text_sum = sum_texts[3];
        // Next day and restart share the point (2, -3).
        p.next_day_btn = Button("next_day", w, 2, -3, ButtonController.ButtonType.NEXT_DAY).gameObject;
        p.restart_btn = Button("restart", w, 2, -3, ButtonController.ButtonType.RESTART).gameObject;
        p.catalog_btn = Button("catalog", w, -2, -3, ButtonController.ButtonType.CATALOG);

        p.pause_group = Add<CanvasGroup>(Obj("pause_group", t, 0, 0, null, -2));
        Add<UITextLocalization>(Add<Text>(Obj("pause_text", p.pause_group.transform, 0, 2)).gameObject).localization_key = "paused";
        Button("resume", p.pause_group.transform, -1, 0, ButtonController.ButtonType.RESUME);
        Button("menu", p.pause_group.transform, 1, 0, ButtonController.ButtonType.MENU);

        p.hint_group = Add<CanvasGroup>(Obj("hint_group", t, 0, 4));
        p.hint_text = Add<Text>(Obj("hint_text", p.hint_group.transform, 0, 0));
        p.collect_all_money_text = Add<Text>(Obj("collect_all_money_text", t, 0, 3));
        Add<UITextLocalization>(p.collect_all_money_text.gameObject).localization_key = "collect_all_money";
        p.collect_all_money_anim = Add<DOTweenAnimation>(p.collect_all_money_text.gameObject);
        p.arrow_group = Obj("arrow_group", t, 0, 0, Art("arrow"), -1);
        p.closed_table = Obj("closed_table", t, 7, 0, Art("closed")).transform;

        p.plants = Obj("plants", t, -7, 2, Art("plants"));
        p.picture = Obj("picture", t, 0, 3.5f, Art("picture"));
        p.curtains = Obj("curtains", t, -5, 3.5f, Art("curtains"));
        p.carpet = Obj("carpet", t, 0, -2, Art("carpet"), 1);
        p.lamps = Enumerable.Range(0, 2).Select(i => Obj("lamp_" + i, t, -2 + 4 * i, 4.5f).GetComponent<SpriteRenderer>()).ToArray();
        p.entertainment = Obj("entertainment", t, -7, 0);
        p.entertainments = new[] { "radio", "tv", "parrot" }.Select(name => Obj(name, p.entertainment.transform, 0, 0, Art(name))).ToArray();

        Waiter waiter = Add<Waiter>(Obj("waiter", t, 6, 1.5f, null, -1));
        Add<TimeController>(Obj("clock", t, -7, 4.5f, Art("clock")));

        Ways ways = Add<Ways>(Obj("waiter_ways", t, 0, 0));
        // Waiter graph: index 0 is the waiter's starting point (6, 1.5), indices 1 and 2 are the
        // bar places, 3 is the wastebasket, and 4 to 6 are tables 0 to 2. Edges name these list
        // indices, so Link(1, 6) joins bar place 0 to table 2, and 6-5 and 5-4 chain the tables.
        ways.waypoints = new[]
        {
            Waypoint(6, 1.5f, null), Waypoint(4.5f, 2, p.bar_places[0].gameObject), Waypoint(6, 2.2f, p.bar_places[1].gameObject),
            Waypoint(7.5f, 1.8f, Find("wastebasket")), Waypoint(-3, 1.2f, p.tables[0].gameObject), Waypoint(0, 1.2f, p.tables[1].gameObject),
            Waypoint(3, 1.2f, p.tables[2].gameObject)
        }.ToList();
        ways.edges = new[] { Link(0, 1), Link(0, 2), Link(0, 3), Link(1, 6), Link(0, 6), Link(6, 5), Link(5, 4) }.ToList();

        CustomerWays customer_ways = Add<CustomerWays>(Obj("customer_ways", t, 0, 0));
        // Customer path along y -1.5: an entry point at x -5, then one point under each chair in
        // table order (x -4, -2, -1, 1, 2, 4), then an exit at x 6, eight points in all.
        customer_ways.waypoints = new[] { Waypoint(-5, -1.5f, null) }
            .Concat(p.tables.SelectMany(table => new[] { table.left_chair, table.right_chair }).Select(chair => Waypoint(chair.position.x, -1.5f, chair.gameObject)))
            .Concat(new[] { Waypoint(6, -1.5f, null) }).ToList();
        // Joins neighbouring points into a single line, i to i + 1, giving seven edges for eight
        // points.
        customer_ways.edges = Enumerable.Range(0, customer_ways.waypoints.Count - 1).Select(i => Link(i, i + 1)).ToList();

        GameObject prefabs = Obj("Prefabs", t, 0, 0);
        // Prefabs is switched off, so the customer and dish templates are never activeInHierarchy;
        // look skips them and tap by name cannot reach them.
        prefabs.SetActive(false);
        Customer customer = Add<Customer>(Obj("Customer", prefabs.transform, 0, 0));
        Collider(customer.gameObject, 1, 2);
        customer.calling_waiter_sound = new[] { new AudioClip { name = "calling_waiter_sound" } };
        customer.cloud = Obj("cloud", customer.transform, 0.5f, 2, Art("cloud"));
        customer.ordered_dish = Obj("ordered_dish", customer.cloud.transform, 0, 0).GetComponent<SpriteRenderer>();
        p.customer_prefab = customer.gameObject;
        p.dish_prefab = Add<Dish>(Obj("Dish", prefabs.transform, 0, 0)).gameObject;
        return p;
    }

    private static CatalogContrloller BuildCatalog()
    {
        CatalogContrloller c = Root<CatalogContrloller>("Catalog").GetComponent<CatalogContrloller>();
        // All three pages and their text objects sit at the catalog's origin.
        c.catalog_pages = Enumerable.Range(0, 3).Select(i => Obj("page_" + i, c.transform, 0, 0)).ToArray();
        c.catalog_pages_text = Enumerable.Range(0, 3).Select(i => Obj("page_text_" + i, c.transform, 0, 0)).ToArray();
        Transform bookmarks = Obj("bookmarks", c.transform, 7, 0).transform;
        // Bookmarks at y = 2, 0 and -2; a BOOKMARK button opens the page whose index its object
        // has in this array.
        c.bookmarks = Enumerable.Range(0, 3).Select(i => Button("bookmark_" + i, bookmarks, 0, 2 - 2 * i, ButtonController.ButtonType.BOOKMARK).gameObject).ToArray();
        // Each page holds two item rows, at y 2 and y -2, with one item per price given.
        c.rollers = Items(c.catalog_pages[0], "rollers", CatalogUpgradeType.ROLLERS, 2, 60, 120, 200, 300);
        c.chefs = Items(c.catalog_pages[0], "chefs", CatalogUpgradeType.CHEFS, -2, 90, 150, 250);
        c.tables = Items(c.catalog_pages[1], "tables", CatalogUpgradeType.TABLE, 2, 50, 120, 220);
        c.chairs = Items(c.catalog_pages[1], "chairs", CatalogUpgradeType.CHAIR, -2, 40, 100, 200);
        c.entertainmnts = Items(c.catalog_pages[2], "entertainment", CatalogUpgradeType.ENTERTAINMENT, 2, 100, 200, 300);
        c.decorations = Items(c.catalog_pages[2], "decorations", CatalogUpgradeType.DECORATIONS, -2, 30, 60, 90, 120, 150, 180);
        c.not_enough_money_text = Add<Text>(Obj("not_enough_money_text", c.transform, 0, -4));
        Add<UITextLocalization>(c.not_enough_money_text.gameObject).localization_key = "not_enough_money";
        c.bank_money_text = Add<Text>(Obj("bank_money_text", c.transform, -6, 4));
        Button("catalog_back", c.transform, 7, 4, ButtonController.ButtonType.CATALOG_BACK);
        return c;
    }

    /// <summary>
    /// Item i goes at x = -6 + 2i, so six decorations span -6 to 4. The name group_i also serves as
    /// its text label and as the base for its dark and colourful icon names.
    /// </summary>
    private static CatalogItem[] Items(GameObject page, string group, CatalogUpgradeType type, float y, params int[] prices)
    {
        return prices.Select((price, i) =>
        {
            CatalogItem item = Add<CatalogItem>(Obj(group + "_" + i, page.transform, -6 + 2 * i, y));
            item.price = price;
            item.text_label = group + "_" + i;
            item.upgrade_type = type;
            item.icon_dark = Art(group + "_" + i + "_dark");
            item.icon_colorful = Art(group + "_" + i);
            item.icon_render = Obj("icon", item.transform, 0, 0.5f).GetComponent<SpriteRenderer>();
            item.text_description = Add<TextMesh>(Obj("description", item.transform, 0, -0.5f));
            Add<TextMeshController>(item.text_description.gameObject);
            item.text_price = Add<TextMesh>(Obj("price", item.transform, 0, -1));
            // The buy button is a child of the item, which is how a BUY button finds its
            // CatalogItem through GetComponentInParent.
            item.button = Button("buy_" + group + "_" + i, item.transform, 0, -1.5f, ButtonController.ButtonType.BUY).gameObject;
            item.check_icon = Obj("check", item.transform, 0.5f, 0.5f, Art("check"));
            return item;
        }).ToArray();
    }

    private static void BuildTutorial(PlaygroundController playground, CatalogContrloller catalog)
    {
        // Tutorial is its own root, outside every scene controller.
        CatalogTutorial tutorial = Add<CatalogTutorial>(Obj("Tutorial", null, 0, 0));
        tutorial.tutorial_group = Obj("tutorial_group", tutorial.transform, 0, 0);
        tutorial.steps = Enumerable.Range(0, 4).Select(i => Obj("tutorial_step_" + i, tutorial.tutorial_group.transform, 0, 0)).ToArray();
        // Click order: the winner screen's catalog button, the second bookmark, the first table
        // item's buy button, then catalog back. Find works here only because BuildCatalog has
        // already created catalog_back.
        tutorial.step_click_objects = new[] { playground.catalog_btn.gameObject, catalog.bookmarks[1], catalog.tables[0].button, Find("catalog_back") };
        // Made with a RectTransform from the start, because the field is a RectTransform and Obj
        // would give a plain Transform. It is parented without keeping its world position and gets
        // no SpriteRenderer.
        tutorial.finger_hint = (RectTransform)new GameObject("finger_hint", typeof(RectTransform)).transform;
        tutorial.finger_hint.SetParent(tutorial.tutorial_group.transform, false);
        tutorial.hint_window = Add<CanvasGroup>(Obj("tutorial_window", tutorial.tutorial_group.transform, 0, -3, null, -4));
        tutorial.hint_text = Add<Text>(Obj("tutorial_text", tutorial.hint_window.transform, 0, 0));
    }

    private static GameObject Root<T>(string name) where T : BaseController
    {
        GameObject root = Obj(name, null, 0, 0);
        Add<T>(root).self = root;
        return root;
    }

    /// <summary>
    /// Every object made here gets a SpriteRenderer, even without a sprite; look skips renderers
    /// whose sprite is null. SetParent with false keeps x, y and z as local values under the
    /// parent.
    /// </summary>
    private static GameObject Obj(string name, Transform parent, float x, float y, Sprite sprite = null, float z = 0)
    {
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(parent, false);
        obj.transform.localPosition = new Vector3(x, y, z);
        Add<SpriteRenderer>(obj).sprite = sprite;
        return obj;
    }

    private static ButtonController Button(string name, Transform parent, float x, float y, ButtonController.ButtonType type, string sprite = null)
    {
        // Buttons sit at z -1 with a 1 by 1 collider.
        ButtonController button = Add<ButtonController>(Collider(Obj(name, parent, x, y, null, -1), 1, 1));
        button.type = type;
        // Sprite names are base_on and base_off, where the base is the sprite argument or else the
        // button's name, as in flag_English_on.
        button.sprites = new[] { Art((sprite ?? name) + "_on"), Art((sprite ?? name) + "_off") };
        button.GetComponent<SpriteRenderer>().sprite = button.sprites[0];
        return button;
    }

    private static GameObject Collider(GameObject obj, float width, float height)
    {
        Add<BoxCollider2D>(obj).size = new Vector2(width, height);
        return obj;
    }

    private static T Add<T>(GameObject obj) where T : Component
    {
        // Returns the component already on the object when there is one, so calling Add twice for
        // the same type yields one component.
        return obj.GetComponent<T>() ?? obj.AddComponent<T>();
    }

    private static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }

    private static Sprite[] Sprites(string name, int count)
    {
        return Enumerable.Range(0, count).Select(i => Art(name + "_" + i)).ToArray();
    }

    private static GameObject Find(string name)
    {
        // First throws when no object has the name, so only objects created earlier in Build can
        // be found.
        return Host.Objects.First(o => o.name == name);
    }

    private static Point Waypoint(float x, float y, GameObject referenced)
    {
        return new Point { point = new Vector3(x, y, 0), referenced_object = referenced };
    }

    private static Edge Link(int a, int b)
    {
        return new Edge { point_a = a, point_b = b };
    }
}
