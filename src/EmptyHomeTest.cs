/*
 * Empties the home for the active builder mode: indoors it clears yard items, and outdoors it
 * empties the default home's maze and then clears yard items. In any other mode nothing happens.
 */
using UnityEngine;

public class EmptyHomeTest
{
    public static void Empty()
    {
        if (BuilderOptions.Instance.isInMaze) 
        {
            EmptyHomeIndoorModel.DeleteAllYardItemsInSideModel();
        }
        else if (BuilderOptions.Instance.isInOutdoorMaze)
        {
            EmptyHomeOutdoorModel.EmptyInsideMazeItems();
			EmptyHomeIndoorModel.DeleteAllYardItemsInSideModel();
        }
    }
}
