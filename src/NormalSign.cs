/*
 * Shows a tutorial sign whose canvas grows while a Player-tagged collider is inside the trigger
 * and shrinks after it leaves. Entering also hands the sign's localized text to the pause canvas,
 * and leaving tells it to drop the sign.
 */
using UnityEngine;

public class NormalSign : MonoBehaviour
{
    [SerializeField] private int room, sign;
    [SerializeField] private float offset = 0.35f;

    private Canvas canvas;
    private bool active;
    private float lerp;

    void Start()
    {
        canvas = GetComponentInChildren<Canvas>();
        Localizer loca = GetComponentInChildren<Localizer>();
        if (loca != null)
        {
            // The text key is built from the two numbers, so room 2 and sign 3 give
            // "TutoField2_S3".
            loca.SetNewText("TutoField" + room.ToString() + "_S" + sign.ToString());
        }
    }

    void Update()
    {
        if (active)
        {
            // Grows by deltaTime, so full size is reached in about one second, and is held at 1.
            if (lerp < 1)
            {
                lerp += Time.deltaTime;
            }

            if (lerp > 1.001f)
            {
                lerp = 1f;
            }
        }
        else
        {
            // Shrinks the same way, but stops at a small positive value instead of exactly 0.
            if (lerp > 0.0015f)
            {
                lerp -= Time.deltaTime;
            }

            if (lerp < 0)
            {
                lerp = 0.001f;
            }
        }

        SetTextField();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            active = true;

            PauseCanvas_Script pauseCanvas = FindObjectOfType<PauseCanvas_Script>();
            Localizer loca = GetComponentInChildren<Localizer>();
            if (pauseCanvas != null && loca != null)
            {
                pauseCanvas.ReadSign(loca.GetLocalizerText());
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            active = false;

            PauseCanvas_Script pauseCanvas = FindObjectOfType<PauseCanvas_Script>();

            if (pauseCanvas != null)
            {
                pauseCanvas.ExitSign();
            }
        }
    }

    void SetTextField()
    {
        if (canvas != null)
        {
            // Maps lerp 0..1 to a scale of offset..1: with offset 0.35, lerp 0 gives 0.35, lerp
            // 0.5 gives 0.675 and lerp 1 gives 1.
            float value = lerp * (1f - offset) + offset;
            canvas.transform.localScale = new Vector3(value, value);
        }
    }
}
