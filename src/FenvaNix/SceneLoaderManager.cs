/*
 * Registers the launch loader and the standard scene loader after the base initialization.
 */
namespace FenvaNix
{
	public class SceneLoaderManager : WSceneLoaderManager
	{
		public SceneLoaderManager()
		{
		}

		public override void Initialize()
		{
			base.Initialize();
			this.AddLogic<LaunchLoader>();
			this.AddLogic<StandardSceneLoader>();
		}
	}
}
