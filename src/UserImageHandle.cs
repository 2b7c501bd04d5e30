using System;
using UnityEngine;

/// <summary>
/// A user's picture, downloaded from its URL on first request and kept after that.
/// </summary>
public class UserImageHandle
{
	private string _url;
	private Texture2D _texture;

	public UserImageHandle(string url)
	{
		_url = url;
	}

	/// <summary>
	/// The download runs as a coroutine on invoker. onTextureLoad gets null when the download
	/// fails, and a failed download is tried again on the next call.
	/// </summary>
	public virtual void GetImage(MonoBehaviour invoker, Action<Texture2D> onTextureLoad)
	{
		if (_texture != null)
		{
			onTextureLoad(_texture);
			return;
		}

		invoker.StartCoroutine(WWWUtil.Instance.LoadImage(_url, (Texture2D texture) =>
		{
			_texture = texture;
			onTextureLoad(texture);
		}));
	}
}
