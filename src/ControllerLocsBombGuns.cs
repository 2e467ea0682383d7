/*
 * Shows or hides the lock over a single bomb or gun slot according to the total stars earned. Each
 * time the slot object is enabled, it writes the player's star total and the slot's required count
 * from ConfigForLocBombGun. It then hides the lock when the total reaches the requirement and
 * shows it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControllerLocsBombGuns : MonoBehaviour {

    /// <summary>
    /// Selects which threshold set the slot number is looked up in.
    /// </summary>
    public enum OPTIONS
    {
        GUNS,
        BOMBS
    }
    public OPTIONS Type;

    /// <summary>
    /// Slot number, 2 to 7 for bombs and 2 to 4 for guns; any other value falls to default and
    /// leaves Need and Loc as they were.
    /// </summary>
    public int number;
    /// <summary>
    /// Lock overlay; while it is active, the slot is still locked.
    /// </summary>
    public GameObject Loc;
    /// <summary>
    /// Need gets a leading slash, so next to Have the two read as have/need.
    /// </summary>
    public Text Need;
    public Text Have;

    /// <summary>
    /// Runs on every enable, so the lock reflects stars earned since the slot was last shown.
    /// </summary>
    void OnEnable()
    {
        Have.text = Progress.levels.GetTotalStars().ToString();
        if (Type == OPTIONS.BOMBS)
        {
            switch (number)
            {
                case 2:
                    // Example: with Bomb2 = 10, a total of 12 stars gives Need "/10" and hides the
                    // lock, 9 stars keeps the lock, and exactly 10 unlocks, since the test is <=.
                    Need.text = "/" + ConfigForLocBombGun.instance.Conf.Bomb2.ToString();
                    if(ConfigForLocBombGun.instance.Conf.Bomb2 <= Progress.levels.GetTotalStars())
                    {
                        Loc.SetActive(false);
                    }
                    else
                    {
                        Loc.SetActive(true);
                    }
                break;
                case 3:
                    Need.text = "/" + ConfigForLocBombGun.instance.Conf.Bomb3.ToString();
                    if (ConfigForLocBombGun.instance.Conf.Bomb3 <= Progress.levels.GetTotalStars())
                    {
                        Loc.SetActive(false);
                    }
                    else
                    {
                        Loc.SetActive(true);
                    }
                break;
                case 4:
                    Need.text = "/" + ConfigForLocBombGun.instance.Conf.Bomb4.ToString();
                    if (ConfigForLocBombGun.instance.Conf.Bomb4 <= Progress.levels.GetTotalStars())
                    {
                        Loc.SetActive(false);
                    }
                    else
                    {
                        Loc.SetActive(true);
                    }
                break;
                case 5:
                    Need.text = "/" + ConfigForLocBombGun.instance.Conf.Bomb5.ToString();
                    if (ConfigForLocBombGun.instance.Conf.Bomb5 <= Progress.levels.GetTotalStars())
                    {
                        Loc.SetActive(false);
                    }
                    else
                    {
                        Loc.SetActive(true);
                    }
                break;
                case 6:
                    Need.text = "/" + ConfigForLocBombGun.instance.Conf.Bomb6.ToString();
                    if (ConfigForLocBombGun.instance.Conf.Bomb6 <= Progress.levels.GetTotalStars())
                    {
                        Loc.SetActive(false);
                    }
                    else
                    {
                        Loc.SetActive(true);
                    }
                break;
                case 7:
                    Need.text = "/" + ConfigForLocBombGun.instance.Conf.Bomb7.ToString();
                    if (ConfigForLocBombGun.instance.Conf.Bomb7 <= Progress.levels.GetTotalStars())
                    {
                        Loc.SetActive(false);
                    }
                    else
                    {
                        Loc.SetActive(true);
                    }
                break;
                // A bomb number without a threshold skips the check entirely.
                default:
                break;
            }
        }
        // Same check against the gun thresholds; only one of the two blocks can match Type.
        if (Type == OPTIONS.GUNS)
        {
            switch (number)
            {
                case 2:
                    Need.text = "/" + ConfigForLocBombGun.instance.Conf.GUNS2.ToString();
                    if (ConfigForLocBombGun.instance.Conf.GUNS2 <= Progress.levels.GetTotalStars())
                    {
                        Loc.SetActive(false);
                    }
                    else
                    {
                        Loc.SetActive(true);
                    }
                break;
                case 3:
                    Need.text = "/" + ConfigForLocBombGun.instance.Conf.GUNS3.ToString();
                    if (ConfigForLocBombGun.instance.Conf.GUNS3 <= Progress.levels.GetTotalStars())
                    {
                        Loc.SetActive(false);
                    }
                    else
                    {
                        Loc.SetActive(true);
                    }
                break;
                case 4:
                    Need.text = "/" + ConfigForLocBombGun.instance.Conf.GUNS4.ToString();
                    if (ConfigForLocBombGun.instance.Conf.GUNS4 <= Progress.levels.GetTotalStars())
                    {
                        Loc.SetActive(false);
                    }
                    else
                    {
                        Loc.SetActive(true);
                    }
                break;
                // A gun number without a threshold skips the check, so Loc keeps whatever state it
                // had.
                default:
                break;
            }
        }   
    }
}
