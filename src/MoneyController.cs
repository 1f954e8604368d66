/*
 * Keeps money for the current day against a level target, plus a bank balance and a lifetime total
 * that are stored in PlayerPrefs. A day runs as ResetDayMoney, setting LevelMoney, calls to
 * AddDayMoney, IsDaySuccessful, then EndDay. EndDay and BuyUpgrade change only memory, so
 * SaveMoney must be called to store the results.
 */
using UnityEngine;

using SyteRoLibrary;

public class MoneyController : MonoBehaviour 
{
	private const string bank_money_key = "BANK_MONEY";
    private const string total_money_key = "TOTAL_MONEY";

    public static MoneyController Instance;

    private int level_money;
    private int day_money;

    private int bank_money;
    private int total_money;

    private void Awake()
    {
        Instance = this;
    }

    public void ResetDayMoney()
    {
        level_money = 0;
        day_money = 0;
    }

    public void LoadMoney()
    {
        // Keys that are missing load as 0.
        bank_money = PlayerPrefs.GetInt(bank_money_key, 0);
        total_money = PlayerPrefs.GetInt(total_money_key, 0);
    }

    public void SaveMoney()
    {
        PlayerPrefs.SetInt(bank_money_key, bank_money);
        PlayerPrefs.SetInt(total_money_key, total_money);
    }

    public void ResetAllMoney()
    {
        bank_money = 0;
        total_money = 0;

        // Writes the zeros to PlayerPrefs straight away.
        SaveMoney();
    }

    public void AddDayMoney(int _money)
    {
        day_money += _money;
    }

    /// <summary>
    /// The target must be beaten, not just met. With a target of 100, earning exactly 100 gives
    /// false.
    /// </summary>
    public bool IsDaySuccessful()
    {
        return day_money > level_money;
    }

    /// <summary>
    /// Adds to memory only. BuyUpgrade lowers the bank but never the total.
    /// </summary>
    public void EndDay()
    {
        bank_money += day_money;
        total_money += day_money;
    }

    public bool BuyUpgrade(int _price)
    {
        // Bank 50 and price 50 succeeds and leaves 0; price 51 returns false and changes nothing.
        if (bank_money >= _price)
        {
            bank_money -= _price;
            return true;
        }
        else
        {
            return false;
        }
    }

    public int LevelMoney
    {
        get
        {
            return level_money;
        }
        set
        {
            level_money = value;
        }
    }

    public int DayMoney
    {
        get
        {
            return day_money;
        }
    }

    public int BankMoney
    {
        get
        {
            return bank_money;
        }
    }

    public int TotalMoney
    {
        get
        {
            return total_money;
        }
    }
}
