/*
 * Waypoint holding neighbor links and an occupancy flag that walking characters claim; the editor
 * draws a line to each neighbor.
 */
using UnityEngine;

public class Node : MonoBehaviour {
    public Node[] Neighbors;
    public bool IsOccupied = false;
    public bool IsPassable = true;

    void OnDrawGizmos() {
        for(int i=0;i<Neighbors.Length;++i) {
            Gizmos.DrawLine(transform.position, Neighbors[i].transform.position);
        }
    }
}
