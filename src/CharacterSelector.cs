/*
 * Runs the character-select screen, where several input players each move a highlight across a row
 * of CharacterPick slots and lock in a character. SetInputList must be called first to record the
 * players and give each a starting slot; StartSelection then shows the highlights and tip panels
 * and lets Update and the mouse callbacks respond. A highlight can only move onto an active slot
 * that no other remaining player highlights. Each pick spawns that player's character and hides
 * its slot, and once every player has picked, EndSelection fills the leftover slots with NPCs and
 * starts the game.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;

public class CharacterSelector : MonoBehaviour
{

    public BasementScene basement;
    public CharacterPick[] pickList;
    public AudioClip selectedSound;
    public GameObject selectionCamera;
    public RectTransform[] tipPanel;
    /// <summary>
    /// Every player in join order; an index into this list is the player number passed to Highlight
    /// and CreatePlayer.
    /// </summary>
    List<Rewired.Player> allInputList;
    /// <summary>
    /// Players who have not picked yet; PickCharacter removes entries as players lock in.
    /// </summary>
    List<Rewired.Player> remainInputList;
    /// <summary>
    /// Maps each player to the index in pickList of the slot they currently highlight.
    /// </summary>
    Dictionary<Rewired.Player, int> pickHighlight;
    /// <summary>
    /// Update and the mouse handlers ignore input until StartSelection sets this.
    /// </summary>
    bool isStart;

    /// <summary>
    /// Shows each remaining player's highlight using their join-order number, not their position in
    /// remainInputList.
    /// </summary>
    public void StartSelection()
    {
        for (int i = 0; i < remainInputList.Count; i++)
        {
            int pickIndex = pickHighlight[remainInputList[i]];
            int playerIndex = allInputList.IndexOf(remainInputList[i]);
            pickList[pickIndex].Highlight(playerIndex);
        }

        // DOTween slides both tip panels to anchored position zero over half a second.
        tipPanel[0].DOAnchorPos(Vector2.zero, 0.5f);
        tipPanel[1].DOAnchorPos(Vector2.zero, 0.5f);

        isStart = true;
    }

    public void SetInputList(List<Rewired.Player> list)
    {
        allInputList = new List<Rewired.Player>();
        allInputList.AddRange(list);

        // This keeps the caller's list rather than a copy, so removals made by PickCharacter also
        // show up in it.
        remainInputList = list;
        pickHighlight = new Dictionary<Rewired.Player, int>();
        for (int i = 0; i < remainInputList.Count; i++)
        {
            // Player i starts on the slot whose character index equals i.
            pickHighlight.Add(remainInputList[i], GetPickIndex(i));
        }
    }

    /// <summary>
    /// Turns a character index into a slot index by linear search; with duplicates the last match
    /// wins, and with no match it returns 0.
    /// </summary>
    int GetPickIndex(int characterIndex)
    {
        int index = 0;
        for (int i = 0; i < pickList.Length; i++)
        {
            if (pickList[i].index == characterIndex)
            {
                index = i;
            }
        }

        return index;
    }

    /// <summary>
    /// Mouse callbacks are registered only while this component is enabled, so they never run after
    /// it is disabled or destroyed.
    /// </summary>
    private void OnEnable()
    {
        for (int i = 0; i < pickList.Length; i++)
        {
            pickList[i].MouseEnter += OnMouseEnter;
            pickList[i].MouseDown += OnMouseDown;
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < pickList.Length; i++)
        {
            pickList[i].MouseEnter -= OnMouseEnter;
            pickList[i].MouseDown -= OnMouseDown;
        }
    }

    void Update()
    {
        if (!isStart)
        {
            return;
        }
        for (int i = 0; i < remainInputList.Count; i++)
        {
            // A move only happens on the frame the axis leaves zero, so holding the stick moves
            // one step, not one per frame.
            if (remainInputList[i].GetAxisPrev("UIHorizontal") == 0 && remainInputList[i].GetAxis("UIHorizontal") > 0)
            {
                // HighlightCharacter takes a position in remainInputList, while PickCharacter
                // below takes a position in allInputList.
                HighlightCharacter(i, true);
            }
            else if (remainInputList[i].GetAxisPrev("UIHorizontal") == 0 && remainInputList[i].GetAxis("UIHorizontal") < 0)
            {
                HighlightCharacter(i, false);
            }
            else if (remainInputList[i].GetButtonUp("UISubmit"))
            {
                int playerIndex = allInputList.IndexOf(remainInputList[i]);
                PickCharacter(playerIndex);
                // The pick removed this player, so the next one now sits at i.
                i--;
            }
        }

        // Selection ends once every remaining player has picked.
        if (remainInputList.Count == 0)
        {
            EndSelection();
        }
    }

    void HighlightCharacter(int playerIndex, bool isNext)
    {
        // Candidate slots are active slots that no remaining player highlights, the caller's own
        // slot included.
        List<int> availableIndex = new List<int>();
        //遍历所有选人
        for (int i = 0; i < pickList.Length; i++)
        {
            if (!pickList[i].gameObject.activeInHierarchy)
            {
                continue;
            }

            bool isFind = false;
            for (int j = 0; j < remainInputList.Count; j++)
            {
                if (pickHighlight[remainInputList[j]] == i)
                {
                    isFind = true;
                    break;
                }
            }

            if (isFind)
            {
                continue;
            }

            //否则就添加为备选
            availableIndex.Add(i);
        }

        // Steps one slot at a time from the current slot until it lands on a candidate. For
        // example, with slots 0 to 4, this player on 1, another on 2 and slot 3 hidden, the
        // candidates are 0 and 4, so moving right lands on 4 and moving left lands on 0.
        int compareIndex = pickHighlight[remainInputList[playerIndex]];
        if (isNext)
        {
            while (compareIndex < pickList.Length)
            {
                compareIndex++;
                bool isFind = false;
                for (int i = 0; i < availableIndex.Count; i++)
                {
                    if (compareIndex == availableIndex[i])
                    {
                        compareIndex = availableIndex[i];
                        isFind = true;
                        break;
                    }
                }

                if (isFind)
                {
                    break;
                }
            }
        }
        else
        {
            while (compareIndex >= 0)
            {
                compareIndex--;
                bool isFind = false;
                for (int i = 0; i < availableIndex.Count; i++)
                {
                    if (compareIndex == availableIndex[i])
                    {
                        compareIndex = availableIndex[i];
                        isFind = true;
                        break;
                    }
                }

                if (isFind)
                {
                    break;
                }
            }
        }

        // Running past either end means there was no candidate in that direction, so the highlight
        // stays where it is.
        if (compareIndex >= pickList.Length || compareIndex < 0)
        {
            return;
        }

        Rewired.Player currentPlayer = remainInputList[playerIndex];
        int oldPickIndex = pickHighlight[currentPlayer];
        if (compareIndex != oldPickIndex)
        {
            pickList[oldPickIndex].CancelHighlight();
            pickHighlight[currentPlayer] = compareIndex;
            pickList[compareIndex].Highlight(allInputList.IndexOf(currentPlayer));
        }
    }

    /// <summary>
    /// Spawns the chosen character at the slot's position and hides the slot, which takes it out of
    /// later candidate searches and out of EndSelection.
    /// </summary>
    void PickCharacter(int playerIndex)
    {
        Rewired.Player currentPlayer = allInputList[playerIndex];
        int pickIndex = pickHighlight[currentPlayer];
        int characterIndex = pickList[pickIndex].index;
        GameObject obj = GameController.SharedInstance.CreatePlayer(characterIndex, playerIndex, currentPlayer);
        obj.transform.position = pickList[pickIndex].transform.position;
        pickList[pickIndex].gameObject.SetActive(false);
        remainInputList.Remove(currentPlayer);
    }

    /// <summary>
    /// Moves the mouse player's highlight to the hovered slot, provided IsMouseValid allows it.
    /// </summary>
    void OnMouseEnter(int characterIndex)
    {
        int pickIndex = GetPickIndex(characterIndex);
        if (!IsMouseValid(pickIndex))
        {
            return;
        }

        int mouseIndex = -1;
        // The mouse player is the first player in join order whose controllers include a mouse.
        for (int i = 0; i < allInputList.Count; i++)
        {
            if (allInputList[i].controllers.hasMouse)
            {
                mouseIndex = i;
                break;
            }
        }

        Rewired.Player currentPlayer = allInputList[mouseIndex];

        int comparePickIndex = pickHighlight[currentPlayer];
        if (comparePickIndex != pickIndex)
        {
            pickList[comparePickIndex].CancelHighlight();
            pickHighlight[currentPlayer] = pickIndex;
            pickList[pickIndex].Highlight(mouseIndex);
        }
    }

    void OnMouseDown(int characterIndex)
    {
        int pickIndex = GetPickIndex(characterIndex);
        if (!IsMouseValid(pickIndex))
        {
            return;
        }

        int playerIndex = -1;
        for (int i = 0; i < allInputList.Count; i++)
        {
            if (allInputList[i].controllers.hasMouse)
            {
                playerIndex = i;
                break;
            }
        }

        PickCharacter(playerIndex);
    }

    /// <summary>
    /// Returns false before selection starts, when no remaining player has a mouse, or when another
    /// remaining player already highlights the slot; the mouse player's own slot is allowed.
    /// </summary>
    bool IsMouseValid(int index)
    {
        if (!isStart)
        {
            return false;
        }

        int mouseIndex = -1;
        for (int i = 0; i < remainInputList.Count; i++)
        {
            if (remainInputList[i].controllers.hasMouse)
            {
                mouseIndex = i;
                break;
            }
        }

        if (mouseIndex == -1)
        {
            return false;
        }

        for (int i = 0; i < remainInputList.Count; i++)
        {
            if (remainInputList[i] == remainInputList[mouseIndex])
            {
                continue;
            }

            if (pickHighlight[remainInputList[i]] == index)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Puts an NPC, taken from pick.npc, on every slot nobody picked, copying the slot's position
    /// and scale.
    /// </summary>
    void EndSelection()
    {
        for (int i = 0; i < pickList.Length; i++)
        {
            if (!pickList[i].gameObject.activeInHierarchy)
            {
                continue;
            }
            GameObject obj = Instantiate(pickList[i].npc);
            obj.transform.position = pickList[i].transform.position;
            obj.transform.localScale = pickList[i].transform.localScale;
        }

        // Unity destroys the object at the end of the frame, so the calls below still run.
        Destroy(gameObject);
        SFXManager.SharedInstance.PlaySound2D(selectedSound);
        GameController.SharedInstance.StartGame();
        basement.PickupFinished();
    }
}
