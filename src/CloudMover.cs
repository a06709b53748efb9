using UnityEngine;

/// <summary>
/// The cloud layer: each fixed step its pieces come towards the player by the ring speed, and a
/// piece that has passed the player goes back to the far end.
/// </summary>
public class CloudMover : MonoBehaviour
{
    [SerializeField]
    private float passedZ = -45f;

    [SerializeField]
    private float farZ = 400f;

    public void MoveCloud(float speed)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform piece = transform.GetChild(i);
            Vector3 pos = piece.position;
            pos.z -= speed;

            if (pos.z < passedZ)
            {
                pos.z += farZ - passedZ;
            }

            piece.position = pos;
        }
    }
}
