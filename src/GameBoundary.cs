/*
 * Defines a circular play area around this transform, draws it as a ring of prefab instances, and
 * reports players outside it. Once the shared timer passes 45, the radius shrinks by 1.5 per
 * second until it reaches 50, and the ring is redrawn each physics step. OnPlayerOut fires with
 * the player's input index on every step that player stays outside.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameBoundary : MonoBehaviour
{
    public Vector2 center;
    public int segments = 100;
    public float radius;

    public UnityEvent<int> OnPlayerOut;
    public GameObject circlePrefab;

    /// <summary>
    /// One instance per segment, created lazily and afterwards repositioned in place.
    /// </summary>
    private GameObject[] m_CirclePoints;

    private float m_Time => ProcessControl.Instance.Timer; // 时间系统的数值

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(center, radius);
    }

    private bool InCircle(Vector2 point)
    {
        return Vector2.Distance(point, transform.position) <= radius;
    }

    private void Awake()
    {
        m_CirclePoints = new GameObject[segments];
        ClearCircles();
        DrawCircle();
    }

    private void FixedUpdate()
    {
        if (m_Time > 45 && radius > 50)
        {
            DrawCircle();
            radius -= 1.5f * Time.fixedDeltaTime;
        }

        if (GameState.Players != null)
        {
            foreach (var player in GameState.Players)
            {
                // Distance is measured from transform.position, not from the gizmo's center field.
                if (!InCircle(player.transform.position))
                {
                    OnPlayerOut?.Invoke(player.GetComponent<UnityEngine.InputSystem.PlayerInput>().playerIndex);
                }
            }
        }
    }

    private void DrawCircle()
    {
        for (int i = 0; i < segments; i++)
        {
            // Points are evenly spaced: with 100 segments each step is 2π/100, about 3.6 degrees.
            var angle = i * Mathf.PI * 2 / segments;
            var x = Mathf.Cos(angle) * radius;
            var y = Mathf.Sin(angle) * radius;

            Vector3 point = new Vector3(x, y, 0) + transform.position;

            if (m_CirclePoints[i] == null)
            {
                m_CirclePoints[i] = Instantiate(circlePrefab, point, Quaternion.identity);
            }
            else
            {
                m_CirclePoints[i].transform.position = point;
            }
        }
    }
    private void ClearCircles()
    {
        foreach(var circle in m_CirclePoints)
        {
            if(circle != null)
            {
                Destroy(circle);
            }
        }
    }
}
