/// <summary>
/// Steps the AI through a fixed cycle of turn phases: Mulligan, Discard, PlaceBattlefieldCard,
/// UseSpells, UseSkill, then Attack. Each NextAiState call advances one phase and then reports the
/// new phase to OnAiStateChanged subscribers through OnEvent. Start jumps straight to Mulligan, and
/// RestartAiState jumps back to Discard; both also raise the event. From Attack the phase is not
/// advanced: a PreEndTurn action for the local player is queued instead, and subscribers receive
/// Attack again.
/// </summary>
internal class AiStateManager {
    private AiState currentAiState = AiState.Invalid;

    public event onAiStateChanged OnAiStateChanged;
    public delegate void onAiStateChanged(AiState currentAiState);

    public void NextAiState()   {
        UnityEngine.Debug.Log("Current AI state: " + currentAiState);

        switch (currentAiState) {
            case AiState.Invalid:
                currentAiState = AiState.Mulligan;
                UnityEngine.Debug.Log("Invalid > Mulligan");
                break;
            case AiState.Mulligan:
                currentAiState = AiState.Discard;
                UnityEngine.Debug.Log("Mulligan > Discard");
                break;
            case AiState.Discard:
                currentAiState = AiState.PlaceBattlefieldCard;
                UnityEngine.Debug.Log("Discard > Place bf card");
                break;
            case AiState.PlaceBattlefieldCard:
                currentAiState = AiState.UseSpells;
                UnityEngine.Debug.Log("Place bf card > Use spell");
                break;
            case AiState.Attack:
                UnityEngine.Debug.Log("Attack > Finish turn");
                ActionController.controller.AddUserAction(new UserAction(ActionTypes.PreEndTurn, all_PlayerController.localPlayer.GetUserID()), "match_AI:69");
                break;
            case AiState.UseSpells:
                currentAiState = AiState.UseSkill;
                UnityEngine.Debug.Log("Use spell > Use skill");
                break;
            case AiState.UseSkill:
                currentAiState = AiState.Attack;
                UnityEngine.Debug.Log("Use skill > Attack");
                break;
           default:
                UnityEngine.Debug.Log("Default case > Invalid");
                currentAiState = AiState.Invalid;
                break;
        }

        OnEvent();
    }

    public void Start() {
        currentAiState = AiState.Mulligan;
        OnEvent();
    }

    public void RestartAiState() {
        currentAiState = AiState.Discard;
        OnEvent();
    }
    
	private void OnEvent() {
		if (OnAiStateChanged != null) {
			OnAiStateChanged(currentAiState);
		}
	}
}
