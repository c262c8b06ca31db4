/*
 * Adds nothing of its own and behaves exactly like TaskActionItem.
 */
using UnityEngine;

public class DeliveryScript : TaskActionItem
{
}
