/*
 * Shows the app version, prefixed with "v.", in this object's Text component and logs it; the
 * object survives scene loads.
 */
using UnityEngine;

public class VersionScript : MonoBehaviour
{
    string version;

    public string Version
    {
        get
        {
            if (version == null)
            {
                version = "v." + Application.version;
            }
            return version;
        }
    }


    void Start()
    {
        DontDestroyOnLoad(this);

        Debug.Log(string.Format("Currently running version is {0}", Version));

        gameObject.GetComponent<UnityEngine.UI.Text>().text = Version;
    }
}
