/*
 * The dashed path on the world map from a level marker to the next level, one quad a dash in the
 * mesh of this object's MeshFilter, coloured by its area's material from GameManager. The object
 * stands at the marker's position, so the mesh is laid out relative to it.
 */
using UnityEngine;

/// <summary>
/// Init stores the path's ends, names the object, sets the area material and then has StartDrawing
/// build the mesh; StartDrawing reads the start transform anew each time, so calling it again
/// rebuilds the dashes from the current positions.
/// </summary>
public class DashedMeshLine : MonoBehaviour
{
    public float dashLength = 0.3f;
    public float gapLength = 0.2f;
    public float width = 0.08f;

    private Transform startTransform;
    private Vector3 endPosition;

    public void Init(Transform startTransform, Vector3 endPosition, string fileName, string areaID)
    {
        this.startTransform = startTransform;
        this.endPosition = endPosition;
        name = "DashedLine " + fileName;
        GetComponent<MeshRenderer>().material = GameManager.manager.GetDashedLineMaterial(areaID);
        StartDrawing();
    }

    public void StartDrawing()
    {
        // Mesh vertices are relative to this object, so the path starts at the marker's offset
        // from it.
        Vector3 start = startTransform.position - transform.position;
        Vector3 line = endPosition - startTransform.position;
        // Only the xy direction counts, so the dashes lie flat however far apart the ends are in
        // depth.
        line.z = 0f;
        float length = line.magnitude;
        Vector3 direction = line.normalized;
        // Perpendicular to the path in the xy plane, half the width to each side.
        Vector3 side = new Vector3(-direction.y, direction.x, 0f) * (width / 2f);

        // Adding one gap lets the last dash end without a gap after it: length 1, dash 0.3, gap
        // 0.2 gives floor(1.2 / 0.5) = 2 dashes, over 0–0.3 and 0.5–0.8. A length under the dash
        // gives no dashes and an empty mesh.
        int dashes = Mathf.FloorToInt((length + gapLength) / (dashLength + gapLength));
        Vector3[] vertices = new Vector3[dashes * 4];
        Vector2[] uv = new Vector2[dashes * 4];
        Vector3[] normals = new Vector3[dashes * 4];
        int[] triangles = new int[dashes * 6];
        for (int i = 0; i < dashes; i++)
        {
            float from = i * (dashLength + gapLength);
            float to = Mathf.Min(from + dashLength, length);
            Vector3 a = start + direction * from;
            Vector3 b = start + direction * to;
            int v = i * 4;
            vertices[v] = a - side;
            vertices[v + 1] = a + side;
            vertices[v + 2] = b + side;
            vertices[v + 3] = b - side;
            uv[v] = new Vector2(0f, 0f);
            uv[v + 1] = new Vector2(0f, 1f);
            uv[v + 2] = new Vector2(1f, 1f);
            uv[v + 3] = new Vector2(1f, 0f);
            for (int n = 0; n < 4; n++)
            {
                normals[v + n] = new Vector3(0f, 0f, -1f);
            }
            // Two triangles per quad, 0-1-2 and 0-2-3.
            int t = i * 6;
            triangles[t] = v;
            triangles[t + 1] = v + 1;
            triangles[t + 2] = v + 2;
            triangles[t + 3] = v;
            triangles[t + 4] = v + 2;
            triangles[t + 5] = v + 3;
        }

        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uv;
        mesh.normals = normals;
        GetComponent<MeshFilter>().mesh = mesh;
    }
}
