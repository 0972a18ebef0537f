/*
 * On Start, adds a LevelObjective component to each direct child and tracks them. The boss object
 * is activated once every tracked objective has been reported destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelObjectiveManager : MonoBehaviour
{
    [SerializeField] private GameObject boss = null;

    private List<LevelObjective> objectives;
    // Start is called before the first frame update
    void Start()
    {
        objectives = new List<LevelObjective>();
        for (int i = 0; i < transform.childCount; i++)
        {
            // Only direct children count; grandchildren get no objective.
            objectives.Add(transform.GetChild(i).gameObject.AddComponent<LevelObjective>());
        }
    }

    public void OnObjectiveDestroyed(LevelObjective objective)
    {
        objectives.Remove(objective);
        // Remove returns false for an objective not in the list, so an unknown or repeated report
        // leaves the count unchanged.
        if (objectives.Count == 0)
        {
            boss.SetActive(true);
        }
    }
}
