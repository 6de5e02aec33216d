/*
 * A scene that owns cameras keyed by type and forwards each update, fixed update, late update and
 * GUI call to them after the base scene has handled it. Cleanup stops the scene music, destroys
 * and forgets the cameras, and purges the listed pools before the base cleanup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CBallScene : WScene
{
	public CBallScene()
	{
		this._type2LCameraDict = new Dictionary<Type, WCamera>();
	}

	public override bool Enter(WSceneLoader loader)
	{
		return base.Enter(loader);
	}

	public override void DoUpdate()
	{
		base.DoUpdate();
		foreach (WCamera wcamera in this._type2LCameraDict.Values)
		{
			wcamera.DoUpdate();
		}
	}

	public override void DoFixedUpdate()
	{
		base.DoFixedUpdate();
		foreach (WCamera wcamera in this._type2LCameraDict.Values)
		{
			wcamera.DoFixedUpdate();
		}
	}

	public override void DoLateUpdate()
	{
		base.DoLateUpdate();
		foreach (WCamera wcamera in this._type2LCameraDict.Values)
		{
			wcamera.DoLateUpdate();
		}
	}

	public override void DoClean()
	{
        WEntry.instance.GetManager<WAudioManager>().Stop(sceneLoader.sceneRowData.music, false);
		foreach (WCamera wcamera in this._type2LCameraDict.Values)
		{
			wcamera.DoDestroy();
		}
		// Clearing after DoDestroy keeps later update passes and GetCamera from reaching destroyed
		// cameras.
		this._type2LCameraDict.Clear();
        // Only these pool types are purged; WEntityPool, WEffectPool and WTexturePool are not in
        // the list.
        WEntry.instance.GetManager<WPoolManager>().DoClean(new System.Type[] {
                typeof(WGameObjectPool),
                typeof(FenvaNix.GameAtlasPool),
                typeof(WPanelPool),
                typeof(WComponentPool),
                typeof(WUIEffectPool),
                typeof(WShaderPool),
                typeof(WAudioPool),
                typeof(WManifestPool),
                typeof(WSheetDataPool),
            }, true);
        base.DoClean();
	}

	public override void DoDestroy()
	{
		// The full cleanup runs first, so cameras and pools are released before the base teardown.
		this.DoClean();
		base.DoDestroy();
	}

	public virtual T GetEntityByChildren<T>(Transform childTf) where T : CBallEntity
	{
		return null;
	}

	public virtual T GetGameManager<T>() where T : CBallEntity
	{
		return null;
	}

	public T GetCamera<T>() where T : WCamera
	{
		Type cameraType = typeof(T);
		foreach (WCamera wcamera in this._type2LCameraDict.Values)
		{
			// Matches T itself or any subclass and returns the first match in dictionary order, so
			// with two matching cameras the result depends on that order; null means none matched.
			if (wcamera.GetType().IsSubclassOf(cameraType) || wcamera.GetType() == cameraType)
			{
				return (T)wcamera;
			}
		}
		return null;
	}

	public override void DoOnGUI()
	{
		base.DoOnGUI();
		foreach (KeyValuePair<Type, WCamera> keyValuePair in this._type2LCameraDict)
		{
			keyValuePair.Value.DoOnGUI();
		}
	}

	protected Dictionary<Type, WCamera> _type2LCameraDict;
}
