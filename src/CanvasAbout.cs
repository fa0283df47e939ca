/*
 * At Start, fills the version label by putting GameManager.VersionGame into the title format; the
 * button references are only held as inspector-set fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasAbout : MonoBehaviour
{
    public Text labelVersion;
    public GameObject buttonFeedback;
    public GameObject buttonPrivacy;
    public GameObject buttonWebsite;
    public GameObject buttonRate;
    public GameObject buttonShare;
    public GameObject buttonFacebook;
    public GameObject buttonTwitter;
    public GameObject buttonGoogle;

    void Start()
    {
        labelVersion.text = string.Format("Mini Golf Buddies v{0}", GameManager.VersionGame);
    }
}
