/*
 * Each frame after updates, chooses between the hint arrow and the treasure arrow from the
 * distance to the nearest task item. This happens only in treasure mode and only after
 * ArrowManager's load callbacks have assigned both arrows. Normal and space race modes do nothing
 * here.
 */
using UnityEngine;

public class ArrowStateCheck : MonoBehaviour
{
    public HintArrow arrow1
    {
        get;
        set;
    }

    public TreasureArrow arrow2
    {
        get;
        set;
    }

    void LateUpdate()
    {
        if (TaskController.Instance.currentPlayerTask == null)
        {
            return;
        }

        switch (ArrowManager.Instance.arrowType)
        {
            case ArrowManager.ARROW_TYPE.NORMAL_ARROW:
                break;
            case ArrowManager.ARROW_TYPE.TREASURE_ARROW:
                if (null == arrow1 || null == arrow2)
                {
                    return;
                }
                    						
                // Starts at float.MaxValue so that if the call leaves it unchanged, the else
                // branch shows the hint arrow.
                float temp_distance = float.MaxValue;
                Vector3? desireTarget = new Vector3(0,0,0);
                TaskController.Instance.currentPlayerTask.GetDistanceToNearestTaskItem(ref temp_distance, ref desireTarget, true);

                // The thresholds come from the treasure arrow: MIN from the task configuration,
                // MEDIUM 10 and MAX 13. A distance of 11, for example, falls in the FAR band,
                // which hides the hint arrow and shows the treasure arrow's far view.
                float MIN_DISTANCE = arrow2.MIN_DISTANCE;
                float MEDIUM_DISTANCE = arrow2.MEDIUM_DISTANCE;
                float MAX_DISTANCE = arrow2.MAX_DISTANCE;
                                            
                if (temp_distance < MIN_DISTANCE)
                {
                    arrow1.SetState(TaskItemIndicator.Arrow_State.HIDE);
                    arrow2.SetState(TaskItemIndicator.Arrow_State.CLOSE);
                }
                else if (temp_distance < MEDIUM_DISTANCE)
                {
                    arrow1.SetState(TaskItemIndicator.Arrow_State.HIDE);
                    arrow2.SetState(TaskItemIndicator.Arrow_State.MIDDLE);
                }
                else if (temp_distance < MAX_DISTANCE)
                {
                    arrow1.SetState(TaskItemIndicator.Arrow_State.HIDE);
                    arrow2.SetState(TaskItemIndicator.Arrow_State.FAR);
                }
                else
                {
                    // Beyond MAX_DISTANCE the ordinary hint arrow takes over.
                    arrow1.SetState(TaskItemIndicator.Arrow_State.SHOW);
                    arrow2.SetState(TaskItemIndicator.Arrow_State.HIDE);
                }
                break;
            // 스페이스 레이스 화살표.
            case ArrowManager.ARROW_TYPE.SPACERACE_ARROW:
            break;
        }
    }
}
