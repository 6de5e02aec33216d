namespace FenvaNix
{
	public class SceneManager : WSceneManager
	{
		public SceneManager()
		{
		}

		/// <summary>
		/// Registers the scene type that this manager can enter.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			this.AddLogic<StandardGameScene>();
		}
	}
}
