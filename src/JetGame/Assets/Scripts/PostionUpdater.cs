using UnityEngine;

public class PostionUpdater : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        Singleton<GameInfo>.Instance.setPlayerPos(this.GetComponent<Transform>());
    }



}
