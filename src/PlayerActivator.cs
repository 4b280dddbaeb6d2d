/*
 * Applies a serialized on/off state to the players at start. Off pauses the game, resets every
 * player and makes their skinned meshes visible. On unpauses the game, decides which player is
 * active and starts the camera after the cinematic.
 */
using UnityEngine;

public class PlayerActivator : MonoBehaviour
{
    [SerializeField] private bool status;

    private void Start()
    {
        Change(status);
    }

    private void Change(bool status)
    {
        GameManager gameManager = GameManager.instance;
        // The game is paused exactly when status is false.
        gameManager.paused = !status;
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        if (!status)
        {
            foreach (GameObject player in players)
            {
                player.GetComponent<PlayerController>().ResetPlayer();
                SkinnedMeshRenderer[] meshes = player.GetComponentsInChildren<SkinnedMeshRenderer>();
                foreach (SkinnedMeshRenderer mesh in meshes)
                {
                    mesh.enabled = true;
                }
            }
        }
        else
        {
            PlayerController playerW = null, playerM = null;
            foreach (GameObject player in players)
            {
                // A player with id 'G' becomes playerW and any other becomes playerM. With several
                // of one kind, the last one found is kept.
                if (player.GetComponent<PlayerController>().id == 'G')
                {
                    playerW = player.GetComponent<PlayerController>();
                }else{
                    playerM = player.GetComponent<PlayerController>();
                }
            }
            // When the game does not start as the mage, control swaps to playerW; in multiplayer
            // the leader is set either way. Both players must have been found, or this throws.
            if (!GameManager.instance.startAsMage || GameManager.instance.isMultiplayer)
            {
                // For example, if startAsMage is true in multiplayer, playerM becomes active and
                // playerW inactive. If startAsMage is false, playerW becomes active.
                playerM.IsActif = GameManager.instance.startAsMage;
                playerW.IsActif = !GameManager.instance.startAsMage;
            }
            FindObjectOfType<CameraMaster>().StartAfterCinematic();
        }
    }
}
