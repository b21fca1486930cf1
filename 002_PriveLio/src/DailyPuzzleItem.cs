/*
 * Displays one daily puzzle difficulty as a list entry with its title, description and exactly one
 * of three states: cleared, locked or playable. Set stores the clear status and the lock flag,
 * which DailyPuzzlePopupHandler reads when the entry's button is pressed, and chooses the red or
 * orange background.
 */
using UnityEngine;
using UnityEngine.UI;
using SeltaVex;
using TMPro;
using PriveLio;

public class DailyPuzzleItem : CachedMonoBehaviour
{
    public UGUIButton btn;
    public Image sprBack;

    public TextMeshProUGUI lblTitle;
    public TextMeshProUGUI lblDescription;

    public GameObject objPlayable;
    public GameObject objLocked;
    public GameObject objCleared;

    public TextMeshProUGUI lblReceivedCount;

    public GameObject objBackRed;
    public GameObject objBackOrange;

    /// <summary>
    /// Set by DailyPuzzlePopupHandler when it creates the item, this value indexes the dailyPuzzle
    /// data for the title and description.
    /// </summary>
    [System.NonSerialized]
    public int difficulty;

    [System.NonSerialized]
    public bool isLocked;

    [System.NonSerialized]
    public int clearStatus;

    // 2 == firstCleared
    // 3 == PlusCleared
    public void Set(int clearStatus, bool isUnlocked, bool isSixBySixLevel = false)
    {
        this.clearStatus = clearStatus;
        isLocked = !isUnlocked;

        objBackRed.SetActiveOptimizely(!isSixBySixLevel);
        objBackOrange.SetActiveOptimizely(isSixBySixLevel);

        lblTitle.text = DataContainer<Data.Root>.Data.dailyPuzzle[difficulty].dailyPuzzleName;
        lblDescription.text = DataContainer<Data.Root>.Data.dailyPuzzle[difficulty].dailyPuzzleDescription;

        // Every state object is hidden first so that at most one of them ends up active.
        HideAll();

        // Status 2 shows only the cleared state and disables the button completely.
        if (this.clearStatus == 2) // 2 == firstCleared
        {
            objCleared.SetActiveOptimizely(true);
            btn.enabled = false;
            btn.interactable = false;
        }
        else
        {
            SetButtonAsEnterable();
            // A locked item shows the lock whatever its clear status is, while its button stays
            // usable so that pressing it can lead to unlocking.
            if (isLocked)
            {
                objLocked.SetActiveOptimizely(true);
            }
            else
            {
                // 2 == firstCleared
                // 3 == PlusCleared
                switch (this.clearStatus)
                {
                    // Statuses 0 and 1 show the count of plays out of one. Any other value,
                    // including 3, fails the assert and leaves every state object hidden while the
                    // button stays enabled.
                    case 0:
                        lblReceivedCount.text = "0 / 1";
                        objPlayable.SetActiveOptimizely(true);
                        break;

                    case 1:
                        lblReceivedCount.text = "1 / 1";
                        objPlayable.SetActiveOptimizely(true);
                        break;

                    default:
                        Debugger.Assert(false, "invalid clear status : " + clearStatus);
                        break;
                }
            }
        }
    }

    // method
    private void HideAll()
    {
        objPlayable.SetActiveOptimizely(false);
        objLocked.SetActiveOptimizely(false);
        objCleared.SetActiveOptimizely(false);
    }

    private void SetButtonAsEnterable()
    {
        btn.enabled = true;
        btn.interactable = true;
    }

    private void SetButtonAsVideoViewable()
    {
    }
}
