using System.Collections.Generic;

/// <summary>
/// Enemy factory class. Creates Enemy objects based on the enemy ID.
/// </summary>
public class AiFactory
{
    /// <summary>
    /// Private list of Enemy objects
    /// </summary>
    private List<AI> aiData = new List<AI>();
    /// <summary>
    /// Method that is called when there is a request to create an enemy with a specific ID.
    /// </summary>
    public void CreateAI(int enemyID)
    {
        // Check if there's any data available
        if (aiData.Count == 0)
        {
            aiData = all_GameSaveController.LoadAIData();
        }
        // If there's no data available, throw an error.
        if (aiData.Count == 0)
        {
            throw new System.Exception("No AI data in factory available!!");
        }
        // Go through the list of all of the enemies to get the one with the ID asked.
		for (int i = 0; i < aiData.Count; i++)
		{
			if(aiData[i].aiID == enemyID)
			{
				all_PlayerController.PlayerController.CreateNewPlayer(CreateAiDictionary(aiData[i]), false);
				all_PlayerController.opponentPlayer.GetComponent<match_AI>().AiSetup(aiData[i]);
                all_CardManager.Cardmanager.LoadAiDeck(aiData[i]);
            }
		}
    }

    private Dictionary<string, object> CreateAiDictionary(AI aiData)
    {
        Dictionary<string, object> aiInfo = new Dictionary<string, object>();
        aiInfo.Add("username", aiData.aiName);
        aiInfo.Add("rank", aiData.aiRank);
        aiInfo.Add("avatar_id", aiData.avID);
        
		return aiInfo;
    }
}
