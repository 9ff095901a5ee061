/*
 * Shows one promotional game tile: initialize loads its image from a local cache, or downloads and
 * then caches it, and a click opens the store page built from the stored link id.
 */
using UnityEngine;
using System.Collections;

public class UIPanelMoreGameContents : MonoBehaviour 
{
	public UITexture m_tex = null;

	string m_strLinkURL = null;
	string m_strImageURL = null;
	string m_strTitle = null;

	void Awake () 
	{
		GameDefine.Define.Instance.AddClickEventListener (gameObject, onClickLinkGame);
	}

	void Start () {
	
	}
	public void initialize(string linkURL, string imageURL, string title)
	{
		m_strLinkURL = linkURL;
		m_strImageURL = imageURL;
		m_strTitle = title;

		Texture2D tex = null;
		if( GameDefine.Define.Instance.GetImageFromLocal("http://www.moregame-host.example/moregame/"+m_strImageURL, out tex) )
		{
			m_tex.mainTexture = tex;
		}
		else
		{
			StartCoroutine(onLoadImageURL("http://www.moregame-host.example/moregame/"+m_strImageURL));
		}


	}

	IEnumerator onLoadImageURL(string url)
	{
		// A 4x4 placeholder gives LoadImageIntoTexture a texture to fill, and it stays in place if
		// the download fails. The loop body runs only once, ending at yield break.
		m_tex.mainTexture = new Texture2D(4,4, TextureFormat.RGBA32, false);
		while(true)
		{
			WWW www = new WWW(url);
			yield return www;
			if( www.error == null )
			{
				www.LoadImageIntoTexture((Texture2D)m_tex.mainTexture);

				GameDefine.Define.Instance.SaveImageToLocal(url, (Texture2D)m_tex.mainTexture);
			}
			www.Dispose();
			yield break;
		}
	}
	
	private void onClickLinkGame(GameObject go)
	{
		GameDefine.Define.Instance.ConnectReviewPage_Android("com"+m_strLinkURL);
	}
}
