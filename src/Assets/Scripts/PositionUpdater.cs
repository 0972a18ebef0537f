using UnityEngine;

public class PositionUpdater : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        // Runs every frame, so the stored player position keeps following this transform.
        GameInfo.Instance.setPlayerPos(this.transform); 
    }



}
