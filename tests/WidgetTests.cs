// Tests of RaycastMask, GridController and GridWave.
using System.Linq;
using Scenes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WidgetTests
{
	// A 200 x 100 masked image in the canvas showing a 40 x 20 texture that is opaque on its right half.
	static Image Mask(Game g, Image.Type type, Vector4 border)
	{
		Texture2D t = new Texture2D(40, 20);
		for (int x = 20; x < 40; x++) for (int y = 0; y < 20; y++) t.SetPixel(x, y, Color.white);
		Image img = Kit.Obj("Canvas/mask", typeof(Image), typeof(RaycastMask)).GetComponent<Image>();
		((RectTransform)img.transform).sizeDelta = new Vector2(200, 100);
		img.type = type;
		img.sprite = Sprite.Create(t, new Rect(0, 0, 40, 20), new Vector2(20, 10), 100, 0, 0, border);
		g.Wait(0.02f);
		return img;
	}

	[Fact]
	public void MaskPassesOnlyOverOpaquePixels()
	{
		Game g = new Game();
		Mask(g, Image.Type.Simple, Vector4.zero);
		Assert.Null(g.Do("tap Canvas/mask 50 0"));
		Assert.Equal("press blocked", g.Do("tap Canvas/mask -50 0"));
		Mask(g, Image.Type.Sliced, new Vector4(10, 0, 25, 0));
		Assert.Null(g.Do("tap Canvas/mask 85 0"));
		Assert.Equal("press blocked", g.Do("tap Canvas/mask -50 0"));
		g.NoErrors();
	}

	[Fact]
	public void SlicedBordersMapOneToOne()
	{
		Game g = new Game();
		Image img = Mask(g, Image.Type.Sliced, new Vector4(25, 0, 10, 0));
		// 22 units in from the left edge is pixel 22 (opaque); stretched it would be pixel 4.
		Assert.Null(g.Do("tap Canvas/mask -78 0"));
		img.sprite = Sprite.Create(img.sprite.texture, new Rect(0, 0, 40, 20), new Vector2(20, 10), 100, 0, 0, new Vector4(10, 0, 25, 0));
		// 22 units in from the right edge is pixel 18 (clear); stretched it would be pixel 35.
		Assert.Equal("press blocked", g.Do("tap Canvas/mask 78 0"));
	}

	[Fact]
	public void UnreadableArtLogsRemovesTheMaskAndBlocksOnce()
	{
		Game g = new Game();
		Image img = Mask(g, Image.Type.Simple, Vector4.zero);
		img.sprite = Resources.Load<Sprite>("Image/button");
		Assert.Equal("press blocked", g.Do("tap Canvas/mask 50 0"));
		Assert.True(g.Logged("Mask texture not readable"));
		g.Wait(0.02f);
		Assert.Null(img.GetComponent<RaycastMask>());
		Assert.Null(g.Do("tap Canvas/mask 50 0"));
	}

	// The environment's green turned by `tilt` degrees about the putt line (the z axis), a camera, and
	// a grid from 7.6 m short of the cup to the cup.
	static GridController Grid(Game g, float tilt)
	{
		Engine.LoadScene(Menu.Environment, true);
		g.Find("21_TERRAIN/Green").transform.rotation = Quaternion.Euler(0, 0, tilt);
		Object.Instantiate(Resources.Load("Prefab/MainCamera"));
		GridController grid = ((GameObject)Object.Instantiate(Resources.Load("Prefab/Grid"))).GetComponent<GridController>();
		grid.InitGrid();
		grid.CreateGrid(new Vector3(0, 0, -7.6f), g.Find("02_HOLE_CUP").transform.position);
		g.Wait(0.02f);
		return grid;
	}
	static int Lines() { return Engine.AllObjects().Count(o => o.GetComponent<LineRenderer>() != null); }
	static GridWave[] Markers() { return Engine.AllObjects().Select(o => o.GetComponent<GridWave>()).Where(w => w != null && w.gameObject.activeSelf).ToArray(); }

	[Fact]
	public void GridLaysLinesMarkersAndTheGuideThenGoes()
	{
		Game g = new Game();
		GridController grid = Grid(g, 3);
		Assert.Equal(104, Lines());
		Assert.Equal(50, Markers().Length);
		// An uphill putt straight ahead: the ball guide still points straight ahead.
		grid.CreateGrid(new Vector3(0, 0, -7.6f), new Vector3(0, 1, 0));
		g.Wait(0.02f);
		grid.ActiveGrid(true);
		Assert.Equal(Camera.main.transform, g.Find("ptGuide").transform.parent);
		Assert.Equal(0f, Mathf.DeltaAngle(0f, g.Find("ptGuide").transform.eulerAngles.y), 1);
		grid.DestroyGrid();
		g.Wait(0.02f);
		Assert.Equal(0, Lines());
		Assert.Empty(Markers());
		Assert.False(g.Active("ptGuide"));
		g.NoErrors();
	}

	[Fact]
	public void MarkersRunDownhillAndHideOnTheLevel()
	{
		Game g = new Game();
		// Tilted +3 degrees about z, the green's +x side is the high side.
		GridController grid = Grid(g, 3);
		grid.ActiveGrid(true);
		g.Wait(0.1f);
		Assert.NotEmpty(Markers());
		foreach (GridWave w in Markers())
		{
			Vector3 p = w.transform.position;
			Assert.True(w.from.x > w.to.x && w.from.y > w.to.y, w.from + " " + w.to);
			Assert.True(p.x < w.from.x && p.x > w.to.x && p.y < w.from.y, p.ToString());
		}
		g.Find("21_TERRAIN/Green").transform.rotation = Quaternion.identity;
		grid.CreateGrid(new Vector3(0, 0, -7.6f), Vector3.zero);
		Assert.Empty(Markers());
	}
}
