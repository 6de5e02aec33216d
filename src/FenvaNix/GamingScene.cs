/*
 * A scene whose GUI pass draws four debug buttons that open and close GamingPanel through the UI
 * manager, either with the manager's defaults or with the arguments true and null.
 */
using UnityEngine;

namespace FenvaNix
{
	public class GamingScene : WScene
	{
		public GamingScene()
		{
		}

		public override bool Enter(WSceneLoader loader)
		{
			if (base.Enter(loader))
			{
				return true;
			}
			return false;
		}

		public override void DoOnGUI()
		{
			base.DoOnGUI();
            // GUILayout.Button returns true only on the GUI event of a click, so each press sends
            // one open or close request.
            if (GUILayout.Button("Open", new GUILayoutOption[0]))
            {
                WEntry.instance.GetManager<WUIManager>().OpenPanel<GamingPanel>();
            }
            if (GUILayout.Button("Close", new GUILayoutOption[0]))
            {
                WEntry.instance.GetManager<WUIManager>().ClosePanel<GamingPanel>();
            }
            if (GUILayout.Button("DirectOpen", new GUILayoutOption[0]))
            {
                WEntry.instance.GetManager<WUIManager>().OpenPanel<GamingPanel>(true, null);
            }
            if (GUILayout.Button("DirectClose", new GUILayoutOption[0]))
            {
                WEntry.instance.GetManager<WUIManager>().ClosePanel<GamingPanel>(true, null);
            }
		}
	}
}
