using UnityEngine;

public class DestroyParticle : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Invoke(nameof(Hide), 1);
    }

    private void Hide()
    {
        Destroy(gameObject);
    }
}
