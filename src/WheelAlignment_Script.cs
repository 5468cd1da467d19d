using UnityEngine;

/// <summary>
/// Turns the wheel model with its WheelCollider's rpm while enabled.
/// </summary>
public class WheelAlignment_Script : MonoBehaviour {

    public WheelCollider CorrespondingCollider;

    public virtual void Update()
    {
        // rpm is turns a minute: 6 degrees a second for each.
        transform.Rotate(Vector3.right, CorrespondingCollider.rpm * 6 * Time.deltaTime);
    }
}
