using UnityEngine;

/// <summary>
/// On the car: counts the obstacles it touches and fails the level once the allowed total is reached.
/// </summary>
public class PlayerTrigger : MonoBehaviour
{
    [SerializeField] private int totalCollision = 3;
    private int collisionDetected = 0;

    public int TotalCollision()
    {
        return totalCollision;
    }

    public int CollisionDetected()
    {
        return collisionDetected;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Obstacle"))
        {
            collisionDetected++;
            GameManager.Instance.SetCarHitText(totalCollision, collisionDetected);
            if (collisionDetected >= totalCollision)
            {
                GameManager.Instance.LevelFailed();
            }
        }
    }
}
