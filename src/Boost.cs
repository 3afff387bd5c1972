/*
 * Routes boost button activations to the board of whichever game mode is running. Buttons are
 * found by scanning the children of boostGroup for a BoostButton of the requested type, and the
 * price, enable and icon text setters all go through that lookup. BoostButton.setActive calls
 * boostActivated with true or false. Thunderstorm and Magnet then remove or restore the board's
 * connections, while Move is a one-shot purchase of three moves in the level-style modes. The
 * static activeBoost holds the currently selected type and is written by BoostButton.
 */
using DG.Tweening;
using UnityEngine;

public class Boost : MonoBehaviour {
    /// <summary>
    /// Shared by all instances. BoostButton.setActive sets it to its own type on activation and to
    /// BoostType.None on deactivation.
    /// </summary>
    public static BoostType activeBoost;
    public GameObject boostGroup;

    /// <summary>
    /// Returns the first child of boostGroup that carries a BoostButton of the matching type, or
    /// null when none does. The wrappers below call into the result directly, so a missing button
    /// surfaces as a NullReferenceException.
    /// </summary>
    public BoostButton getBoostButton(BoostType type) {
        foreach (Transform child in boostGroup.transform) {
            if (child.GetComponent<BoostButton>() != null)
                if (child.GetComponent<BoostButton>().type == type) {
                    return child.GetComponent<BoostButton>();
                }
        }

        return null;
    }

    public void setBoostEnable(BoostType type, bool status) {
        getBoostButton(type).setEnable(status);
    }

    public void setBoostGold(BoostType type, int gold) {
        getBoostButton(type).setGold(gold);
    }

    public int getBoostGold(BoostType type) {
        return getBoostButton(type).getGold();
    }

    public void setMoveBoostText(string text) {
        getBoostButton(BoostType.Move).setMoveIconText(text);
    }

    /// <summary>
    /// Starts a deactivation coroutine on every button. setActive exits at once for buttons that
    /// are already inactive, so only the selected one changes colour and notifies boostActivated.
    /// </summary>
    public void SetPassiveAll() {
        foreach (Transform child in boostGroup.transform) {
            if (child.GetComponent<BoostButton>() != null)
                StartCoroutine(child.GetComponent<BoostButton>().setActive(false));
        }
    }

    /// <summary>
    /// BoostButton.setActive calls this after it has updated its own isActive flag. Each branch
    /// handles only the boosts that mode supports; any other combination of mode and boost does
    /// nothing.
    /// </summary>
    public void boostActivated(BoostType boost, bool status) {
        if (Settings.gameMode == GameModes.Level) {
            // Thunderstorm and Magnet have the same effect here: activating drops the board's
            // connection display, and deactivating rebuilds it.
            if (boost == BoostType.Thunderstorm) {
                if (status) {
                    LevelManager.instance.boardScript.removeConnection();
                } else {
                    LevelManager.instance.boardScript.makeConnection();
                }
            } else if (boost == BoostType.Magnet) {
                if (status) {
                    LevelManager.instance.boardScript.removeConnection();
                } else {
                    LevelManager.instance.boardScript.makeConnection();
                }
            } else if (boost == BoostType.Move) {
                // Move reacts only to activation. The deactivation call that follows from
                // setActive(false) below falls through without effect.
                if (status) {
                    // The price is the button's gold value, and gold equal to the price is enough.
                    // Example: 10 gold against a price of 10 buys three moves and leaves 0.
                    if (GoldManager.count() >= LevelManager.instance.boost.getBoostGold(BoostType.Move)) {
                        SoundManager.instance.PlaySound("magicSound");
                        GoldManager.spend(LevelManager.instance.boost.getBoostGold(BoostType.Move));
                        LevelManager.instance.addMove(3);
                        LevelManager.instance.updateGoldText();
                        // Punches the move counter's scale by half in x and y over one second, as
                        // feedback for the added moves.
                        GameObject.Find("Canvas/CenterGroup/levelBar/moveGroup/moveCount").transform.DOPunchScale(new Vector3(.5f, .5f, 0), 1f, 5, 1f);
                        // Releases the button at once because the purchase is complete. This works
                        // because setActive set isActive to true before calling here.
                        StartCoroutine(getBoostButton(BoostType.Move).setActive(false));
                    } else {
                        // When there is not enough gold, it shows the localized message and clears
                        // every selected boost so nothing stays highlighted.
                        Settings.instance.showInAppPopup(Lang.instance.getKey("boost_no_enough_gold"));
                        LevelManager.instance.boost.SetPassiveAll();
                    }
                }
            }
        } else if (Settings.gameMode == GameModes.Endless) {
            if (boost == BoostType.Thunderstorm) {
                // In the endless-style modes, if thunderstorm mode is already on, the board is
                // told about the click before its connections are changed.
                if (EndlessManager.thunderstormMode) {
                    EndlessManager.instance.boardScript.thunderstormClicked();
                }

                if (status) {
                    EndlessManager.instance.boardScript.removeConnection();
                } else {
                    EndlessManager.instance.boardScript.makeConnection();
                }
            }
        } else if (Settings.gameMode == GameModes.BonusFifteen) {
            if (boost == BoostType.Thunderstorm) {
                if (BonusFifteenManager.thunderstormMode) {
                    BonusFifteenManager.instance.boardScript.thunderstormClicked();
                }

                if (status) {
                    BonusFifteenManager.instance.boardScript.removeConnection();
                } else {
                    BonusFifteenManager.instance.boardScript.makeConnection();
                }
            }
        } else if (Settings.gameMode == GameModes.MakeFifteen) {
            if (boost == BoostType.Thunderstorm) {
                if (MakeFifteenManager.thunderstormMode) {
                    MakeFifteenManager.instance.boardScript.thunderstormClicked();
                }

                if (status) {
                    MakeFifteenManager.instance.boardScript.removeConnection();
                } else {
                    MakeFifteenManager.instance.boardScript.makeConnection();
                }
            }
        } else if (Settings.gameMode == GameModes.BonusFifteenLevel) {
            // Same handling as the Level branch, aimed at the BonusFifteenLevel manager's board.
            if (boost == BoostType.Thunderstorm) {
                if (status) {
                    BonusFifteenLevelManager.instance.boardScript.removeConnection();
                } else {
                    BonusFifteenLevelManager.instance.boardScript.makeConnection();
                }
            } else if (boost == BoostType.Magnet) {
                if (status) {
                    BonusFifteenLevelManager.instance.boardScript.removeConnection();
                } else {
                    BonusFifteenLevelManager.instance.boardScript.makeConnection();
                }
            } else if (boost == BoostType.Move) {
                if (status) {
                    if (GoldManager.count() >= BonusFifteenLevelManager.instance.boost.getBoostGold(BoostType.Move)) {
                        SoundManager.instance.PlaySound("magicSound");
                        GoldManager.spend(BonusFifteenLevelManager.instance.boost.getBoostGold(BoostType.Move));
                        BonusFifteenLevelManager.instance.addMove(3);
                        BonusFifteenLevelManager.instance.updateGoldText();
                        GameObject.Find("Canvas/CenterGroup/levelBar/moveGroup/moveCount").transform.DOPunchScale(new Vector3(.5f, .5f, 0), 1f, 5, 1f);
                        StartCoroutine(getBoostButton(BoostType.Move).setActive(false));
                    } else {
                        Settings.instance.showInAppPopup(Lang.instance.getKey("boost_no_enough_gold"));
                        BonusFifteenLevelManager.instance.boost.SetPassiveAll();
                    }
                }
            }
        } else if (Settings.gameMode == GameModes.MakeFifteenLevel) {
            // Same handling again, for MakeFifteenLevel.
            if (boost == BoostType.Thunderstorm) {
                if (status) {
                    MakeFifteenLevelManager.instance.boardScript.removeConnection();
                } else {
                    MakeFifteenLevelManager.instance.boardScript.makeConnection();
                }
            } else if (boost == BoostType.Magnet) {
                if (status) {
                    MakeFifteenLevelManager.instance.boardScript.removeConnection();
                } else {
                    MakeFifteenLevelManager.instance.boardScript.makeConnection();
                }
            } else if (boost == BoostType.Move) {
                if (status) {
                    if (GoldManager.count() >= MakeFifteenLevelManager.instance.boost.getBoostGold(BoostType.Move)) {
                        SoundManager.instance.PlaySound("magicSound");
                        GoldManager.spend(MakeFifteenLevelManager.instance.boost.getBoostGold(BoostType.Move));
                        MakeFifteenLevelManager.instance.addMove(3);
                        MakeFifteenLevelManager.instance.updateGoldText();
                        GameObject.Find("Canvas/CenterGroup/levelBar/moveGroup/moveCount").transform.DOPunchScale(new Vector3(.5f, .5f, 0), 1f, 5, 1f);
                        StartCoroutine(getBoostButton(BoostType.Move).setActive(false));
                    } else {
                        Settings.instance.showInAppPopup(Lang.instance.getKey("boost_no_enough_gold"));
                        MakeFifteenLevelManager.instance.boost.SetPassiveAll();
                    }
                }
            }
        }
    }
}
