/*
 * Extends the base UI manager by registering nine panel types, from cache check and loading
 * through play, pause, shop, game over and rating, after base setup.
 */
using UnityEngine;

namespace FenvaNix
{
	public class UIManager : WUIManager
    {
		public UIManager():base()
		{
			
		}

		public override void Initialize ()
		{
			base.Initialize ();

			AddLogic<WVerifyCachePanel> ();
			AddLogic<WLoadingPanel> ();
			AddLogic<GamingPanel>();
            AddLogic<MainPanel>();
            AddLogic<PausePanel>();
            AddLogic<DeadPanel>();
            AddLogic<ShopPanel>();
            AddLogic<GameOverPanel>();
            AddLogic<RatePanel>();
        }
    }
}
