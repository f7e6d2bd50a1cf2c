using NorriFen;
using DorvaTor;

namespace BribeRo
{
	[System.Serializable]
	public class SkillStruct {
		public LatestMatchState latestMatchState;
		//When skill is used on another card. The origin ID.
		public int objectiveObjectID;
		// The card that was the origin of the skill (the card that stared skill)
		public int originObjectID;
		// The skillID should be the card ID + the sequence the skill appears on the card. E.g. card A has three skills. Object ID for the first skill on Card A would be A001 and so on.
		public int skillID;
		//Is skill valid or not.
		public bool valid;
		// Used when skill requires UI Input. E.g. put x things here. X would be the value.
		public int value;
		//If a skill has to trigger another skill, set this ID to trigger that skill's ID
		public int triggerObjectID;

		public SkillStruct(){
			originObjectID = -1;
			objectiveObjectID = -1;
			skillID = -1;
			valid = false;
			latestMatchState = null;
		}

		/// <summary>
		/// The parameters overwrite the defaults straight away, so only latestMatchState keeps its
		/// reset value.
		/// </summary>
		public SkillStruct(int skillID, int originObjectID, int objectiveObjectID, bool valid = true){
			// Every field starts from the same defaults as the parameterless constructor before
			// the arguments are applied.
			this.originObjectID = -1;
			this.objectiveObjectID = -1;
			this.skillID = -1;
			this.valid = false;
			latestMatchState = null;

			this.originObjectID = originObjectID;
			this.skillID = skillID;
			this.objectiveObjectID = objectiveObjectID;
			this.valid = valid;
		}
	}
		[System.Serializable]
		public struct EventSkill{
			private SkillEventType _eventType;
			private int _skillID;
			//Used to describe which event we are interested in.
			public SkillEventType eventType {get{ return _eventType;}}

			//The skill ID to trigger in case event happens.
			public int skillID {get{ return _skillID;}}

			public EventSkill(SkillEventType eventType, int skillID){
				_eventType = eventType;
				_skillID = skillID;
			}
		}
}
