/*
 * Sets the required SpriteText's text once in Awake, formatting VersionNumber into a fixed string.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteText))]
public class WatermarkUpdater : MonoBehaviour
{
    public static readonly string VersionNumber = "1.0";

    private const string Template = "Version {0}";

    void Awake()
    {
        var spriteText = GetComponent<SpriteText>();
        spriteText.Text = string.Format("星辰汉化组汉化版本{0}", VersionNumber);
    }
}
