/*
 * Changes how an ashed object looks as its linked BurningObject loses mass. A BurningObject
 * registers once through AddBurningObject, which copies its ash settings, and Update then mirrors
 * its mass every frame. Until the mass lost exceeds the configured total, the renderer shows a
 * copy of the original material that is tinted toward ashingColor or made transparent. After that,
 * the copy and an optional second material cross-fade over time, or the copy fades back in by
 * alpha.
 */
using UnityEngine;

public class Ashing : MonoBehaviour {

    public float mass;
   
    public float duration = 0.1f;
    public float maxCutoff = 1f;
    public float minCutoff = 0.5f;
    public float alphaOn = 1f;
    public float alphaOff;
    public Color ashingColor = new Color(0.2f, 0.2f, 0.2f, 1f);

    public Material _savedMaterial;
    public Material _burnedMaterial;
    public Material _totallyBurnedMaterial;
    private BurningObject _burningObject;

    public float _startingMass;
    public float _fullyAshedWhenMassReducedByTotal;
    public float colorFactor;

    private bool ashing;
    private bool ashingUntilShowObject;
    private bool changeMaterialWhenAshed;

    public bool burned;
    private float lerp;
    private float cutoffOn;
    private float cutoffOff;

    private Color alpha;

    void Start()
    {
        // Update does nothing until this is set, so registration done before Start has no visible
        // effect until Start runs.
        _savedMaterial = renderer.material;
        // A separate copy, so tint and cutoff changes never touch _savedMaterial, which stays the
        // colour to lerp from.
        _burnedMaterial = new Material(renderer.material);
        // When a second material slot exists, that material is cross-faded in once the object is
        // fully burned; when there is none, the alpha fade is used.
        if (renderer.materials.Length > 1)
            _totallyBurnedMaterial = renderer.materials[1];
        else
            _totallyBurnedMaterial = null;

        alpha = renderer.material.GetColor("_Color");
    }

    public bool AddBurningObject(BurningObject burningObject)
    {
        // Only the first BurningObject is accepted; the false result lets the caller log the
        // clash.
        if (_burningObject != null) return false;

        _burningObject = burningObject;
        _fullyAshedWhenMassReducedByTotal = burningObject.fullyAshedWhenMassReducedBy;
        _startingMass =  burningObject.mass;
        ashing = burningObject.ashing;
        ashingUntilShowObject = burningObject.ashingUntilShowObject;
        changeMaterialWhenAshed = burningObject.changeMaterialWhenAshed;

        return true;
    }

    void ChangeMaterialWhenAshed()
    {
        if (changeMaterialWhenAshed && renderer.materials.Length > 1)
            renderer.material = _totallyBurnedMaterial;
        if (GetComponent<Animation>() && animation != null)
            animation.Play();
    }

    void ShowDifferentMaterial()
    {
        // lerp grows by duration per second, so with the default 0.1 the fade completes after
        // about 10 seconds; Mathf.Lerp clamps once lerp passes 1.
        lerp += Time.deltaTime * duration;
        
        if (_totallyBurnedMaterial != null)
        {
            if (ashingUntilShowObject) minCutoff = 0;

            // The cutoffs move in opposite directions: the burned copy goes from minCutoff to
            // maxCutoff while the second material goes from maxCutoff down to minCutoff, which is
            // 0 when ashingUntilShowObject is set.
            cutoffOn = Mathf.Lerp(maxCutoff, minCutoff, lerp);
            cutoffOff = Mathf.Lerp(minCutoff, maxCutoff, lerp);

            _burnedMaterial.SetFloat("_Cutoff", cutoffOff);
            _totallyBurnedMaterial.SetFloat("_Cutoff", cutoffOn);
        }
        else if (!ashing)
        {
            alpha.a = Mathf.Lerp(alphaOff, alphaOn, lerp);
            _burnedMaterial.SetColor("_Color", alpha);
        }

        ChangeMaterialWhenAshed();
    }

    void ChangeMaterialColor()
    {
        // Re-assigned every frame while not burned, so the renderer keeps showing the tinted copy.
        renderer.material = _burnedMaterial;

        if (ashing)
        {
            // Fraction of the ash budget used so far: starting mass 10, current mass 7 and total
            // 10 give 0.3, and Color.Lerp clamps the factor to 0..1.
            colorFactor = (_startingMass - mass) / _fullyAshedWhenMassReducedByTotal;
            _burnedMaterial.color = Color.Lerp(_savedMaterial.color, ashingColor, colorFactor);
        }
        else
        {
            // cut material
            alpha.a = 0f;
            _burnedMaterial.SetColor("_Color", alpha);
        }

        // Loss must strictly exceed the total; after that Update switches to ShowDifferentMaterial
        // and never returns to tinting.
        if (_startingMass - mass > _fullyAshedWhenMassReducedByTotal)
            burned = true;
    }

    void Update()
    {
        if (_savedMaterial != null && _burningObject != null)
        {
            mass = _burningObject.mass;

            if (!burned)
            {
                // interpolate colors
                ChangeMaterialColor();
            }
            else
            {
                // burned material
                ShowDifferentMaterial();
            }
        }
    }
}
