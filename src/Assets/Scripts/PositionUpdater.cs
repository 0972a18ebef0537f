using UnityEngine;

public class PositionUpdater : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        Singleton<GameInfo>.Instance.setPlayerPos(this.transform); 
    }



}
