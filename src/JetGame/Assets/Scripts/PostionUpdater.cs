using UnityEngine;

public class PostionUpdater : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Pushes this object's transform every frame.
        GameInfo.Instance.setPlayerPos(this.GetComponent<Transform>());
    }



}
