/*
 * Destroys its own GameObject in Awake, so the object does not survive into play.
 */
using UnityEngine;

public class DeleteOnStartPlay : MonoBehaviour
{

    void Awake()
    {
        Destroy(gameObject);
    }

}
