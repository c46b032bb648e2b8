using System;
using System.Collections.Generic;

/// <summary>
/// Reusable A* search over a fixed-size grid. Scores and the open set are kept between searches, so
/// one instance must not run two searches at once.
/// </summary>
public class AStarGrid<T> where T : IAStarCell<T> {
	public int GridWidth {
		get {
			return _gridWidth;
		}
	}
	
	public int GridHeight {
		get {
			return _gridHeight;
		}
	}

	public bool Search(T source, T destination, out List<T> path) {
		path = Search(source, destination);

		return path != null;
	}

	/// <summary>
	/// Returns true if there exists a path from the given source to the destination, and false otherwise.
	/// </summary>
	public bool PathExists(T source, T destination) {
		return Search(source, destination) != null;
	}

	/// <summary>
	/// Performs an A* search using the given cells. Returns a path, a list of cells which must be stepped on in order
	/// to travel from the source to the destination. If no path was found, returns null.
	/// </summary>
	public List<T> Search(T source, T destination) {
		// The cells in the path are found by backtracking, starting with the destination. We need some way to tell when
		// we have reached the source, so we make sure the source is walkable. 
		if(!source.IsWalkable() || !destination.IsWalkable()) return null;

		// Set up the gScores of all cells to +ve infinity.
		for(int x = 0; x < _gridWidth; x++) {
			for(int y = 0; y < _gridHeight; y++) {
				_gScores[x, y] = float.PositiveInfinity;
			}
		}

		// Only the gScores are reset. Stale fScores and _cameFrom entries are overwritten before
		// they are read on any path from the source.
		_gScores[source.GetX(), source.GetY()] = 0;
		_fScores[source.GetX(), source.GetY()] = source.Heuristic(destination);

		_uncheckedCells.Clear();
		_uncheckedCells.Add(source);

		while(_uncheckedCells.Count > 0) {
			T cell = _uncheckedCells.Dequeue();

			int cellX = cell.GetX();
			int cellY = cell.GetY();

			// If we reach the destination return the path.
			if(cell.Equals(destination)) {
				// Path found, return
				List<T> path = new List<T>();
				// The source is added up front because the backtracking loop stops on reaching it
				// and never inserts it.
				path.Add(source);

				while(!cell.Equals(source)) {
					// Insert at position 1 to guarantee the source is always first in the list. Works perfectly.
					path.Insert(1, cell);
					cell = _cameFrom[cell.GetX(), cell.GetY()];
				}

				return path;
			} else {
				List<T> neighbours;

				// This creates a sort of independent caching system. Each cell caches its own neighbours, instead of one
				// big dictionary with all the cells cached. Alternatively one big cache on a per-obstacle basis - meaning
				// every time we draw a new obstacle we have to update the whole cache. For grids with no predefined edges
				// a cache would take up a lot of memory. Whereas, caching on a cell-by-cell basis, we only ever cache
				// cells which we are actually already going to check, meaning we never lose anything.
				if (_cacheNeighbours && _neighbourCache[cellX, cellY] == null) {
					_neighbourCache[cellX, cellY] = cell.GetNeighbours();
				}
				neighbours = _cacheNeighbours ? _neighbourCache[cellX, cellY] : cell.GetNeighbours();

				for(int i = 0; i < neighbours.Count; i++) {
					T neighbour = neighbours[i];
					if(neighbour.IsWalkable()) {
						int nX = neighbour.GetX();
						int nY = neighbour.GetY();

						// Scores are indexed by cell coordinates, so every cell must lie within
						// width by height.
						float gScoreForNeighbour = _gScores[cellX, cellY] + cell.DistanceTo(neighbour);

						if(gScoreForNeighbour < _gScores[nX, nY]) {
							// Ultimately we want to pass through whichever neighbour is closest to the destination.
							// We want to add one to the gScore to account for the step we are about to take.
							// Note also we want to choose the neighbour whose gScore is smallest in its current path. So walking
							// back into a square which had already been visited with a heigher gScore, will be resolved by this
							// algorithm.

							_gScores[nX, nY] = gScoreForNeighbour;
							_fScores[nX, nY] = gScoreForNeighbour + neighbour.Heuristic(destination);
							_cameFrom[nX, nY] = cell;

							// Add the neighbour to the open set.
							// Ideally we wouldn't be storing stuff which already exists, or allowing duplicates. But since
							// it's a specialized purpose priority queue, behind the scenes it stores references to objects
							// and not copies, which means we have no way of checking for references without
							// checking the existence of value, which is inefficient. Since cell equality happens on a
							// per-value basis.

							_uncheckedCells.Add(neighbour);
						}
					}
				}
			}
		}

		// If we exit the while loop then no path was found.
		return null;
	}

	private int _gridWidth;
	private int _gridHeight;

	private float[,] _gScores;
	private float[,] _fScores;

	private T[,] _cameFrom;

	private List<T>[,] _neighbourCache;
	private bool _cacheNeighbours;

	private ComparerPriorityQueue<T> _uncheckedCells;

	public AStarGrid(int width, int height, bool cacheNeighbours = true) {
		_gridWidth = width;
		_gridHeight = height;

		_cacheNeighbours = cacheNeighbours;

		_gScores = new float[width, height];
		_fScores = new float[width, height];

		_cameFrom = new T[width, height];

		if(cacheNeighbours) _neighbourCache = new List<T>[width, height];

		// The comparer shares the _fScores array, so it always orders cells by their current
		// scores.
		_uncheckedCells = new ComparerPriorityQueue<T>(new CellComparer<T>(_fScores), true);
	}

	private class CellComparer<C> : IComparer<C> where C : IAStarCell<C> {
		private float[,] _fScores;

		public CellComparer(float[,] fScores) {
			this._fScores = fScores;
		}

		public Int32 Compare(C cell1, C cell2) {
			float fScore1 = _fScores[cell1.GetX(), cell1.GetY()];
			float fScore2 = _fScores[cell2.GetX(), cell2.GetY()];

			if(fScore1 == fScore2) return 0;
			if(fScore1 > fScore2) return 1;
			return -1;
		}

	}

}
	
	public static class AStar {
	/// <summary>
	/// Each call allocates a fresh grid with no caching, so no state is shared between calls.
	/// </summary>
	public static bool Search<T>(int gridWidth, int gridHeight, T source, T destination, out List<T> path) where T : class, IAStarCell<T> {
		return new AStarGrid<T>(gridWidth, gridHeight, false).Search(source, destination, out path);
	}

	public static bool PathExists<T>(int gridWidth, int gridHeight, T source, T destination) where T : class, IAStarCell<T> {
		return new AStarGrid<T>(gridWidth, gridHeight, false).Search(source, destination) != null;
	}

	public static List<T> Search<T>(int gridWidth, int gridHeight, T source, T destination) where T : class, IAStarCell<T> {
		return new AStarGrid<T>(gridWidth, gridHeight, false).Search(source, destination);
	}
}
