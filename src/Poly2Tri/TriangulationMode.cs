/*
 * Kinds of triangulation input: Unconstrained is 0, Constrained 1 and Polygon 2.
 */
namespace Poly2Tri {
  public enum TriangulationMode {
    // Supported
    Unconstrained = 0,
    Constrained,
    // Not supported yet
    Polygon,
  }
}
