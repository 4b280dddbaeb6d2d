/*
 * Acts as a checkpoint at a door. At scene start, the checkpoint matching the saved index moves
 * every player onto itself. When a player walks through and the sibling door is open, it saves,
 * resets portals, switches the light zone, fires its UnityEvent and removes enemies, then lowers
 * the door's pressed count.
 */
using UnityEngine;
using UnityEngine.Events;

public class DoorCloser : MonoBehaviour
{

    [SerializeField]
    private int CheckpointIndex;

    //l'action a appeler une fois que la porte est fermée
    public UnityEvent action;

    void Start()
    {
        if (CheckpointIndex == ValueManager.instance.checkpoint)
        {
            CallAction(true);
            GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
            foreach (GameObject player in players)
            {
                player.transform.position = this.transform.position;
                player.transform.rotation = this.transform.rotation;
            }
        }
    }

    /// <summary>
    /// Set when the checkpoint actions run while the game is not paused, and consumed by the next
    /// player passage.
    /// </summary>
    private bool needReajustement = false;


    public void DisableAction(bool needDisableAction)
    {
        this.needReajustement = needDisableAction;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && CheckpointIndex != 0)
        {
            CallAction(false);
            this.AdjustPlayerOnDoorPassage(other.transform);
        }
    }


    private void CallAction(bool isSpawnPoint)
    {
        bool isOpen = false;
        if (this.transform.parent != null)
        {
            // Door state comes from a DoorController under the same parent; with no parent the
            // door counts as closed and only a spawn-point call proceeds.
            isOpen = this.transform.parent.GetComponentInChildren<DoorController>().isOpen;
        }
        if (isOpen || isSpawnPoint)
        {
            if (!GameManager.instance.paused)
            {
                this.needReajustement = true;
            }
            GameManager.instance.AutoSave(CheckpointIndex);

            this.GetComponent<CleanPortal>().CleanPortalz();

            LightsManager lightManager = GameObject.FindGameObjectWithTag("GameController").GetComponentInChildren<LightsManager>();
            lightManager.SetActiveZone(CheckpointIndex);

            action.Invoke(); //Calls the action to execute

            // Every object tagged Ennemy is destroyed except the one with the name checked below.
            GameObject[] spectres = GameObject.FindGameObjectsWithTag("Ennemy");
            foreach (GameObject spectre in spectres)
            {
                if (spectre.name != "Cassius")
                {
                    Destroy(spectre);
                }
            }
        }
        
        if(isOpen)
        {
            // Removes one pressed interruptor, which closes the door again once the count falls
            // below what it requires.
            this.transform.parent.GetComponentInChildren<DoorController>().incrementPressedInterruptor(false);
        }
    }


    private void AdjustPlayerOnDoorPassage(Transform referencePlayer)
    {
        if (this.needReajustement)
        {
            this.needReajustement = false;
            GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
            foreach (GameObject player in players)
            {
                // Moves only the first other player found onto the one who entered, and only once
                // per flag.
                if (player.transform != referencePlayer)
                {
                    player.transform.position = referencePlayer.transform.position;
                    break;
                }
            }
        }
    }
}
