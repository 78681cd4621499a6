/// <summary>
/// Read-only boolean grid with Width, Height and an (x, y) indexer.
/// </summary>
public interface IBitmap
{
  int Width { get; }

  int Height { get; }

  bool this[int x, int y] { get; }
}
