/*
 * Checks Manager's picking of item spots and its ground-plane geometry helpers, PadAnchor's alpha
 * clamping and the corner anchoring that Status and InfoText share, all on objects made in code
 * with no scene booted. NewManager gives a test a Manager whose itemPlacement array wraps one new
 * transform for each position passed in. Play's constructor resets the host before each test, so
 * objects made by one test are gone in the next.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// The rules the jobs rest on that need no scene.
public class RuleTests : Play {
	static Manager NewManager(params Vector3[] spots) {
		var manager = new GameObject("Manager").AddComponent<Manager>();
		manager.itemPlacement = spots.Select(p => {
			var t = new GameObject("Placement").transform;
			t.position = p;
			return new ItemPlacement(t);
		}).ToArray();
		return manager;
	}

	[Fact]
	public void RandomPlacementTakesOnlyFreeSpotsAndReachesEveryOne() {
		var manager = NewManager(Vector3.zero, Vector3.one, Vector3.up);
		manager.itemPlacement[1].used = true;
		// Ordering by y puts spot 0 (y 0) before spot 2 (y 1), so the check holds whatever order
		// the 200 draws first met them in.
		var picked = Enumerable.Range(0, 200).Select(i => manager.RandomPlacement()).Distinct().ToList();
		Assert.Equal(new[] { manager.itemPlacement[0], manager.itemPlacement[2] }, picked.OrderBy(p => p.t.position.y));
	}

	[Fact]
	public void FarReplacementPicksTheFarthestLiveSpot() {
		var manager = NewManager(new Vector3(99, 0, 0), new Vector3(50, 0, 0), new Vector3(-20, 0, 0), new Vector3(-99, 0, 0));
		Object.Destroy(manager.itemPlacement[0].t.gameObject);
		Object.Destroy(manager.itemPlacement[3].t.gameObject);
		Host.Update();
		Assert.Same(manager.itemPlacement[1], manager.FarReplacement(Vector3.zero));
		// From x 40 the live spots lie 10 away (x 50) and 60 away (x -20), so spot 2 wins; from
		// the origin, 50 beats 20 and spot 1 wins.
		Assert.Same(manager.itemPlacement[2], manager.FarReplacement(new Vector3(40, 0, 0)));
		Assert.Null(NewManager().FarReplacement(Vector3.zero));
	}

	[Fact]
	public void GeometryHelpersTurnInTheGroundPlane() {
		var manager = NewManager();
		var turned = manager.GetVectorRotated(new Vector3(1, 5, 0), 90);
		Assert.Equal(0, turned.x, 4);
		Assert.Equal(5, turned.y, 4);
		Assert.Equal(1, turned.z, 4);
		Assert.Equal(90, manager.GetAngleDotCrossed(Vector3.forward, Vector3.right), 3);
		Assert.Equal(-90, manager.GetAngleDotCrossed(Vector3.forward, -Vector3.right), 3);
		Assert.True(manager.IsVectorLeft(Vector3.forward, -Vector3.right));
		Assert.False(manager.IsVectorLeft(Vector3.forward, Vector3.right));
		var walk = manager.GetVectorRotatedAlongY(Vector3.forward, -manager.GetAngleDotCrossed(Vector3.right, Vector3.forward));
		Assert.Equal(1, walk.x, 4);
	}

	[Fact]
	public void PadAnchorAlphaStaysBetweenZeroAndItsMaximum() {
		var anchor = new PadAnchor { maxAlpha = 0.8f, alpha = 0.7f };
		anchor.AddAlpha(0.2f);
		// 0.7 + 0.2 = 0.9 is cut to maxAlpha 0.8, then 0.8 - 1 = -0.2 is raised to 0.
		Assert.Equal(0.8f, anchor.alpha);
		anchor.AddAlpha(-1);
		Assert.Equal(0, anchor.alpha);
		Assert.True(anchor.IsTransparent());
	}

	[Fact]
	public void RectAnchoredMeasuresFromTheChosenCorner() {
		var status = new GameObject("Status").AddComponent<Status>();
		var info = new GameObject("Info").AddComponent<InfoText>();
		var rect = new Rect(10, 20, 30, 40);
		foreach(var anchored in new System.Func<ImageAnchor, Rect, Rect>[] { status.RectAnchored, info.RectAnchored }) {
			Assert.Equal(rect, anchored(ImageAnchor.TopLeft, rect));
			Assert.Equal(new Rect(1270, 20, 30, 40), anchored(ImageAnchor.TopRight, rect));
			Assert.Equal(new Rect(10, 700, 30, 40), anchored(ImageAnchor.BottomLeft, rect));
			Assert.Equal(new Rect(1270, 700, 30, 40), anchored(ImageAnchor.BottomRight, rect));
			Assert.Equal(new Rect(630, 340, 30, 40), anchored(ImageAnchor.Center, rect));
			Assert.Equal(new Rect(), anchored((ImageAnchor)9, rect));
		}
	}
}
