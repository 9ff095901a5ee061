using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using SimpleJSON;

public class UIPanelMoreGame : UIPanelBasic
{
	public UIGrid		m_grid = null;
	public UIPanelMoreGameContents m_contents = null;
	public GameObject m_BtnExit = null;

	static private List<GameDefine.iGameMoreInfo> _arrGameMoreInfos = new List<GameDefine.iGameMoreInfo>();

	private bool m_isLoaded;
	
	void Awake () 
	{
		m_isLoaded = false;
		GameDefine.Define.Instance.AddClickEventListener (m_BtnExit, onClickExit);
	}

	void Start () 
	{
	}
	
	public void Show()
	{
		if( _arrGameMoreInfos.Count == 0 )
		{
			int type = 0;
		#if UNITY_ANDROID
			type = 0;
		#elif UNITY_IOS
			type = 1;
		#endif
			GET("http://www.moregame-host.example/moregame/GameLinker.php?deviceType="+type);
		}
		else
		{
			m_isLoaded = true;
		}
	}

	void Update()
	{
		if( m_isLoaded )
		{
			m_isLoaded = false;

			if( _arrGameMoreInfos.Count > 0 )
			{
				SetChildContents();
			}
		}
	}

	void SetChildContents()
	{
		m_contents.gameObject.SetActive(true);

		for(int i = 0; i < _arrGameMoreInfos.Count; i++)
		{
			GameDefine.iGameMoreInfo info = _arrGameMoreInfos[i];

			GameObject go = Instantiate(m_contents.gameObject);
			go.name = "Content"+i.ToString ("D2");
			go.transform.parent = m_grid.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			
			UIPanelMoreGameContents panel = go.GetComponent<UIPanelMoreGameContents>();
			if( panel != null )
			{
				panel.initialize(info.AppID, info.ImageURL, info.Title);
			}
		}

		m_contents.gameObject.SetActive(false);

		m_grid.repositionNow = true;
	}

	public WWW GET(string url)
	{
		WWW www = new WWW(url);
		StartCoroutine(WaitForRequest(www));
		return www;
	}
	
	private IEnumerator WaitForRequest(WWW www)
	{
		yield return www;
		if (www.error == null)
		{
			string strJson = AESEncryption.AES_decrypt(www.text);

			var nd = JSON.Parse(strJson);
			for(int i = 0; i < nd.Count; i++)
			{
				int isServiceEnable = int.Parse((string)nd[i]["isServiceEnable"]);
				
				if( isServiceEnable > 0 )
				{
					string strName = nd[i]["Title"];
					
					if( "HomelessDevil" != strName )
					{
						GameDefine.iGameMoreInfo data = new GameDefine.iGameMoreInfo();
						data.AppID = nd[i]["AppID"];
						data.ImageURL = nd[i]["ImageURL"];
						data.Title = strName;
						_arrGameMoreInfos.Add( data );
					}
				}
			}
		}

		m_isLoaded = true;
	}
	
	private void onClickExit(GameObject go)
	{
		Destroy( gameObject );
	}
}
