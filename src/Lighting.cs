using UnityEngine;

// Daylight over a shop day: the sun turns from sunrise to sunset while the shop is open
public class Lighting : MonoBehaviour
{
    public Transform sun;
    public float sunrise = 15f;
    public float sunset = 165f;
    public float dayProgress;

    public void StartDay()
    {
        dayProgress = 0f;
        UpdateSun();
    }

    void Update()
    {
        if (!GameManager.gameIsValid || !GameManager.shopIsValid || !GameManager.Shop.IsOpen) { return; }
        // With timeleft 30 of timeperday 120 the progress is 0.75, so the sun pitch is 15 + 150 ×
        // 0.75 = 127.5 degrees; it is clamped past either end.
        dayProgress = Mathf.Clamp01(1f - GameManager.Game.timeleft / GameManager.Game.timeperday);
        UpdateSun();
    }

    void UpdateSun()
    {
        // the heading from the sun's right axis: past 90 degrees of pitch the read-back Euler yaw turns by 180
        sun.rotation = Quaternion.Euler(Mathf.Lerp(sunrise, sunset, dayProgress), Quaternion.LookRotation(Vector3.Cross(sun.right, Vector3.up)).eulerAngles.y, 0f);
    }
}
