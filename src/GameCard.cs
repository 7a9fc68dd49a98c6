/*
 * Switches a card between gray and normal looks. Outside the Wheel game type, Start gives
 * CardImage its own copy of a grayscale material. setGay and setWhite set that material's
 * _LuminosityAmount to 1 or 0. They also swap the bg and gold icon materials between the
 * inspector-assigned ones and null.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameCard : MonoBehaviour {

    public Material bgMaterial;
    public Material goldImageMaterial;
    public float grayScaleAmount = 0.5f;

    Material curMaterial;
    enum CardColorState
    {
        Unknown = 0,
        Gray = 1,
        White = 2,

    }
    CardColorState colorState;

    // Use this for initialization
    void Start () {

        var newMaterial = Resources.Load<Material>("shade/GrayscaleMaterial");
        // Copying the loaded asset means luminosity changes on this card do not alter other images
        // that share the material asset.
        Material material = new Material(newMaterial);
        // In the Wheel game type, CardImage keeps whatever material it already had.
        if (GamePlayData.GetInstance().GetSelectGameType() != GameType.Wheel) {
            transform.FindChild("CardImage").GetComponent<Image>().material = material;
        }
        curMaterial = transform.FindChild("CardImage").GetComponent<Image>().material;
        colorState = CardColorState.Unknown;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void setGay()
    {
        // materialForRendering is the material Unity UI actually draws, which can differ from
        // material when a mask or other modifier wraps it.
        curMaterial = transform.FindChild("CardImage").GetComponent<Image>().materialForRendering;
        transform.FindChild("bg").GetComponent<Image>().material = bgMaterial;
        transform.FindChild("GoldNum/GoldImage").GetComponent<Image>().material = goldImageMaterial;
        curMaterial.SetFloat("_LuminosityAmount", 1);
        colorState = CardColorState.Gray;

    }

    public void setWhite()
    {
        curMaterial = transform.FindChild("CardImage").GetComponent<Image>().materialForRendering;
        // Null returns these images to Unity UI's default material, undoing setGay.
        transform.FindChild("bg").GetComponent<Image>().material = null;
        transform.FindChild("GoldNum/GoldImage").GetComponent<Image>().material = null;
        curMaterial.SetFloat("_LuminosityAmount", 0f);
        colorState = CardColorState.White;
    }
}
