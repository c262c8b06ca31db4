/*
 * Scrolls the renderer's main texture horizontally at speed units per second; the offset keeps
 * growing and is never wrapped.
 */
using UnityEngine;

public class UVScroll : MonoBehaviour
{
	public float speed = 0.5F;
	private Vector2 offset = Vector2.zero;

	void Update () {
		offset.x += Time.deltaTime * speed;
		GetComponent<Renderer>().material.mainTextureOffset = offset;
	}
}
