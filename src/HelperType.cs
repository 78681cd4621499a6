/// <summary>
/// Helper shape kinds, where None comes last with value 9.
/// </summary>
public enum HelperType
{
	Cube,
	Sphere,
	WireCube,
	WireSphere,
	Dot,
	Cross,
	X,
	Circle,
	Polygon,
	None
}
