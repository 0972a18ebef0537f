using UnityEngine;

public class JetDebug : MonoBehaviour
{
    [SerializeField]
    private JetControls jet;
    [SerializeField]
    private Material arrowMaterial;

    private DebugArrow velocityArrow;

    // Start is called before the first frame update
    private void Start()
    {
        velocityArrow = new DebugArrow(transform, 0.75f, arrowMaterial, Color.red);
    }

    // Update is called once per frame
    private void Update()
    {
        velocityArrow.Set(jet.transform.position, jet.transform.position + jet.Velocity);
    }
}
