/*
 * Reports this objective to a LevelObjectiveManager in the scene, if one exists, whenever it is
 * disabled.
 */
using UnityEngine;

public class LevelObjective : MonoBehaviour
{
    private void OnDisable()
    {
        FindObjectOfType<LevelObjectiveManager>()?.OnObjectiveDestroyed(this);
    }
}
