/*
 * Triangulation algorithm choice; DTSweep is the only member, with value 0.
 */
namespace Poly2Tri {
  public enum TriangulationAlgorithm {
    DTSweep
  }
}
