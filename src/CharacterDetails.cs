/*
 * Fills a character detail window as soon as Character is assigned: the name with nickname,
 * localized salary, biography, one label per trait and the portrait texture. The linked objects
 * and the child labels LabelName, LabelSalary and LabelTraits must therefore exist before the
 * property is set. The close button destroys the whole window.
 */
#region

using UnityEngine;

#endregion

public class CharacterDetails : MonoBehaviour
{
    private Character _character;

    public Character Character
    {
        get { return _character; }
        set
        {
            _character = value;
            SetCharacter();
        }
    }

    public GameObject labelBiography;
    public GameObject closeButton;
    public GameObject hireButton;

    private void SetCharacter()
    {
        transform.FindChild("LabelName").GetComponent<UILabel>().text = Character.FirstName + " \"" + Character.NickName + "\" "
                                                      + Character.LastName;

        transform.FindChild("LabelSalary").GetComponent<UILabel>().text = "Salary: " + CultureFormat.GetNumberFormat(Character.Salary) +
                                                    " " + Language.Get("CURRENCY_SYMBOL");

        labelBiography.GetComponent<UILabel>().text = Character.Biography;

        // The first trait reuses the existing LabelTraits label. Each further trait gets a cloned
        // label under the same parent, moved down by the scaled label height times its index, so
        // with a spacing of 20 the third trait sits 40 units below the first. With no traits,
        // LabelTraits keeps its prefab text.
        var traits = Character.GetAllTraitNames();
        var traitLabel = transform.FindComponent<UILabel>("LabelTraits");
        var labelSpacing = traitLabel.relativeSize.y * traitLabel.cachedTransform.localScale.y;
        Debug.Log("Traits count  " + traits.Length);
        for (var i = 0; i < traits.Length; i++)
        {
            if (i == 0)
            {
                traitLabel.text = traits[i];
                continue;
            }
            var traitCloneLabel = NGUITools.AddChild<UILabel>(traitLabel.transform.parent.gameObject);
            traitCloneLabel.name = "Trait Label " + (i + 1);
            traitCloneLabel.transform.localPosition = traitLabel.transform.localPosition -
                                                      new Vector3(0, labelSpacing*i, 0);
            traitCloneLabel.font = traitLabel.font;
            traitCloneLabel.transform.localScale = traitLabel.transform.localScale;
            traitCloneLabel.depth = traitLabel.depth;
            traitCloneLabel.text = traits[i];
        }

        // The portrait is loaded from Resources using the character's path. If nothing loads, the
        // UITexture is left as it was.
        var tex = (Texture2D) Resources.Load("CharacterPortraits/" + Character.PathToPortrait);
        if (tex != null)
        {
            var uiTexture = GetComponentInChildren<UITexture>();                                    
            // A material using the unlit transparent shader is created only when the UITexture has
            // none, so an already assigned material is reused.
            if(uiTexture.material == null)
            {
                var shader = Shader.Find("Unlit/Transparent Colored");
                var mat = new Material(shader);
                uiTexture.material = mat;

            }
            uiTexture.material.mainTexture = tex;
            uiTexture.MakePixelPerfect();
        }
    }

    private void Start()
    {
        UIEventListener.Get(closeButton).onClick += CloseWindow;
    }

    private void CloseWindow(GameObject go)
    {
        Destroy(gameObject);
    }
}
