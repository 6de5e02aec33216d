/*
 * Asset holding the lowest supported version code, defaulting to 0.0.0.
 */
using UnityEngine;
public class AssetsVersionInfo : ScriptableObject
{
    public string supportMinVersionCode = "0.0.0";
}
