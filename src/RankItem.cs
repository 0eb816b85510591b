/*
 * Fills one ranking row from GameController's NPCAndPlayerRankList, indexing it with rank minus
 * one, so rank is 1-based.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class RankItem : MonoBehaviour
{
    public TextMeshProUGUI rankTxt;

    public TextMeshProUGUI nameTxt;
    public GameObject orangeBG;
    public Text nameText;
    public void Init(int rank)
    {
        rankTxt.text = rank.ToString();

        // The player's row shows the orange background and its name in the legacy Text field. NPC
        // rows use the TextMeshPro field, and the other name field is hidden in each case.
        if(GameController.Instance.NPCAndPlayerRankList[rank-1].PlayerTypeEnum == GameController.EnumPlayerType.Player)
        {
            orangeBG.SetActive(true);

            nameText.text = GameController.Instance.NPCAndPlayerRankList[rank - 1].PlayerName;

            nameText.gameObject.SetActive(true);
            nameTxt.gameObject.SetActive(false);
            Debug.Log("~~~~~~" + GameController.Instance.NPCAndPlayerRankList[rank - 1].PlayerPercent);
        }
        else
        {
            orangeBG.SetActive(false);
            nameTxt.text = GameController.Instance.NPCAndPlayerRankList[rank - 1].PlayerName;
            nameText.gameObject.SetActive(false);
            nameTxt.gameObject.SetActive(true);
        }
    }
}
