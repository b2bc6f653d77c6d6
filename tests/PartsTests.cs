/*
 * Tests engine components on their own, outside any game scene, so each test builds only the
 * objects it needs. The two frame-driven tests unload the engine before and after so that no
 * objects leak between tests. The font test changes the static Screen.width and restores it in a
 * finally block. The alert test clears the static AndroidPopUp.Open list before it starts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The parts that no scene of the game's starts: the viewport camera, the font sizes, and the native alerts.
/// </summary>
public class PartsTests
{
	[Fact]
	public void ViewportFollowsItsMarkers()
	{
		// Clears objects left from other tests, so the only cameras are the two created here.
		Engine.Unload();
		new GameObject("Main Camera").AddComponent<Camera>();
		var viewport = new GameObject("Viewport");
		var camera = viewport.AddComponent<Camera>();
		var uiViewport = viewport.AddComponent<UIViewport>();
		uiViewport.topLeft = new GameObject("TopLeft").transform;
		uiViewport.topLeft.position = new Vector3(-0.5f, 0.5f, 0);
		uiViewport.bottomRight = new GameObject("BottomRight").transform;
		uiViewport.bottomRight.position = new Vector3(0.5f, -0.5f, 0);

		// One frame lets UIViewport read its markers and set the camera.
		Engine.RunFrame();

		Assert.Equal(1 / 3f, camera.rect.x, 4);
		Assert.Equal(0.25f, camera.rect.y, 4);
		Assert.Equal(1 / 3f, camera.rect.width, 4);
		Assert.Equal(0.5f, camera.rect.height, 4);
		// The markers are 1 unit apart vertically; the expected size, 0.5, is half of that.
		Assert.Equal(0.5f, camera.orthographicSize, 4);
		Engine.Unload();
	}

	[Fact]
	public void ALineFlashedAfterAStoppedGroupRaisesItsOwnEvent()
	{
		Engine.Unload();
		var lines = new GameObject("Lines").AddComponent<Lines>();
		lines.gameplayToolkit = new GameObject("GameplayToolkit").AddComponent<TLUIToolkit>();
		Engine.RunFrame();
		// A grouped flash is started and then stopped, so the single flash below runs after a
		// stopped group.
		lines.FlashLines(new[] { 0, 1 });
		Engine.RunFrame();
		lines.StopAllAnimations();

		var finishedLine = -1;
		lines.FinishedFlashLine += (sender, args) => finishedLine = args.LineIndex;
		lines.FlashLine(2);
		// Capped at 100 frames, so a missing event fails the assertion instead of looping forever.
		for (int i = 0; i < 100 && finishedLine < 0; i++)
			Engine.RunFrame();
		Assert.Equal(2, finishedLine);
		Engine.Unload();
	}

	[Theory]
	[InlineData(480, 14, 20)]
	[InlineData(800, 20, 24)]
	[InlineData(1024, 24, 30)]
	[InlineData(1280, 30, 30)]
	public void FontManagerPicksTheStyleForTheScreenWidth(int width, int settingsSize, int loadingSize)
	{
		var fontManager = new GameObject("Fonts").AddComponent<FontManager>();
		fontManager.fontStyle14 = new GUIStyle { fontSize = 14 };
		fontManager.fontStyle20 = new GUIStyle { fontSize = 20 };
		fontManager.fontStyle24 = new GUIStyle { fontSize = 24 };
		fontManager.fontStyle30 = new GUIStyle { fontSize = 30 };
		Screen.width = width;
		try
		{
			Assert.Equal(settingsSize, fontManager.StyleForSettingsScreen().fontSize);
			Assert.Equal(loadingSize, fontManager.StyleForLoadingIndicator().fontSize);
		}
		finally
		{
			// Screen.width is static, so it is put back to 960 even when an assertion fails.
			Screen.width = 960;
		}
	}

	[Fact]
	public void AlertsReportTheButtonThatClosedThem()
	{
		// Open is shared static state, so it is emptied before Single is used.
		AndroidPopUp.Open.Clear();
		var nativeManager = new AndroidNativeManager();
		var closedWith = -1;
		nativeManager.OnAlertClosed += (sender, e) => closedWith = e.Data;

		nativeManager.ShowOptionAlert("Title", "Message", "First", "Second");
		AndroidPopUp.Open.Single().Tap(1);
		Assert.Equal(1, closedWith);
		nativeManager.ShowOptionAlert("Title", "Message", "First", "Second");
		AndroidPopUp.Open.Single().Tap(0);
		Assert.Equal(0, closedWith);

		// Reset so that the 0 asserted next comes from the plain alert and not from the tap before
		// it.
		closedWith = -1;
		nativeManager.ShowAlert("Title", "Message");
		AndroidPopUp.Open.Single().Tap(0);
		Assert.Equal(0, closedWith);

		new UnityEditorNativeManager().ShowOptionAlert("Title", "Message", "First", "Second");
		// The editor manager opens no Android pop-up.
		Assert.Empty(AndroidPopUp.Open);
	}
}
