/*
 * Builds a flat textured quad at a world position to mark a zone, kept hidden until Init shows it.
 */
using UnityEngine;

public class FUIObjectSetupZone : FUIObject
{
    public FUIObjectSetupZone(Vector3 position, float width, float height)
    {
        gameObject = new GameObject("Plane");
        gameObject.transform.position = position;
        // The quad is centered on the object's origin, so position marks its middle.
        Mesh mesh = _CreatePlane(width, height);
        MeshFilter meshFilter = gameObject.AddComponent<MeshFilter>();
        meshFilter.mesh = mesh;

        MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
        // Uses the Unlit-Alpha shader and the circle texture, both loaded from Resources.
        meshRenderer.materials = new Material[] { _CreateMaterial() };

        // Hidden right away, so the zone appears only when Init runs.
        Hide();
    }

    public override void Init()
    {
        base.Init();
    }

    private Material _CreateMaterial()
    {
        Texture2D tex = Resources.Load("circle") as Texture2D;
        Shader shader = Resources.Load("Unlit-Alpha", typeof(Shader)) as Shader;

        return new Material(shader) { mainTexture = tex };
    }

    private Mesh _CreatePlane(float width, float height)
    {
        // Halved so the corners sit at plus or minus half the size, e.g. width 4 and height 2 give
        // corners at x = ±2 and y = ±1.
        width *= .5f;
        height *= .5f;

        Mesh mesh = new Mesh();
        mesh.vertices = new Vector3[] {
            new Vector3(-width, -height, 0.01f),
            new Vector3(width, -height, 0.01f),
            new Vector3(width, height, 0.01f),
            new Vector3(-width, height, 0.01f),
        };
        mesh.uv = new Vector2[] {
            new Vector2(0,0),
            new Vector2(0,1),
            new Vector2(1,1),
            new Vector2(1,0),
        };
        // Two triangles sharing vertices 0 and 2 cover the quad.
        mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
        mesh.RecalculateNormals();

        return mesh;
    }
}
