using UnityEngine;

/// <summary>
/// Moves the camera smoothly to distance behind and height above its target, looking at the point
/// TransformPosZ ahead of it.
/// </summary>
public class CameraSmoothFollow : MonoBehaviour {

    public Transform target;
    public float height = 5;
    public float distance = 10;
    public float TransformPosZ = 0;
    private float damping = 3;

    public virtual void LateUpdate()
    {
        if (target == null)
            return;
        Vector3 wanted = target.position - target.forward * distance + Vector3.up * height;
        transform.position = Vector3.Lerp(transform.position, wanted, damping * Time.deltaTime);
        transform.LookAt(target.position + target.forward * TransformPosZ);
    }
}
