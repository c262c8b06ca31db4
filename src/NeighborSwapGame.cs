/*
 * Sets up the neighbour-swap minigame. SetConfiguration gives NeighborSwapGameScript the arrow
 * prefabs, grid size and output texture, creates a temporary "Cameo" camera above the main camera,
 * and starts loading the layout. LayoutLoaded centres the UI and starts the game with the cameo
 * and a mouse mapper. TextureReadyCallback shows the output texture and destroys the cameo.
 */
using UnityEngine;
using System;

public class NeighborSwapGame : MicroGameBehaviour {
	private NeighborSwapGameConfiguration config;
	private UIRenderTexture outputWidget;
	public NeighborSwapGameScript gameScript;
	public RenderTexture output;
	private Camera cameo;

	void Awake() {
		winMessage = "WinNeighborSwapGame";
		loseMessage = "LoseNeighborSwapGame";
	}

	public void SetConfiguration(IMicrogameConfiguration pconfig) {
		config = pconfig as NeighborSwapGameConfiguration;

		UnityEngine.Object horizontalArrowObject = DownloadManager.LoadFromResources("NeighbourSwapArrow/HArrow", typeof(GameObject));
		UnityEngine.Object verticalArrowObject = DownloadManager.LoadFromResources("NeighbourSwapArrow/VArrow", typeof(GameObject));

		gameScript = this.gameObject.GetComponent<NeighborSwapGameScript>();
		if (gameScript == null) gameScript = this.gameObject.AddComponent<NeighborSwapGameScript>();
		// Arrows already set on the component are kept; the loaded resources only fill the gaps.
		gameScript.horizontalArrow = gameScript.horizontalArrow ?? (GameObject)horizontalArrowObject;
		gameScript.verticalArrow = gameScript.verticalArrow ?? (GameObject)verticalArrowObject;

		output = new RenderTexture(config.textureSize, config.textureSize, 0);

		gameScript.sx = config.sx;
		gameScript.sy = config.sy;
		gameScript.renderTextureOut = output;

		cameo = new GameObject("Cameo").AddComponent<Camera>();
		// The cameo renders at half height with a 24-bit depth buffer. It excludes the Hidden
		// layer and draws one depth step below the main camera.
		cameo.targetTexture = new RenderTexture(config.textureSize, config.textureSize / 2, 24);
		cameo.transform.rotation = Camera.main.transform.rotation;
		cameo.transform.position = Camera.main.transform.position + Vector3.up * 6.0f;
		cameo.cullingMask = ~(1 << RaycastLayer.Hidden);
		cameo.depth = Camera.main.depth - 1.0f;


		DownloadManager.LoadAsset("UI/Layouts/MicroNeigbourSwap_Layout.txt", LayoutLoaded, typeof(TreeNode), null, true);
	}
	
	public void LayoutLoaded(string path, System.Object treeNode, System.Object windowType) {
		UIManager.Instance.SerializeFrom(treeNode as TreeNode);
        // The three lookups below rely on the loaded layout containing these widgets.
        microgameWidget = UIManager.Instance.root.FindWidget("root uiwidget NeighbourSwap");

		outputWidget = (UIRenderTexture)microgameWidget.FindWidget("MinigameFrame");

		AdjustToCenter();


		gameScript.cameo = this.cameo;
		gameScript.getMousePosition = RemoteMousePosition;
		gameScript.StartGame(TextureReadyCallback);
	}

	void TextureReadyCallback() {
		outputWidget.texture = output;
		Destroy(cameo.targetTexture);
		Destroy(cameo.gameObject);
	}

	/// <summary>
	/// Maps the screen mouse into output-texture pixels. x is measured from the widget's left edge,
	/// y from its bottom edge (Screen.height minus r.yMax), and both are scaled by textureSize over
	/// the widget's size.
	/// </summary>
	Vector3 RemoteMousePosition() {
		Rect r = outputWidget.region.rect;

		Vector3 mousePosition = Input.mousePosition;
		mousePosition.x = (mousePosition.x - r.xMin) * config.textureSize / r.width;
		mousePosition.y = (mousePosition.y - (Screen.height - r.yMax)) * config.textureSize / r.height;

		return mousePosition;
	}

}
