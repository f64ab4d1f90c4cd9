/*
 * On each enable, builds a list of local points on a circle of the given radius in the XZ plane,
 * placing count points per region at steps of angleDelta degrees from angleStart; Floor reads them
 * through Get_Points.
 */
using System.Collections.Generic;
using UnityEngine;

public class GizmoPoint : MonoBehaviour
{
    [SerializeField]
    private float radius;
    [SerializeField]
    private Region[] regions;

    [SerializeField]
    private List<Vector3> points;


    public List<Vector3> Get_Points()
    {
        return points;
    }


    void OnEnable()
    {
        points = new List<Vector3>();
        for (int i = 0; i < regions.Length; i++)
        {
            for (int j = 0; j < regions[i].count; j++)
            {
                // Angle 0 lies on +z and 90 on +x, so radius 1, start 0, delta 90 and count 4 give
                // (0,0,1), (1,0,0), (0,0,-1) and (-1,0,0).
                float xp = Vector3.zero.x + radius * Mathf.Sin((regions[i].angleStart + (regions[i].angleDelta * j)) * Mathf.Deg2Rad);
                float yp = Vector3.zero.y + radius * Mathf.Cos((regions[i].angleStart + (regions[i].angleDelta * j)) * Mathf.Deg2Rad);

                Vector3 vPos = new Vector3(xp, 0, yp);
                points.Add(vPos);


            }


        }
    }


    [System.Serializable]
    private struct Region
    {
        public Color color;
        public int count;
        public float angleStart;
        public float angleDelta;


    }
}
