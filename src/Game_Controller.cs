/*
 * Drives the level UI: completion and game-over panels, a health bar, and a cash text read from
 * the saved "Cash" value; Instance is assigned only in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Game_Controller : MonoBehaviour
{
    public static Game_Controller Instance;
    public int LevelNo;
    public GameObject Pk_Msg, WC_Btn, LevelComplete_Panel, GameOver_Panel;
    public Text Cash_Text, GameOver_Text;
    public Image Health_Bar;

    void Start()
    {
        Instance = this;
    }

    public void Level_Complete()
    {
        LevelComplete_Panel.SetActive(true);
    }

    public void Level_GameOver(string Reason)
    {
        GameOver_Panel.SetActive(true);
        GameOver_Text.text = Reason;
    }

    public void Count_Health(float H)
    {
        // Health runs on a 0 to 100 scale: 93.5 gives a fill of 0.935.
        Health_Bar.fillAmount = H / 100.0f;
    }

    public void Cash_Picked()
    {
        Cash_Text.text = PlayerPrefs.GetInt("Cash").ToString();
    }
}
