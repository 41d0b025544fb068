// Stand-in for TextMesh Pro's text components. Written from the game's calls; not the package's
// code. There is no screen, so text that is set is written to the log.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        string shown = "";

        public string text
        {
            get { return shown; }
            set
            {
                if (value != shown) Debug.Log("[text] " + name + ": " + value);
                shown = value;
            }
        }
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }
}
