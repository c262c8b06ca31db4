/*
 * While followTransform is true, keeps the camera 5 units ahead of the glider in x at a fixed
 * height and depth.
 */
using UnityEngine;

public class GliderCamera : MonoBehaviour
{
  public bool followTransform = true;
  public Transform glider;

  const float xOffset = 5f;

  private Vector3 updatePos = new Vector3(0, 1.376633f, -10);

  void Update()
  {
    if (!followTransform)
      return;

    updatePos.x = glider.position.x + xOffset;
    transform.position = updatePos;
  }
}
