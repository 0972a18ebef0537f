/*
 * When an object on physics layer 6 enters this trigger, asks the SceneLoader on the same
 * GameObject to load the configured scene.
 */
using UnityEngine;

public class TutorialExitTrigger : MonoBehaviour
{
    [SerializeField] private string sceneNameToLoad = "";

    /// <summary>
    /// Compared against the entering object's layer index.
    /// </summary>
    private const int JET_LAYER = 6;

    private SceneLoader loader;

    void Start()
    {
        // If no SceneLoader is on this GameObject, loader stays null and the trigger does nothing.
        loader = GetComponent<SceneLoader>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == JET_LAYER && loader != null)
        {
            loader.SingleLoadScene(sceneNameToLoad);
        }
    }
}
