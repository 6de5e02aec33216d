using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 音效表
/// </summary>
[System.Serializable]
public class AudioRowData : WRowData {
	//* 播放类型
	public byte soundType;
	//* 播放参数
	public List<string> typeParams;
	//* 延迟播放时间
	public float delayTime;
	//* 淡入时间
	public float fadeInTime;
	//* 淡出时间
	public float fadeOutTime;
	//* 音效音量
	public float volume;
	//* 循环播放次数
	public int loopCount;
	//* 两次播放间隔时间
	public float interval;
	//* 随机声音概率
	public int random;
	//* 音效路径
	public string path;
}
