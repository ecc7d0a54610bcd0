using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One asset bundle listed in the server's ChangeLog: where it lives, which version and checksum it
/// has, what kind of assets it holds, and, once loaded, the bundle itself. LaunchController fills
/// the description, downloads or loads the bundle and then reads assets from it by name.
/// </summary>
[Serializable]
public class AssetBundleContainer
{
	public string AssetName;
	public uint CRC;
	public int VersionNumber;
	public string Path;
	public int Size;
	public AssetTyp AssetTyp;

	[NonSerialized]
	public BundleLoadState bundleState = BundleLoadState.Unload;
	[NonSerialized]
	public AssetBundle assetBundle;

	/// <summary>
	/// Loads the bundle from the cache, or downloads it when this version is not cached yet, and
	/// sets the state to Load, or to Error when the request fails.
	/// </summary>
	public IEnumerator LoadAssetBundle()
	{
		using (WWW www = WWW.LoadFromCacheOrDownload(Path, VersionNumber, CRC))
		{
			yield return www;
			if (!string.IsNullOrEmpty(www.error) || www.assetBundle == null)
			{
				DebugController.LogWarning("AssetBundle " + AssetName + " could not be loaded: " + www.error);
				bundleState = BundleLoadState.Error;
				yield break;
			}
			assetBundle = www.assetBundle;
			bundleState = BundleLoadState.Load;
		}
	}

	public GameObject GetGameObjectWithName(string name)
	{
		return LoadAsset(name, typeof(GameObject)) as GameObject;
	}

	public Texture GetTextureWithName(string name)
	{
		return LoadAsset(name, typeof(Texture)) as Texture;
	}

	public TextAsset GetTextWithName(string name)
	{
		return LoadAsset(name, typeof(TextAsset)) as TextAsset;
	}

	public AudioClip GetAudioClipWithName(string name)
	{
		return LoadAsset(name, typeof(AudioClip)) as AudioClip;
	}

	private UnityEngine.Object LoadAsset(string name, Type type)
	{
		if (assetBundle == null)
		{
			DebugController.LogWarning("AssetBundle " + AssetName + " is not loaded, so " + name + " can not be read from it");
			return null;
		}
		return assetBundle.Load(name, type);
	}
}
