// Stand-in for the A* Pathfinding Project (Pathfinding, global AstarPath): paths are the straight line from start to end,
// delivered after the frame's Updates (never inside StartPath), so whatever the script order the caller has it by its next
// Update, as the real asynchronous pathfinder returns it on its next update; scanning does nothing.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();
    }

    public class ABPath : Path
    {
    }

    public class StartEndModifier
    {
        public enum Exactness { Interpolate, ClosestOnNode }

        public Exactness exactStartPoint = Exactness.ClosestOnNode;
        public Exactness exactEndPoint = Exactness.ClosestOnNode;
    }

    // A new StartPath replaces a pending one, whose callback is then never called (as in A*).
    public class Seeker : MonoBehaviour
    {
        public StartEndModifier startEndModifier = new StartEndModifier();
        ABPath pending;
        OnPathDelegate pendingCallback;

        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            var p = new ABPath();
            p.vectorPath.Add(start);
            p.vectorPath.Add(end);
            pending = p;
            pendingCallback = callback;
            return p;
        }

        void LateUpdate()
        {
            if (pending == null) return;
            ABPath p = pending;
            OnPathDelegate callback = pendingCallback;
            pending = null;
            pendingCallback = null;
            if (callback != null) callback(p);
        }
    }
}

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    void Awake()
    {
        active = this;
    }

    void OnDestroy()
    {
        if (active == this) active = null;
    }

    public void Scan(object graphsToScan = null)
    {
    }
}
