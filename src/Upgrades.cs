/*
 * Reads upgrade levels from the catalog controller and clamps them to the ranges used to index the
 * sprite and stat arrays held here. Decoration features unlock at DecorationsLevel thresholds: 1
 * tablecloth, 2 plants, 3 lamps, 4 picture, 5 curtains, 6 carpet. Each property queries the
 * catalog on every access, so the values follow catalog changes without caching.
 */
using UnityEngine;

public class Upgrades : MonoBehaviour
{
	public static Upgrades Instance;

	public Sprite[] tables_sprites;
	public Sprite[] tablesclothes_sprites;
	public Sprite[] chairs_sprites;
	public WaiterRollers[] waiter_rollers;

	public float[] chefs_coocking_time;
	public int[] chefs_dishes_count;

	public int TableLevel
	{
		get { return Mathf.Clamp( CatalogContrloller.Instance.GetUpgradeGroupLevel( CatalogUpgradeType.TABLE ), 0, 3 ); }
	}

	public int ChairLevel
	{
		get { return Mathf.Clamp( CatalogContrloller.Instance.GetUpgradeGroupLevel( CatalogUpgradeType.CHAIR ), 0, 3 ); }
	}

	/// <summary>
	/// The rollers level is shifted down by one, so catalog levels 0 and 1 both give index 0, and
	/// catalog level 4 gives 3.
	/// </summary>
	public int WaiterRollersLevel
	{
		get { return Mathf.Clamp( CatalogContrloller.Instance.GetUpgradeGroupLevel( CatalogUpgradeType.ROLLERS ) - 1, 0, 3 ); }
	}

	public int ChefsLevel
	{
		get { return Mathf.Clamp( CatalogContrloller.Instance.GetUpgradeGroupLevel( CatalogUpgradeType.CHEFS ), 0, 3 ); }
	}

	public int EntertainmentLevel
	{
		get { return Mathf.Clamp( CatalogContrloller.Instance.GetUpgradeGroupLevel( CatalogUpgradeType.ENTERTAINMENT ), 0, 3 ); }
	}

	public int DecorationsLevel
	{
		get { return Mathf.Clamp( CatalogContrloller.Instance.GetUpgradeGroupLevel( CatalogUpgradeType.DECORATIONS ), 0, 6 ); }
	}

    public bool IsTableclothesEnabled
    {
        get { return DecorationsLevel >= 1; }
    }

    public bool IsPlantsEnabled
    {
        get { return DecorationsLevel >= 2; }
    }

    public bool IsNewLampsEnabled
    {
        get { return DecorationsLevel >= 3; }
    }

    public bool IsCurtainsEnabled
    {
        get { return DecorationsLevel >= 5; }
    }

    public bool IsPictureEnabled
    {
        get { return DecorationsLevel >= 4; }
    }

    public bool IsCarpetEnabled
    {
        get { return DecorationsLevel >= 6; }
    }

    public bool IsEntertainmentEnabled
    {
        get { return EntertainmentLevel > 0; }
    }

    public bool IsChefEnabled
    {
        get { return ChefsLevel > 0; }
    }

	void Awake()
	{
		Instance = this;
	}

	public void Init()
	{
		
	}

	/// <summary>
	/// Indexed by ChefsLevel in 0..3, so the array needs four entries.
	/// </summary>
	public float GetChefCoockingTime()
	{
		return chefs_coocking_time[ ChefsLevel ];
	}

	/// <summary>
	/// Subtracts one from ChefsLevel, so this only gives a valid index while IsChefEnabled is true.
	/// </summary>
	public int ChefsDishesCount
	{
		get { return chefs_dishes_count[ ChefsLevel - 1 ]; }
	}
}
