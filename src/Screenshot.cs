/*
 * Holds the textures and title of one photo capture, shared between capture and display code.
 */
using UnityEngine;

public class Screenshot
{
	public RenderTexture TextureInitalScreenShot;

	public RenderTexture TextureGUI;

	public RenderTexture TextureRefreshedScreenShot;

	public string Title;
}
