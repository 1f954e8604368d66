using UnityEngine;

/// <summary>
/// Starts the game and switches between its five scenes, one controller each.
/// </summary>
public class GameManager : MonoBehaviour
{
    public enum Scenes
    {
        Splash,
        Menu,
        Map,
        Playground,
        Catalog
    }

    public static GameManager Instance;

    /// <summary>
    /// One controller a scene, in the order of Scenes.
    /// </summary>
    public BaseController[] controllers;

    private BaseController current;

    /// <summary>
    /// Sound and strings are ready before any other script's OnEnable reads them.
    /// </summary>
    private void Awake()
    {
        Instance = this;

        AudioController.Init();
        LocalizationManager.Instance.Init();
    }

    private void Start()
    {
        LevelsController.Instance.Init();
        MoneyController.Instance.LoadMoney();
        CatalogContrloller.Instance.LoadUpgrades();
        CatalogTutorial.Instance.Init();
        ManagerGoogle.Instance.Init();

        for (int i = 0; i < controllers.Length; i++)
        {
            controllers[i].self.SetActive(false);
        }

        current = controllers[(int)Scenes.Splash];
        LayoutTransition(Scenes.Splash);
    }

    public void LayoutTransition(Scenes scene)
    {
        current.Release();
        current.self.SetActive(false);

        current = controllers[(int)scene];
        current.self.SetActive(true);
        InputManager.Instance.LockListener(false);
        current.Init();
    }

    private void Update()
    {
        current.Process();
    }
}
