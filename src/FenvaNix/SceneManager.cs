namespace FenvaNix
{
	public class SceneManager : WSceneManager
	{
		public SceneManager()
		{
		}

		/// <summary>
		/// Registers the scene types this manager holds.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			this.AddLogic<StandardGameScene>();
			this.AddLogic<GamingScene>();
		}
	}
}
