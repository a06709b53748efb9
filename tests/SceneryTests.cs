/*
 * Checks the scene helpers: the mesh builders for the cloud plane and the grid, cloud movement,
 * skybox rotation, the scale copier, the pulsing Play button and the menu background fade. The
 * Click flags on GridMaker and ChildScaleCopirer are set and one frame is stepped so that each
 * script acts during its update.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneryTests : Run
{
    [Fact]
    public void GridMakerBuildsItsGridOnClickAndPlaneGeneBuildsItsPlaneInAwake()
    {
        Start();
        Mesh plane = Find<MeshFilter>("CloudPlane").mesh;
        // 36 vertices form a 6 x 6 grid of 25 quads; 25 quads x 2 triangles x 3 indices = 150, and
        // the last vertex sits at (5, 5, 0).
        Assert.Equal((36, 150), (plane.vertices.Length, plane.triangles.Length));
        Assert.Equal(new Vector3(5, 5, 0), plane.vertices[35]);

        GridMaker grid = Find<GridMaker>("Grid");
        grid.Click = true;
        Engine.Step(Frame);
        Mesh mesh = grid.GetComponent<MeshFilter>().mesh;
        // 676 = 26 x 26 vertices and 625 quads x 6 = 3750 indices; the same mesh must go to the
        // collider, the last vertex sits at (25, 0, 25), and the grid is moved to x -12.
        Assert.Equal((676, 3750), (mesh.vertices.Length, mesh.triangles.Length));
        Assert.Same(mesh, grid.GetComponent<MeshCollider>().sharedMesh);
        Assert.Equal(new Vector3(25, 0, 25), mesh.vertices[675]);
        Assert.Equal(-12, grid.transform.position.x);
    }

    [Fact]
    public void TheHelpersPulseRotateSwitchOffCopyFadeAndMoveTheClouds()
    {
        // These are set before the run starts: the tall resolution must size ScoreArea to 500 x
        // 330, and Tier1 must hide Light.
        Screen.SetResolution(1125, 2436, true);
        Graphics.activeTier = UnityEngine.Rendering.GraphicsTier.Tier1;
        StartRun(1, 0, 0, 0, 0, 0, 0);
        Assert.Equal(new Vector2(500, 330), ((RectTransform)Find<Transform>("ScoreArea")).sizeDelta);
        Assert.False(Shown("Light"));

        Transform cloud = Find<Transform>("Cloud0"), far = Find<Transform>("Cloud3");
        Wait(3.1f);
        Assert.InRange(cloud.position.z, 390, 400);
        // Cloud3's x must follow 8 times the InverseLerp of its z between 100 and 400; z 250, for
        // example, gives x 4.
        Assert.Equal(8 * Mathf.InverseLerp(100, 400, far.position.z), far.position.x, 1);

        Find<SkyBoxRotater>("Sky").skyboxMultiplier = 90;
        Engine.Step(Frame);
        Assert.Equal(90, RenderSettings.skybox.GetFloat("_Rotation"));

        ChildScaleCopirer copier = Find<ChildScaleCopirer>("CandyCup");
        // Child 1 of the cup is scaled to 2, and the copier must carry that scale over to the same
        // child of the ring template's Star.
        copier.transform.GetChild(1).localScale = Vector3.one * 2;
        copier.Click = true;
        Engine.Step(Frame);
        Ring template = System.Linq.Enumerable.First(Engine.Objects, g => g.name == "Ring").GetComponent<Ring>();
        Assert.Equal(Vector3.one * 2, Part(template, "Star").GetChild(1).localScale);

        Click("Pause");
        Click("Retry");
        Image play = Find<Image>("Play");
        Wait(0.5f);
        float scale = play.transform.localScale.x;
        Color color = play.color;
        Wait(0.5f);
        // The Play button pulses: its scale stays between 0.8 and 1 but changes over half a
        // second, and its green channel changes too.
        Assert.InRange(play.transform.localScale.x, 0.8f, 1);
        Assert.NotEqual(scale, play.transform.localScale.x);
        Assert.NotEqual(color.g, play.color.g);

        Image background = Find<Image>("MenuBackground");
        Assert.Equal(1, background.alpha);
        Click("Play");
        // Clicking Play must set the background's alpha to 0 and hide the menu at once.
        Assert.Equal(0, background.alpha);
        Assert.False(Shown("Menu"));
    }
}
