/*
 * When this component is disabled, including when its object is deactivated or destroyed, it
 * enables every listed script and activates every listed GameObject. A list that is null is
 * skipped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OnDestoryEnable : MonoBehaviour
{
    [SerializeField] List<MonoBehaviour> toBeEnabled = new List<MonoBehaviour>();
    [SerializeField] List<GameObject> objectToBeEnabled = new List<GameObject>();

    private void OnDisable()
    {
        if(toBeEnabled != null)
        {
            foreach (MonoBehaviour script in toBeEnabled)
            {
                script.enabled = true;
            }
        }
        if (objectToBeEnabled != null)
        {
            foreach (GameObject go in objectToBeEnabled)
            {
                go.SetActive(true);
            }
        }
    }
}
