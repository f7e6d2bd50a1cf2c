/*
 * Holds one map location together with its current stage and decides what happens when the player
 * picks it. The constructor copies fields out of a Location and a Stage and keeps both objects.
 * OpenStageSelection records them as the last stage and location, then branches: stations stop
 * there, uncleared stages fill in the stage name and description and open the stage-selection
 * interface, and cleared stages start the other_conv conversation.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelSettings : MonoBehaviour
{
    public string locationID = null;
    public string locationName = null;
    public bool isStation = false;
    public float mapX, mapY;
    public string[] connected_to;
    public int stageID;
    public string stageName = null;
    public string stageDescription = null;
    public bool stageCleared = false;
    public int before_conv, after_conv, other_conv;
    public Location locationInfo;
    public Stage stageInfo;

    List<int> aiID = new List<int>();
    string enemyAvatarID = string.Empty;

    public LevelSettings(Location location, Stage currentStageInLocation)
    {
        locationID = location.location_id;
        locationName = location.name;
        isStation = location.isStation;
        mapX = location.mapX;
        mapY = location.mapY;
        connected_to = location.connected_to;
        stageID = currentStageInLocation.stageID;
        stageName = currentStageInLocation.stageName;
        stageDescription = currentStageInLocation.stageDescription;
        stageCleared = currentStageInLocation.isCleared();
        // aiID is the Stage's own list, not a copy, so a change made through either one shows up
        // in both.
        aiID = currentStageInLocation.ai_ID;
        enemyAvatarID = string.Empty;
        before_conv = currentStageInLocation.before_conv;
        after_conv = currentStageInLocation.after_conv;
        other_conv = currentStageInLocation.other_conv;
        locationInfo = location;
        stageInfo = currentStageInLocation;
    }

    /// <summary>
    /// Maps an enemy number to an avatar code; 1 to 6 each have their own code, and any other
    /// number falls back to the same code as 5.
    /// </summary>
    string GetEnemyAvatar(int enemyID)
    {
        switch (enemyID)
        {
            case 1:
                return "ST0017";

            case 2:
                return "ST0025";

            case 3:
                return "ST0020";

            case 4:
                return "ST0021";

            case 5:
                return "ST0010";

            case 6:
                return "ST0013";

            default:
                return "ST0010";
        }
    }

    public void SetAssets()
    {
        menu_UiController.UIController.SetText(MenuText.StageName, stageName);
        menu_UiController.UIController.SetText(MenuText.StageDescription, stageDescription);
    }

    public void OpenStageSelection()
    {
        // These are recorded before the station check, so a station also becomes the last stage
        // and location.
        all_StageDataController.StageDataController.SetLastStage(stageInfo);
        all_StageDataController.StageDataController.SetLastLocation(locationInfo);
        if (isStation)
        {
            return;
        }
        // A cleared stage skips stage selection and plays a conversation instead.
        if (!stageCleared)
        {
            SetAssets();
            menu_UiController.UIController.SetInterfaceElementOn(MenuInterfaces.StageSelection, true);
            return;
        }
        menu_ConversationController.ConversatioController.StartConversation(other_conv, false);
    }

    public int GetStageID()
    {
        return stageID;
    }

    public bool isStageCleared()
    {
        return stageCleared;
    }

    public bool getIsStation()
    {
        bool returnValue = false;
        if (isStation)
        {
            returnValue = true;
        }
        return returnValue;
    }
}
