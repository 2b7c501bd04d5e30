/*
 * Builds a shareable picture of the shop cat and uploads it. UploadScreenshot stores the category
 * and cameras, writes a random nickname and hobby into the label, and asks the cat camera's
 * CameraOnPostRender to call _TakeScreenshot later. _TakeScreenshot renders the cat and text
 * cameras into pixel arrays and blends them over a category background, with a border on top. It
 * then encodes a PNG and raises OnScreenshotUploaded with the upload callback's string.
 * _TakeScreenshot depends on the fields set by UploadScreenshot.
 */
using System;
using UnityEngine;

public class CatScreenshotMaker : MonoBehaviour
{
	public event Action<string> OnScreenshotUploaded;

	/// <summary>
	/// Indexed by the selected CatItemType cast to int, and topFlags is read with the same index,
	/// so both arrays must cover every category used.
	/// </summary>
	public Texture2D[] screenshotBgs;
	public bool[] topFlags;

	public Texture2D screenshotBorder;
	public bool borderFlag;

	/// <summary>
	/// The output-pixel rectangle where the cat render is pasted.
	/// </summary>
	public Rect catTextureRect;
	/// <summary>
	/// When true, the cat is rendered at double size and mip level 1 is read back, which is half
	/// size and so matches the rectangle again.
	/// </summary>
	public bool isCatTexturePOT;

	private Camera _shopCamera;
	private Camera _textCamera;
	private CatItemType _selectedCategory;
	private Color32 _transparentColor = new Color32(0, 0, 0, 0);

	public void UploadScreenshot(CatsPreviewController catsPreview, CatModel catModel, CatItemType selectedCategory)
	{
		_selectedCategory = selectedCategory;
		_shopCamera = catsPreview.catCamera;
		_textCamera = catsPreview.textCamera;
		// The text camera stays active until its render in _TakeScreenshot, which then turns it
		// off.
		_textCamera.gameObject.SetActive(true);

		var nameId = CatPassport.GetRandomNicknameId(catModel.Gender);
		var flavorId = CatPassport.GetRandomHobbyId();
		var passport = string.Format("{0}\n{1}", CatPassport.GetLocalizedNicknameText(nameId), CatPassport.GetLocalizedHobbyText(flavorId));
		catsPreview.shLabel.SetLocalizedText(passport);

		var cameraOnPostRender = _shopCamera.GetComponent<CameraOnPostRender>();
		if (cameraOnPostRender == null)
			cameraOnPostRender = _shopCamera.gameObject.AddComponent<CameraOnPostRender>();
		// An existing post-render hook is reused so repeated uploads don't stack components.
		cameraOnPostRender.Grab(_TakeScreenshot);
	}

	private void _TakeScreenshot()
	{
		var category = (int)_selectedCategory;
		var catScreenshotBg = screenshotBgs[category];
		var isNormal = topFlags[category];

		// _RenderTexture leaves the active render texture pointing at a released temporary, so the
		// saved one is restored afterwards.
		var tempRenderTex = RenderTexture.active;
		var maxAA = ApplicationUtil.Instance.PlatformSettings.GetMaxAAForRenderTextures();
		var catWidth = (int)catTextureRect.width;
		var catHeight = (int)catTextureRect.height;
		var catX = (int)catTextureRect.x;
		var catY = (int)catTextureRect.y;
		var catTex = isCatTexturePOT ? _RenderTexture(_shopCamera, catWidth * 2, catHeight * 2, maxAA, 1, "front.png") : _RenderTexture(_shopCamera, catWidth, catHeight, maxAA, 0, "front.png");
		var serviceTextTex = _RenderTexture(_textCamera, catScreenshotBg.width, catScreenshotBg.height / 2, maxAA, 0, "text.png");
		_textCamera.gameObject.SetActive(false);

		RenderTexture.active = tempRenderTex;
		// The output is as wide as the background and half its height, so only half of the
		// background is copied.
		var tex = new Texture2D(catScreenshotBg.width, catScreenshotBg.height / 2);
		var pixelsBg = catScreenshotBg.GetPixels32();
		var pixelsBorder = screenshotBorder.GetPixels32();
		var pixels = tex.GetPixels32();

		var halfWidth = tex.width / 4;
		var width = tex.width / 2;
		var width3of4 = halfWidth * 3;
		// A non-zero offset skips tex.width/2 full rows of the background, and the border offset
		// on the next line does the same. For a 512-wide background this skips 256 rows.
		var startOffsetBg = isNormal ? tex.width * width : 0;
		var startOffsetBorder = borderFlag ? tex.width * width : 0;

		for (var x = 0; x < tex.width; ++x)
		{
			for (var y = 0; y < tex.height; ++y)
			{
				// This is row-major indexing in GetPixels32 order, and the same index is used for
				// the text render, which has the same size as tex.
				var index = x + tex.width * y;
				var indexBg = index + startOffsetBg;

				pixels[index] = pixelsBg[indexBg];

				if (x >= catX && x < catX + catWidth && y >= catY && y < catY + catHeight)
				{
					// The cat pixels use catWidth as their row stride, relative to the rectangle's
					// corner.
					var catColor = catTex[x - catX + catWidth * (y - catY)];
					pixels[index] = _AddColor(pixels[index], catColor);
				}

				// Layer order is background, then cat, then text, then border on top.
				pixels[index] = _AddColor(pixels[index], serviceTextTex[index]);
				pixels[index] = _AddColor(pixels[index], pixelsBorder[index + startOffsetBorder]);
			}
		}

		tex.SetPixels32(pixels);
		tex.Apply();

		var data = new ScreenshotData(tex.EncodeToPNG(), "test", tex.width, tex.height);
		// The event is raised only if something is subscribed.
		SocialMain.Instance.UploadPhoto(data, x =>
		{
			if (OnScreenshotUploaded != null)
			{
				Debug.Log ("on screenshot uploaded");
				OnScreenshotUploaded(x);
			}
		});
	}

	/// <summary>
	/// The camera renders once into a temporary texture, which is read back into a Texture2D. The
	/// camera's previous target is restored and the temporary is released before the pixels are
	/// returned.
	/// </summary>
	private Color32[] _RenderTexture(Camera cam, int width, int height, int antiAliasing, int mipLevel = 0, string name = "")
	{
		var rt = RenderTexture.GetTemporary(width, height, 32, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default, antiAliasing);
		var prevCamRt = cam.targetTexture;

		RenderTexture.active = rt;
		cam.targetTexture = rt;

		var temTex = new Texture2D(rt.width, rt.height);

		cam.Render();
		temTex.ReadPixels(new Rect(0, 0, temTex.width, temTex.height), 0, 0);
		temTex.Apply();

		cam.targetTexture = prevCamRt;
		RenderTexture.ReleaseTemporary(rt);

		return temTex.GetPixels32(mipLevel);
	}

	/// <summary>
	/// Blends by the added color's alpha, and the result is always opaque. A source channel of 100,
	/// an added 200 and alpha 128 give a ratio of about 0.502, so 150 after the byte cast.
	/// </summary>
	private Color32 _AddColor(Color32 sourceColor, Color32 addColor)
	{
		var ratio = (float)addColor.a / 255.0f;
		var r = (byte)Mathf.Lerp(sourceColor.r, addColor.r, ratio);
		var g = (byte)Mathf.Lerp(sourceColor.g, addColor.g, ratio);
		var b = (byte)Mathf.Lerp(sourceColor.b, addColor.b, ratio);
		var transparency = (byte)255.0f;

		var newColor = new Color32(r, g, b, transparency);
		return newColor;
	}
}
