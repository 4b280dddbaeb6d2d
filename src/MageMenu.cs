/*
 * Animates the menu mage's two hand effects every frame. Each hand first gets a charge effect that
 * follows it and grows for one second. That effect is then replaced by a fire object whose Magie
 * side is 1 for the left hand and 2 for the right, with its sphere collider turned off. The fire
 * keeps tracking the hand afterwards. The magieG and magieP flags let the charge spawn only once
 * per component.
 */
using UnityEngine;

public class MageMenu : MonoBehaviour
{
    float timerG = 0f;
    bool magieG = false;
    GameObject goMagieG;
    [SerializeField] GameObject leftHand;
    [SerializeField] GameObject greenFire;
    [SerializeField] GameObject chargeGreen;

    float timerP = 0f;
    bool magieP = false;
    GameObject goMagieP;
    [SerializeField] GameObject rightHand;
    [SerializeField] GameObject purpleFire;
    [SerializeField] GameObject chargePurple;

    private void Update()
    {
        CreateFires();
    }

    void CreateFires()
    {
        if (!magieG)
        {
            magieG = true;
            goMagieG = Instantiate(chargeGreen, leftHand.transform.position, Quaternion.identity, transform);
        }

        if (goMagieG != null)
        {
            goMagieG.transform.position = leftHand.transform.position;

            if (timerG < 1f)
            {
                if (goMagieG != null)
                {
                    timerG += Time.deltaTime;
                    // Scale rises linearly from 0.1: at timerG 0.5 it is 0.35, and it is about 0.6
                    // when the swap happens at 1 second.
                    float scaleG = 0.1f + (timerG / 2f);
                    goMagieG.transform.localScale = new Vector3(scaleG, scaleG, scaleG);

                    if (timerG >= 1f)
                    {
                        // Once the timer reaches 1 the charge is destroyed and the fire takes its
                        // place at the hand. timerG no longer advances after this, so the swap
                        // happens once.
                        Destroy(goMagieG);
                        goMagieG = Instantiate(greenFire, leftHand.transform.position, Quaternion.identity, transform);
                        goMagieG.GetComponent<Magie>().side = 1;
                        goMagieG.GetComponent<SphereCollider>().enabled = false;
                    }
                }
            }
        }

        if (!magieP)
        {
            magieP = true;
            goMagieP = Instantiate(chargePurple, rightHand.transform.position, Quaternion.identity, transform);
        }

        if (goMagieP != null)
        {
            // The objects are parented to this transform but repositioned in world space every
            // frame so they stay on the hand.
            goMagieP.transform.position = rightHand.transform.position;

            if (timerP < 1f)
            {
                if (goMagieP != null)
                {
                    timerP += Time.deltaTime;
                    float scaleP = 0.1f + (timerP / 2f);
                    goMagieP.transform.localScale = new Vector3(scaleP, scaleP, scaleP);

                    if (timerP >= 1f)
                    {
                        Destroy(goMagieP);
                        goMagieP = Instantiate(purpleFire, rightHand.transform.position, Quaternion.identity, transform);
                        goMagieP.GetComponent<Magie>().side = 2;
                        goMagieP.GetComponent<SphereCollider>().enabled = false;

                    }
                }
            }
        }
    }
}
