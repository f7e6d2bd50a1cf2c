/// <summary>
/// Game-wide enums for text, object kinds, winning conditions, presents, tutorials, effect sizes,
/// shakes, texture quality, UI targets, pointer events, sound effects, rotations and swipes. Almost
/// all of them rely on implicit numbering, so a member's value is its position: adding, removing or
/// reordering members renumbers every member after it. Several of them reserve a sentinel, Invalid
/// or None, at 0, at -1 or at the end.
/// </summary>
public enum TextType
{
	Default,
	BattleTutorial,
	MapTutorial,
	ShopTutorial,
	DeckTutorial,


	/// <summary>
	/// Chat follows the default and the four tutorial kinds, so its value is 5.
	/// </summary>
	Chat
}

public enum ObjectType
{
	/// <summary>
	/// Invalid is 0, so a default ObjectType is Invalid and HandCard is 1. The FX_ members continue
	/// the same sequence across lines, so each value depends on every member above it.
	/// </summary>
	Invalid, HandCard, BattlefieldCard, EspionageCard, Ranking, MessageList, NewsList, CardCollection, CardDeckView, CardDeckBuild, EnemyCardDraw, DescriptionBox, SummonParticles, DefeatParticles, DescriptionBox2,
	FX_ActiveSkill, FX_AttackPlus_blue, FX_AttackUp, FX_Baro, FX_BioSerumTemp, FX_Brainwasher, FX_BrainwasherNoWhirl, FX_CyborgAssassin, FX_Defeat, FX_DororoDagger, FX_DrawSkill, FX_ElectrifiedMesh, FX_Electroshock, FX_Explosion, FX_Grenade, FX_GrimReaper, FX_Healing_Touch, FX_HyperbaricChamber, FX_LandMine, FX_Laserbeam_Attackline, FX_Laserbeam_Supportline, FX_Masato_Yamanobe, FX_NailBomb, FX_NineTailedFox, FX_ParallaxEngine, FX_ProtoGauntlet_CardCrack, FX_ProtoGauntlet_GroundCrack, FX_Railgun, FX_Railgun_Damage, FX_ReinforcedPlating, FX_SluggoErectus_Base, FX_SluggoErectus_SpitShot, FX_SluggoErectus_Splat, FX_SmokeandMirrors, FX_Spearman_SpearHit, FX_Spearman_SpearShot, FX_SpecialTemp, FX_Stratagem, FX_Stun, FX_Summon, FX_TemporalGate, FX_UnstableAccelerant,
	FX_MutatedSpacePrisoner, FX_FireBallTemp, FX_DataLibrary, FX_ChiseledHorn, FX_ShadowStep, FX_DataLibrary_Up, FX_AlsoanBoy_Enforcer, FX_AlsoanBoy_Guardian, FX_Arrow_ArrowHit, FX_Arrow_ArrowShot, FX_Dororo, FX_HibukuroThief, FX_MrPutler, FX_MrPutler_Up, FX_RoboTankRocket, FX_Rocket_Portal, FX_Flash, FX_Trigger, FX_FactionGlow, FX_Electroshock_Shot, FX_PropheticScroll, FX_Rocket_Shot, FX_UransHolyCross, FX_Arrow_Sprite,
	FX_CrimsonCrystalShards, FX_Misfortune_ExclamationMark, FX_Misfortune_QuestionMark, FX_PhoenixFeather, FX_SalvageRig, FX_ShadowStep_Guardian, FX_Whip_of_Reaffirmation, FX_CaptainoftheGuard, FX_UI_EnemyTurn, FX_UI_YourTurn, FX_QuantumCell, FX_ThrowingKnife_KnifeHit, FX_ThrowingKnife_sprite, FX_AlsoanSpores, FX_CardCollision, FX_DarkConclave, FX_FeatherFollower, FX_FeatherFollower_Halo, FX_PhoenixFeather_avatar, FX_FactionIconActive, FX_Fatigue, FX_Fatigue_Up
}

public enum WinningCondition
{
	Invalid, OutOfCards, HP
}

public enum PresentType
{
	/// <summary>
	/// Invalid takes -1, so CardTicket starts at 0 and Coin is 1. A default PresentType is
	/// therefore CardTicket, not Invalid.
	/// </summary>
	Invalid = -1,
	CardTicket,
	Coin
}

public enum Tutorial
{
	/// <summary>
	/// As in PresentType, Invalid is -1, so StoryIntro is 0, MenuTutorial is 7, and the default
	/// value is StoryIntro.
	/// </summary>
	Invalid = -1,
	StoryIntro,
	MapTutorial1,
	BattleTutorial,
	MapTutorial2,
	Fights,
	ShopTutorial,
	DeckTutorial,
	MenuTutorial
}

public enum WaveSize
{
	/// <summary>
	/// Invalid sits at 0 here and in both shake enums, so the real sizes and levels start at 1.
	/// </summary>
	Invalid,
	Big,
	Middle,
	Small
}

public enum ShakeStrength
{
	Invalid,
	Soft,
	Middle,
	Strong,
	DestroyScreen
}

public enum ShakeLength
{
	Invalid,
	Short,
	Middle,
	Long,
	WillItStop
}

public enum TextureQuality
{
	/// <summary>
	/// High is 0, so an unset TextureQuality reads as High.
	/// </summary>
	High,
	Middle,
	Low
}

public enum UiTarget
{
	None,
	EnemyHP,
	EnemyDeck,
	PlayerHP,
	PlayerDeck,
	PlayerQuanta,
	EnemyHands,
	PlayerFaction,
	EnemyFaction
}

public enum PointerEventTriggerType
{
	PointerEnter,
	PointerExit,
	PointerDown,
	PointerUp,
	PointerClick
}

public enum SFX
{
	/// <summary>
	/// Values run implicitly from AlphaCompanionSkill at 0. Inserting a member above
	/// WhipOfReaffirmationSkill shifts the number of every sound after it.
	/// </summary>
	AlphaCompanionSkill,
	AlsoanBoySkill,
	AgentSkill,
	AttackCard1,
	AttackCard2,
	AttackPlayer1,
	AttackPlayer2,
	AttackUp,
	AttackUp2,
	AttackUp3,
	BaroExplosionSkill,
	BioSerumSkill,
	Block,
	BrainwasherSkill,
	CamoSkill,
	Cardflip,
	Cardflipback,
	ChiseledHornSkill,
	CoinSkill,
	Constuct,
	CyborgAssassinSkill,
	Destroyed1,
	Destroyed2,
	Destroyed3,
	Discard,
	DiscardVortex,
	DororoDag,
	DragCard,
	DrawCard1,
	DrawCard2,
	DrawCard3,
	DrawCard4,
	DrawMulligan1,
	DrawMulligan2,
	DrawMulligan3,
	DrawMulligan4,
	ElectricMeshSkill,
	ElectroshockSkill,
	FlashSkill,
	FoxSlashSkill,
	GranadeEnd,
	GranadeStart,
	GrimReaperSkill,
	HoldCard,
	HyperbaricChamberSkill,
	Juggernaut,
	LandmineSkill,
	NailBombSkill,
	MountedRailgunSkill,
	ParallaxEngineSkill,
	PhotonLaserSkill,
	PlaceCard1,
	PlaceCard2,
	PlaceSkill,
	ProtoGaunletSkill,
	ReinforcedPlatingSkill,
	RoboWhaleSkill,
	ShadowstepSkill,
	Shatter,
	SlugSpitSkillStart,
	SlugSpitSkillEnd,
	SmokeandMirrorsSkill,
	SpearShatterSkill,
	Stun,
	SuperRare,
	TemporalGateSkill,
	TriggerSkill,
	UnstableAccelSkill,
	UseSkill,
	YamanobeSkill,
	CrimsonCrystalShardSkill,
	DarkConclaveSkill,
	DororoSlashSkill,
	FeatherFollowerSkill,
	MisfortuneSkill,
	MrPutlerSkill,
	PheonixFeatherSkill,
	PropheticScrollSkill,
	QuantumCellSkill,
	RoboTankSkill,
	SalvageRigSkill,
	UrajiArrowflySkill,
	UrajiArrowimpactSkill,
	UranHolyCrossSkill,
	WhipOfReaffirmationSkill
}

public enum UI_SFX
{
	/// <summary>
	/// None is -1, so Accept is 0, and the blank lines between groups do not affect the numbering.
	/// </summary>
	None = -1,
	Accept,
	AttackBtn,
	ButtonTap,
	ButtonCancel,
	ButtonNext,

	Deck_Selection1,
	Deck_Selection2,
	Deck_Selection3,

	EmptyField1,
	EmptyField2,
	EndTurn,
	Error,

	GameEntrance,
	ArrowsSFX,
	Login,
	LoseSound,
	Message,

	QuantaUse,
	QuantaRefresh,
	StartScreen,
	TextSkip,
	TutorialBtn,
	WinSound,
	EnemyTurnSound,
	YourTurnSound,
	TutorialCancelBtn
}

public enum RotationDirection
{
	None,
	Backward,
	Forward,
	Right,
	Left,
	TopRight,
	BtmRight
}

public enum SwipeDirection
{
	Top,
	Right,
	Bottom,
	Left,
	/// <summary>
	/// Invalid comes last, at 4, after Top at 0 through Left at 3, so the default SwipeDirection is
	/// Top, not Invalid.
	/// </summary>
	Invalid
}
