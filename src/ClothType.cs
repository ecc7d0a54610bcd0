/// <summary>
/// Three cloth kinds: Texture = 0, Mesh = 1 and TextureMesh = 2.
/// </summary>
public enum ClothType
{
	Texture,
	Mesh,
	TextureMesh
}
