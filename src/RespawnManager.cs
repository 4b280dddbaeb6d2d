/*
 * Brings a downed player back: while the mage or warrior is inactive, a timer counts up to
 * GameManager's timeRespawn, then the inactive one is reactivated at the other's position and
 * rotation.
 */
using UnityEngine;

public class RespawnManager : MonoBehaviour {

    [SerializeField]
    private GameObject mage;
    [SerializeField]
    private GameObject warrior;

    private float timerRespawn;

    // Update is called once per frame
    void Update () {

        if(!mage.activeInHierarchy || !warrior.activeInHierarchy)
        {
            timerRespawn += Time.deltaTime;

            if(timerRespawn >= GameManager.instance.timeRespawn)
            {
                timerRespawn = 0f;
                // PlayerAlive rises by one per respawn. If both are inactive, only the mage
                // returns at that point, at the inactive warrior's pose, and the warrior follows
                // after another full interval.
                GameManager.instance.PlayerAlive++;
                if (!mage.activeInHierarchy)
                {
                    mage.transform.position = warrior.transform.position;
                    mage.transform.rotation = warrior.transform.rotation;
                    mage.SetActive(true);
                }
                else
                {
                    warrior.transform.position = mage.transform.position;
                    warrior.transform.rotation = mage.transform.rotation;
                    warrior.SetActive(true);
                }
            }
        }
	}
}
