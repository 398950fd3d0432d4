public class CharacterCardRankIcon : UnityEngine.MonoBehaviour
{

    private const string _rank1Name = "1";
    private const string _rank2Name = "2";
    private const string _rank3Name = "3";

    /// <summary>
    /// Slot order matters: index 0 holds the Rookie icon, 1 Veteran and 2 Master, matching the
    /// indices SetRank passes.
    /// </summary>
    private UnityEngine.GameObject[] _rankIconObjects = new UnityEngine.GameObject[3];

    private void Awake()
    {
        FindRankIconObjects();
        // Passing -1 hides every icon, so a card shows no rank until SetRank is called.
        SetRankIcon(-1);
    }

    /// <summary>
    /// Sets GameObject arrays's values to Character's card rank icon objects.
    /// </summary>
    private void FindRankIconObjects()
    {
        FindRankIconObject(0, _rank1Name);
        FindRankIconObject(1, _rank2Name);
        FindRankIconObject(2, _rank3Name);
    }

    /// <summary>
    /// Sets GameObject arrays's value to Character's card rank icon object with given index.
    /// </summary>
    /// <param name="index">index in GameObject array.</param>
    /// <param name="rankIconName">Objects name which we want to find.</param>
    private void FindRankIconObject(int index, string rankIconName)
    {
        // This check lets index 3 through, which is one past the end of the three-slot array.
        if (index < 0 || index > _rankIconObjects.Length)
        {
            UnityEngine.Debug.LogError("Given index in incorret.");
            return;
        }

        // Icons are looked up by child name, so the prefab children must be named "1", "2" and
        // "3".
        UnityEngine.Transform result = transform.FindByName(rankIconName, true, false);
        if (result != null)
        {
            _rankIconObjects[index] = result.gameObject;
        }
        else
        {
            UnityEngine.Debug.LogError("Cannot find GameObject called " + rankIconName + " from CharacterCard-prefab.");
        }
    }

    /// <summary>
    /// Sets correct icon for Character`s card. All other icons are deactivated.
    /// </summary>
    /// <param name="characterRank">ENUM value for what icon should now be active.</param>
    public void SetRank(Character.CharacterLevel characterRank)
    {
        // Any rank other than these three leaves the current icon unchanged rather than hiding it.
        if (characterRank == Character.CharacterLevel.Rookie)
        {
            SetRankIcon(0);
        }
        else if (characterRank == Character.CharacterLevel.Veteran)
        {
            SetRankIcon(1);
        }
        else if (characterRank == Character.CharacterLevel.Master)
        {
            SetRankIcon(2);
        }
    }

    /// <summary>
    /// Deactivate all icons.
    /// </summary>
    /// <param name="index">If index is set to the right value, Activate that icon.</param>
    private void SetRankIcon(int index)
    {
        foreach (UnityEngine.GameObject obj in _rankIconObjects)
        {
            // Slots whose object was not found stay null and are passed straight to
            // NGUITools.SetActive.
            NGUITools.SetActive(obj, false);
        }

        // Out-of-range indices, such as -1, leave all icons hidden.
        if (index >= 0 && index < _rankIconObjects.Length)
        {
            NGUITools.SetActive(_rankIconObjects[index], true);
        }
    }
}
