/*
 * Shows one stat row of a card-detail panel. Awake caches the title and content Text children,
 * Init sets the title from the description type and renders the value, and UpdateAdd renders the
 * value again on later refreshes. For some stat types, the value gets a rich-text suffix showing
 * the gain at the next level when upgrading is allowed. The first render of an Atk, Hp or HpReply
 * row also subscribes CreatePar to CardDetail.instance.onClickUpGrade, so each upgrade click
 * spawns a timed particle effect beside the row. Init must run after Awake, since it writes to the
 * cached Text components.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoItem : MonoBehaviour 
{
    private Text titleText;
    private Text contentText;

    /// <summary>
    /// Set by Init and read by every later UpdateAdd call to choose which field to render.
    /// </summary>
    private CardDescriptionHelper.DescriptionType descriptionType;

    /// <summary>
    /// Guards the upgrade subscription. It starts true and flips on the first Atk, Hp or HpReply
    /// render, so CreatePar is added to the event at most once per instance however often UpdateAdd
    /// runs.
    /// </summary>
    private bool isAdd = true;

    private void Awake()
    {
        titleText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Title");
        contentText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Content");
    }

    /// <summary>
    /// upgEnable decides whether the next-level gain suffix is appended; Init always renders,
    /// passing init as true.
    /// </summary>
    public void Init(CardDescriptionHelper.DescriptionType type, CardData data, bool upgEnable)
    {
        descriptionType = type;
        titleText.text = CardDescriptionHelper.GetDescriptionName(type, data.genericData.soldierBaseName);
        UpdateAdd(data, upgEnable,true);
    }

    public void UpdateAdd(CardData data, bool upgEnable ,bool init = false)
    {
        // Later refreshes are skipped for types that CardDescriptionHelper does not mark as
        // upgradable; the pass from Init renders regardless.
        if (!init && !CardDescriptionHelper.GetDescriptionUpgEnable(descriptionType))
        {
            return;
        }
        switch (descriptionType)
        {
            case CardDescriptionHelper.DescriptionType.Atk:
                contentText.text = data.currentLevelData.atk.ToString();
                if (isAdd)
                {
                    isAdd = false;
					CardDetail.instance.onClickUpGrade+= new CardDetail.OnClickUpGradeBtn(this.CreatePar);
                }
                // A next level of -1 means there is no next level, so no gain is shown. Example:
                // current atk 120 and next atk 135 give the content 120 followed by a colored +15.
                if (upgEnable && (data.nextLevelData.level != -1))
                {
                    contentText.text += "<color=#12FF33FF>+" + (data.nextLevelData.atk - data.currentLevelData.atk) + "</color>";
                }
                break;

            case CardDescriptionHelper.DescriptionType.Hp:
                Debug.Log("THIS");
                contentText.text = data.currentLevelData.hp.ToString();
                if (isAdd)
                {
                    isAdd = false;
					CardDetail.instance.onClickUpGrade+= new CardDetail.OnClickUpGradeBtn(this.CreatePar);
                }
                if (upgEnable && (data.nextLevelData.level != -1))
                {
                    contentText.text += "<color=#12FF33FF>+" + (data.nextLevelData.hp - data.currentLevelData.hp) + "</color>";
                }
                break;

            case CardDescriptionHelper.DescriptionType.AtkType:
                contentText.text = KFConvert.ToString(data.genericData.atkType);
                break;

            case CardDescriptionHelper.DescriptionType.AtkTime:
                contentText.text = data.genericData.atkTime.ToString();
                break;

            case CardDescriptionHelper.DescriptionType.ProdNum:
                contentText.text = data.genericData.prodNum.ToString();
                break;

            case CardDescriptionHelper.DescriptionType.MoveSpeed:
                contentText.text = data.genericData.moveSpeed.ToString();
                break;
            case CardDescriptionHelper.DescriptionType.MagicNum:
                contentText.text = data.currentLevelData.magicNum.ToString();
                // Same gain pattern as Atk, but this row never subscribes to the upgrade event, so
                // upgrading spawns no effect for it.
                if (upgEnable && (data.nextLevelData.level != -1))
                {
                    contentText.text += "<color=#12FF33FF>+" + (data.nextLevelData.magicNum - data.currentLevelData.magicNum) + "</color>";
                }
                break;
            case CardDescriptionHelper.DescriptionType.MagicTime:
            Debug.Log("THIS");
                contentText.text = data.currentLevelData.buffDuration.ToString();
                if (upgEnable && (data.nextLevelData.level != -1))
                {
                    // F2 keeps two decimals and the suffix adds an s, e.g. durations 3.0 and 3.5
                    // give +0.50s.
                    contentText.text += "<color=#12FF33FF>+" + (data.nextLevelData.buffDuration - data.currentLevelData.buffDuration).ToString("F2") + "s</color>";
                }
                break;
            case CardDescriptionHelper.DescriptionType.MagicRange:
                contentText.text = data.genericData.range.ToString();
                break;
            case CardDescriptionHelper.DescriptionType.Reduction:
                Debug.Log("THIS");
                // extValue holds strings. Entry 0 is parsed as a float and rounded to a whole
                // number by F0, e.g. "12.6" shows as 13%. A non-numeric entry makes float.Parse
                // throw.
                contentText.text = float.Parse(data.currentLevelData.extValue[0]).ToString("F0") + "%";
                break;
            case CardDescriptionHelper.DescriptionType.Bleeding:
                Debug.Log("THIS");
                // Same parsing as Reduction, but it reads entry 1 and appends the fixed unit
                // suffix shown.
                contentText.text = float.Parse(data.currentLevelData.extValue[1]).ToString("F0") + "点/s";
                break;
                //吸血
            case CardDescriptionHelper.DescriptionType.HpReply:
                // This row renders the atk field of the level data, and its gain is the atk
                // difference, the same numbers as the Atk row.
                contentText.text = data.currentLevelData.atk.ToString() + "点/s";
                Debug.LogError(titleText.text);
                if (isAdd)
                {
                    isAdd = false;
					CardDetail.instance.onClickUpGrade+= new CardDetail.OnClickUpGradeBtn(this.CreatePar);
                }
                if (upgEnable && (data.nextLevelData.level != -1))
                {
                    contentText.text += "<color=#12FF33FF>+" + (data.nextLevelData.atk - data.currentLevelData.atk) + "</color>";
                }
                break;
        }
    }
		/// <summary>
		/// 产生粒子特效
		/// </summary>
		private void CreatePar(){
			// Rows whose title contains this fixed text get no effect.
			if(titleText.text.Contains("法术范围"))
			{
				return;
			}
			// The clone of CardDetail's shared template is activated, placed under this row's
			// parent at local z -500, and destroyed after its duration through GameUtility's delay
			// helper.
			var par = Object.Instantiate(CardDetail.instance.upGradeParticle);
			par.gameObject.SetActive(true);
			par.transform.parent = transform.parent;
			par.transform.localPosition = new Vector3(0,0,-500);
			GameUtility.GetInstance().DelayTime(par.duration,()=>{
				Destroy(par.gameObject);
			});
		}
}
