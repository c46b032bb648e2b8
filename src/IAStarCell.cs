using System.Collections.Generic;

/// <summary>
/// A grid cell that AStarGrid can search over. X and Y index the grid's score arrays, so they must
/// lie within its width and height.
/// </summary>
public interface IAStarCell<T> where T : IAStarCell<T> {
	bool IsWalkable();
	int GetX();
	int GetY();
	/// <summary>
	/// Estimated cost to the destination. It must not overestimate, or the path found may not be
	/// the shortest.
	/// </summary>
	float Heuristic(T destination);
	List<T> GetNeighbours();
	float DistanceTo(T neighbour);
}
