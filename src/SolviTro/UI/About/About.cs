using SolviTro.Tools.Util;
using UnityEngine;
using UnityEngine.UI;

namespace SolviTro.UI.About
{
    public class About : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            // Needs an active object named "VersionInfo" with a Text component; Find skips
            // inactive objects.
            GameObject versionObj = GameObject.Find("VersionInfo");
            Text versionText = versionObj.GetComponent<Text>();

            // Application.version comes from the player settings.
            versionText.text = "Version " + Application.version;

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
