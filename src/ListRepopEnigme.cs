/*
 * Holds an inspector-filled list of GameObjects and has no behaviour of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class ListRepopEnigme : MonoBehaviour
{
    public List<GameObject> objectList;
}
