/*
 * Tests the A* search on small text grids. Grid turns row strings into a Cell array indexed [x,
 * y], and each Cell answers the IAStarCell questions from its character and four-way neighbours.
 * Trace writes a found path as "x,y" pairs so whole routes can be compared exactly. The tests call
 * the static AStar.Search and PathExists with width, height, start and goal, and also call an
 * AStarGrid that is kept and reused across searches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests;

public class AStarTests
{
    // '#' is a wall, a digit the cost of stepping onto the cell, anything else costs 1.
    class Cell : IAStarCell<Cell>
    {
        public int X, Y; public char C; public Cell[,] G;
        public bool IsWalkable() { return C != '#'; }
        public int GetX() { return X; }
        public int GetY() { return Y; }
        /// <summary>
        /// Manhattan distance. No grid here has a '0' step, so every step costs at least 1 and this
        /// never overestimates the remaining cost.
        /// </summary>
        public float Heuristic(Cell d) { return Math.Abs(X - d.X) + Math.Abs(Y - d.Y); }
        /// <summary>
        /// The cost belongs to the cell being entered. A digit gives its own value, so '9' - '0' is
        /// 9.
        /// </summary>
        public float DistanceTo(Cell n) { return char.IsDigit(n.C) ? n.C - '0' : 1; }
        public List<Cell> GetNeighbours()
        {
            return new[] { (X + 1, Y), (X - 1, Y), (X, Y + 1), (X, Y - 1) }
                .Where(p => p.Item1 >= 0 && p.Item2 >= 0 && p.Item1 < G.GetLength(0) && p.Item2 < G.GetLength(1))
                .Select(p => G[p.Item1, p.Item2]).ToList();
        }
    }

    static Cell[,] Grid(params string[] rows)
    {
        // The width comes from the first row, so g[4, 2] is column 4 of the third row. A row
        // shorter than the first leaves null cells.
        var g = new Cell[rows[0].Length, rows.Length];
        for (int y = 0; y < rows.Length; y++)
            for (int x = 0; x < rows[y].Length; x++)
                g[x, y] = new Cell { X = x, Y = y, C = rows[y][x], G = g };
        return g;
    }

    static string Trace(List<Cell> path)
    {
        return path == null ? null : string.Join(" ", path.Select(c => c.X + "," + c.Y));
    }

    [Fact]
    public void Search_FindsShortestPathAroundWalls_AndNullWhenWalledOff()
    {
        var g = Grid("S#...",
                     ".#.#.",
                     "...#D");
        Assert.True(AStar.Search(5, 3, g[0, 0], g[4, 2], out List<Cell> path));
        // The walls in columns 1 and 3 allow one route. It goes down the left column, along the
        // bottom to column 2, up to the top, and across and down the right column. That is 11
        // cells, counting the start and the goal.
        Assert.Equal("0,0 0,1 0,2 1,2 2,2 2,1 2,0 3,0 4,0 4,1 4,2", Trace(path));

        var closed = Grid("S.#..",
                          "..#.D");
        // Column 2 is a wall in both rows, so no route exists. The overload without an out
        // parameter then returns null.
        Assert.Null(AStar.Search(5, 2, closed[0, 0], closed[4, 1]));
        Assert.False(AStar.PathExists(5, 2, closed[0, 0], closed[4, 1]));
    }

    [Fact]
    public void Search_TakesTheCheapestPath_AndAReusedGridStaysCorrect()
    {
        // The direct step costs 9; the six-step detour costs 6.
        var g = Grid("S9D",
                     ".#.",
                     "...");
        var grid = new AStarGrid<Cell>(3, 3);
        // Going through the '9' cell costs 9 + 1 = 10, so the path takes the detour. The same
        // AStarGrid serves all three searches, so each result also shows that nothing carries over
        // from the search before it.
        Assert.Equal("0,0 0,1 0,2 1,2 2,2 2,1 2,0", Trace(grid.Search(g[0, 0], g[2, 0])));
        // In reverse, the '9' cell is still the costly one to enter, so the route is the same
        // detour read backwards.
        Assert.Equal("2,0 2,1 2,2 1,2 0,2 0,1 0,0", Trace(grid.Search(g[2, 0], g[0, 0])));
        // The goal (1, 1) is the wall, so no path exists.
        Assert.Null(grid.Search(g[0, 0], g[1, 1]));
    }
}
