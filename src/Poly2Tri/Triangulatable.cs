namespace Poly2Tri {

 /**
  * All points you want to use to build your triangulations must implement this interface. 
  * 
  * You should make sure that On X Y values do not change when the triangulation process is in action.
  * It is best to do this at the deepest level in your inheritance tree. Otherwise needless
  * checks must be performed whenever the Z value changes.
  * 
  * The same thing can apply to the <code>TriangulationPoint</code> class if you have other threads that will 
  * be reading point data while a triangulation is taking place. At the moment no thread safe pattern has
  * been built into this library.
  */
  public interface Triangulatable {
    /**
    * The triangles that this triangulatable holds. 
    * It is up to the triangulatable implementation to decide what it will return here. 
    * Normally the holder keeps an internal list that it returns, which is what the provided implementations do.
    * 
    * @return the list of triangles that the implementation uses.
    */
    System.Collections.Generic.IList<DelaunayTriangle> Triangles{ get; }
  
  /**
    * The points that made up this triangulatable.
    * @return see description.
    */
    System.Collections.Generic.IList<TriangulationPoint> Points{ get; }
  
  /**
    * Adds a triangle to the triangulatable.
    * @param t the triangle to add to the holder, will never be null.
    */
    void AddTriangle( DelaunayTriangle t );

  /**
    * Adds a collection of triangles to the holder.
    * @param list will never be null or contain null triangles.
    */
    void AddTriangles( System.Collections.Generic.IEnumerable<DelaunayTriangle> list );
  
  /**
    * Clears the triangles of the holder.
    */
    void ClearTriangles();

  /**
    * Called before triangulation proceeds.
    * 
    * While an implementation doesn't strictly require anything to go here
    * it is strongly recommended that flags are reset here.
    * 
    * For performance reasons this should be done on the 
    * points themselves in one sweep, rather then iterating the points each time a
    * new flag needs to be reset.
    * 
    * @param tcx should not be null.
    */
    void Prepare( TriangulationContext tcx );

  /**
    * Gets the mode of the implementation so that the correct type
    * of triangulator can be used for the job.
    * @return see TriangulationMode.
    */
    TriangulationMode TriangulationMode { get; }
  };
}
