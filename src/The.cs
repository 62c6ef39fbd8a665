/// <summary>
/// Static access point for the game's setup objects, services and current game state. The setup
/// objects are created eagerly. The sound manager, services, progress, game logic and levels start
/// null and are set elsewhere, for example in SoundFxManager's Awake. gameLogic and level are typed
/// views that return null when the stored object is another subtype.
/// </summary>
public static class The
{
	public static GameSetup setup = new GameSetup();
	public static GameConfig config = new GameConfig();
	public static PartnerSetup partnerSetup = new PartnerSetup();
	public static Campaigns campaigns = new Campaigns();
	public static CampaignSetupAbstract campaignSetup = new CampaignSetup();
	public static LanguageSetup languageSetup = new LanguageSetup();
	public static RubySetupAbstract rubySetup = new RubySetup();
	public static SpellSetupAbstract spellSetup = new SpellSetup();
	public static BonusSetupAbstract bonusSetup = new BonusSetup();
	public static ScenesLogic scenesLogic = new ScenesLogic();
	public static EditorGui editorGui;
	public static ISoundFxManager soundManager;
	public static AbstractPaymentService paymentService;
	public static Progress progress;
	public static GameKind gameKind = GameKind.NotInGame;
	public static GameLogicAbstract gameLogicAbstract;
	public static LevelConfigAbstract levelAbstract;
	public static LevelConfigAbstract nextLevel;

	public static GameLogic gameLogic
	{
		get { return gameLogicAbstract as GameLogic; }
	}

	public static LevelConfig level
	{
		get { return levelAbstract as LevelConfig; }
	}
}
