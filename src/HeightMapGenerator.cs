/*
 * Builds a cave-like grid in which 0 is floor, 1 is wall and 2 is a carved corridor. A random fill
 * inside a solid wall border is smoothed by a cellular automaton for a set number of cycles.
 * Process then removes wall and room regions below their size thresholds and joins the remaining
 * rooms, starting from the largest, with widened Bresenham lines. Regions are found by four-way
 * flood fill inside the border, and an exception is thrown when no room is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class HeightMapGenerator
{
    /// <summary>
    /// Border is the width of the outer ring that starts as wall and is never touched by smoothing;
    /// fill is compared against Utils.RandomInt(0, 100) for each interior tile.
    /// </summary>
    public static int[,] GenerateHeightMap(int width, int height, int fill, int border, int cycles,
        int wallTreshold, int roomTreshold)
    {
        int[,] map = RandomFill(width, height, fill, border);

        for (int i = 0; i < cycles; i++)
        {
            Smooth(ref map, border);
        }

        Process(ref map, border, wallTreshold, roomTreshold);

        return map;
    }

    private static int[,] RandomFill(int width, int height, int fill, int border)
    {
        int[,] result = new int[width, height];

        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                // With width 100 and border 10, columns 0–9 and 90–99 are always wall, and
                // likewise for the rows.
                if (x < border || x >= width - border || y < border || y >= height - border)
                    result[x, y] = 1; //outside of map = wall
                else
                    result[x, y] = Utils.RandomInt(0, 100) < fill ? 1 : 0;
            }
        }

        return result;
    }

    /// <summary>
    /// Cells are overwritten during the scan, so a cell reads neighbours already changed earlier in
    /// the same pass, and the result depends on the x-then-y order.
    /// </summary>
    private static void Smooth(ref int[,] map, int border)
    {
        for (int x = border; x < map.GetLength(0) - border; x++)
        {
            for (int y = border; y < map.GetLength(1) - border; y++)
            {
                var neighbours = GetNeighbours(x, y, map);

                // More than four wall neighbours makes the cell a wall and fewer than four makes
                // it floor; exactly four leaves it unchanged.
                if (neighbours > 4)
                    map[x, y] = 1;
                else if (neighbours < 4)
                    map[x, y] = 0;
            }
        }
    }
    
    
    /// <summary>
    /// Counts walls among the eight surrounding cells, and each position off the array counts as
    /// one wall. For the corner (0,0), five of the eight lie off the map, so the count starts at 5.
    /// </summary>
    private static int GetNeighbours(int posX, int posY, int[,] map)
    {
        int width = map.GetLength(0);
        int height = map.GetLength(1);

        int num = 0;

        for (int x = posX - 1; x <= posX + 1; x++)
        {
            for (int y = posY - 1; y <= posY + 1; y++)
            {
                if (x >= 0 && x < width && y >= 0 && y < height)
                {
                    if (x != posX || y != posY)
                    {
                        num += map[x, y];
                    }
                }
                else //out of map
                {
                    num++;
                }
            }
        }

        return num;
    }

    private static void Process(ref int[,] map, int border, int wallTreshold, int roomTreshold)
    {
        // Small walls are cleared first, and rooms are collected afresh afterwards because
        // clearing walls can merge neighbouring rooms.
        List<Region> wallRegions = GetRegions(map, TileType.Wall, border);
        
        foreach (Region wallRegion in wallRegions)
        {
            if (wallRegion.Size < wallTreshold)
            {
                foreach (Tile tile in wallRegion.tiles)
                {
                    map[tile.x, tile.y] = 0;
                }
            }
        }
        
        var roomRegions = GetRegions(map, TileType.Room, border);

        // Iterating backwards lets a small room be removed from the list without shifting the
        // entries still to be visited.
        for (int i = roomRegions.Count - 1; i >= 0; i--)
        {
            var roomRegion = roomRegions[i];

            if (roomRegion.Size < roomTreshold)
            {
                foreach (Tile tile in roomRegion.tiles)
                {
                    map[tile.x, tile.y] = 1;
                }
                
                roomRegions.Remove(roomRegion);
            }
        }

        if (roomRegions.Count == 0)
        {
            throw new Exception("No rooms found.");
        }

        // After sorting, the first entry is the largest room; it is marked main and seeds the
        // connected set.
        roomRegions.Sort();
        roomRegions[0].main = true;

        List<Region> connectedRegions = new List<Region> { roomRegions[0] };

        // Each round compares every tile pair between a connected and an unconnected region. It
        // keeps the pair with the smallest Manhattan distance, carves a corridor between them and
        // adds that region, so rooms join the network one at a time.
        while (connectedRegions.Count < roomRegions.Count)
        {
            Tile closestTileFromConnected = null;
            Tile closestTileFromUnconnected = null;
            Region closestRegion = null;
            
            int minimumDistance = int.MaxValue;

            foreach (var connectedRegion in connectedRegions)
            {
                foreach (var unconnectedRegion in roomRegions)
                {
                    if (connectedRegion == unconnectedRegion || connectedRegions.Contains(unconnectedRegion))
                        continue;

                    for (int i = 0; i < connectedRegion.tiles.Count; i++)
                    {
                        for (int j = 0; j < unconnectedRegion.tiles.Count; j++)
                        {
                            Tile cTile = connectedRegion.tiles[i];
                            Tile uTile = unconnectedRegion.tiles[j];
                            
                            int distance = Math.Abs(cTile.x - uTile.x) + Math.Abs(cTile.y - uTile.y); //manhattan dist (only diagonal)

                            // The strict comparison keeps the first pair found when several pairs
                            // share the minimum distance.
                            if (distance >= minimumDistance) 
                                continue;
                            
                            closestTileFromConnected = cTile;
                            closestTileFromUnconnected = uTile;
                            minimumDistance = distance;
                            closestRegion = unconnectedRegion;
                        }
                    }
                }
            }

            if (closestTileFromConnected != null && closestTileFromUnconnected != null)
            {
                ConnectTiles(ref map, closestTileFromConnected, closestTileFromUnconnected);
                connectedRegions.Add(closestRegion);
            }
            else
            {
                throw new Exception("Cant find closest unconnected room.");
            }
        }
    }

    /// <summary>
    /// Scans only the interior and shares one visited array across all flood fills, so each
    /// matching tile ends up in exactly one region.
    /// </summary>
    private static List<Region> GetRegions(int[,] map, TileType type, int border)
    {
        int width = map.GetLength(0);
        int height = map.GetLength(1);

        List<Region> regions = new List<Region>();
        bool[,] visited = new bool[width, height];

        for (int y = border; y < height - border; y++)
        {
            for (int x = border; x < width - border; x++)
            {
                if (map[x, y] != (int)type) continue;
                if (visited[x, y]) continue;

                Region region = GetRegion(map, x, y, type, border);
                regions.Add(region);

                foreach (Tile tile in region.tiles)
                {
                    visited[tile.x, tile.y] = true;
                }
            }
        }

        return regions;
    }

    /// <summary>
    /// Breadth-first flood fill over four-way neighbours of the same type that lie inside the
    /// border. A tile is marked visited when it is queued, so it is enqueued once. The cell value
    /// is read before the border test, which relies on queued tiles lying inside a border of at
    /// least 1 so that neighbour indices stay in the array.
    /// </summary>
    private static Region GetRegion(int[,] map, int startX, int startY, TileType type, int border)
    {
        int width = map.GetLength(0);
        int height = map.GetLength(1);
        
        Region region = new Region();
        bool[,] visited = new bool[width, height];
        
        Queue<Tile> queue = new Queue<Tile>();
        queue.Enqueue(new Tile((TileType)map[startX, startY], startX, startY));
        visited[startX, startY] = true;

        while (queue.Count > 0)
        {
            Tile tile = queue.Dequeue();
            region.tiles.Add(tile);

            for (int y = tile.y - 1; y <= tile.y + 1; y++)
            {
                for (int x = tile.x - 1; x <= tile.x + 1; x++)
                {
                    if (map[x, y] != (int)type) continue;
                    if (visited[x, y]) continue;
                    if (x < border || x >= width - border || y < border || y >= height - border) continue;
                    // Skips the centre, where both offsets are 0, and the four diagonals, where
                    // both are 1, leaving up, down, left and right.
                    if (Math.Abs(x - tile.x) == Math.Abs(y - tile.y)) continue;

                    queue.Enqueue(new Tile(type, x, y));
                    visited[x, y] = true;
                }
            }
        }

        return region;
    }

    /// <summary>
    /// Traces an integer Bresenham line and then paints a square around each point. For example,
    /// (0,0) to (3,1) gives dx 3, dy 1 and err 2, and visits (0,0), (1,0), (2,1) and (3,1).
    /// </summary>
    private static void ConnectTiles(ref int[,] map, Tile from, Tile to)
    {
        int startX = from.x;
        int startY = from.y;
        int endX = to.x;
        int endY = to.y;

        int deltaX = Math.Abs(endX - startX);
        int deltaY = Math.Abs(endY - startY);

        int stepX = startX < endX ? 1 : -1;
        int stepY = startY < endY ? 1 : -1;

        int err = deltaX - deltaY;

        List<Tile> tilesOnLine = new List<Tile>(); 

        while (true)
        {
            tilesOnLine.Add(new Tile(TileType.Room, startX, startY));
            
            if (startX == endX && startY == endY)
                break;

            // Both tests can pass in one iteration, which makes a diagonal step. The endpoint
            // check is the only exit, so the line always ends on the target tile.
            int e2 = 2 * err;
            
            if (e2 > -deltaY)
            {
                err -= deltaY;
                startX += stepX;
            }

            if (e2 < deltaX)
            {
                err += deltaX;
                startY += stepY;
            }
        }

        // A width of 1 turns each line point into a 3×3 block, so corridors are three tiles wide
        // and can reach one tile past the interior. This stays inside the array while border is at
        // least 1.
        int bresenhamWidth = 1; //the width from the center of the bresenham to the side sides
        
        foreach (Tile tileOnLine in tilesOnLine)
        {
            for (int x = tileOnLine.x - bresenhamWidth; x <= tileOnLine.x + bresenhamWidth; x++)
            {
                for (int y = tileOnLine.y - bresenhamWidth; y <= tileOnLine.y + bresenhamWidth; y++)
                {
                    // Corridors are written as 2, which matches neither TileType, so they stay
                    // distinct from floor and wall in the returned map.
                    map[x, y] = 2; //2 = bridge
                }
            }
        }
    }






    /// <summary>
    /// These values match the map cells through casts: Room is 0 and Wall is 1.
    /// </summary>
    private enum TileType
    {
        Room,
        Wall
    }
    
    /// <summary>
    /// A grid position with the type it was read as. Regions hold these, and Process uses their
    /// coordinates for distances and corridor ends.
    /// </summary>
    private class Tile
    {
        public readonly TileType type;
        public readonly int x;
        public readonly int y;

        public Tile(TileType type, int x, int y)
        {
            this.type = type;
            this.x = x;
            this.y = y;
        }
    }

    private class Region : IComparable<Region> //compare for sorting
    {
        public readonly List<Tile> tiles;
        public int Size => tiles.Count;
        /// <summary>
        /// Set only on the largest room, in Process.
        /// </summary>
        public bool main;

        public Region()
        {
            tiles = new List<Tile>();
        }

        /// <summary>
        /// Compares other against this, reversing the natural order so that sorting puts larger
        /// regions first; equal sizes return 0.
        /// </summary>
        public int CompareTo(Region other)
        {
            return other.Size.CompareTo(Size);
        }
    }
    
    private readonly struct Connection
    {
        public readonly Tile from;
        public readonly Tile to;

        public Connection(Tile from, Tile to)
        {
            this.from = from;
            this.to = to;
        }
        
    }
}
