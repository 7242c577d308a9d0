/*
 * Moves this object to a per-language local position from pos. It picks the language from the
 * stored "Language" preference and falls back to the device's system language. It applies once at
 * Start and again each time DataManager.OnChangeLanguage fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangePosByLanguage : MonoBehaviour {

    /// <summary>
    /// Indexed as in ChangePos, from 0 for English to 10 for Russian, so it needs at least eleven
    /// entries or a matching case throws.
    /// </summary>
    public Vector3[] pos;

	// Use this for initialization
	void Start () {
        DataManager.OnChangeLanguage += ChangePos;
        ChangePos();
    }

    void OnDestroy()
    {
        // The event is static, so without this it would keep calling ChangePos on a destroyed
        // object.
        DataManager.OnChangeLanguage -= ChangePos;
    }

    void ChangePos()
    {
        switch (PlayerPrefs.GetString("Language"))
        {
            case "English":transform.localPosition =  pos[0];break;
            case "Spanish": transform.localPosition = pos[1]; break;
            case "Portuguese": transform.localPosition = pos[2]; break;
            case "Arabic": transform.localPosition = pos[3]; break;
            case "French": transform.localPosition = pos[4]; break;
            case "Japanese": transform.localPosition = pos[5]; break;
            case "German": transform.localPosition = pos[6]; break;
            case "Korean": transform.localPosition = pos[7]; break;
            case "Chinese": transform.localPosition = pos[8]; break;
            case "Indian": transform.localPosition = pos[9]; break;
            case "Russian": transform.localPosition = pos[10]; break;
            default:
                // Reached when the stored name matches no case. For example, a French system
                // language selects pos[4], and any unlisted system language falls to pos[0];
                // pos[9] is reachable only through the stored name.
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Spanish: transform.localPosition = pos[1]; break;
                    case SystemLanguage.Portuguese: transform.localPosition = pos[2]; break;
                    case SystemLanguage.Arabic: transform.localPosition = pos[3]; break;
                    case SystemLanguage.French: transform.localPosition = pos[4]; break;
                    case SystemLanguage.Japanese: transform.localPosition = pos[5]; break;
                    case SystemLanguage.German: transform.localPosition = pos[6]; break;
                    case SystemLanguage.Korean: transform.localPosition = pos[7]; break;
                    case SystemLanguage.ChineseTraditional: transform.localPosition = pos[8]; break;
                    case SystemLanguage.Russian: transform.localPosition = pos[10]; break;
                    default:transform.localPosition = pos[0]; break;
                }
            break;
        }
    }
}
