// Stand-in for Unity's GridLayout and Tilemap (UnityEngine.GridModule / TilemapModule): cells of cellSize from the object's position; the painted
// cells are prefab data (tiles: blocks of cells).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GridLayout : Behaviour
    {
        public Vector3 cellSize = new Vector3(1f, 1f, 0f);

        public Vector3Int WorldToCell(Vector3 position)
        {
            Vector3 o = transform.position;
            int x = (int)Math.Floor((position.x - o.x) / (cellSize.x == 0f ? 1f : cellSize.x));
            int y = (int)Math.Floor((position.y - o.y) / (cellSize.y == 0f ? 1f : cellSize.y));
            return new Vector3Int(x, y, 0);
        }
    }
}

namespace UnityEngine.Tilemaps
{
    public sealed class Tilemap : GridLayout
    {
        [Serializable]
        public class CellBlock
        {
            public int x, y;
            public int width = 1, height = 1;
            public bool Contains(int cx, int cy) { return cx >= x && cx < x + width && cy >= y && cy < y + height; }
        }
        // Painted cells: each block covers cells x..x+width-1, y..y+height-1.
        public List<CellBlock> tiles = new List<CellBlock>();

        public bool HasTile(Vector3Int position)
        {
            foreach (var b in tiles) if (b != null && b.Contains(position.x, position.y)) return true;
            return false;
        }
    }
}
