/*
 * Builds a list of panel entries under an NGUI grid, with one panel kind for each content type:
 * quest, evolution, ability, colleague or shop. Start calls initializeList once. For most types it
 * clones a template child per data record; for evolution it takes panels already in the scene.
 * Each entry is recorded in m_arrList, and OnEnable re-initializes every recorded entry. The Add,
 * Remove and Clear methods change m_arrList and the grid children together, and each one sets the
 * grid to reposition.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIPanelMainList : MonoBehaviour 
{
	[SerializeField]
	private UIGrid m_grid = null;
	[SerializeField]
	private GameObject m_obListChild= null;
	[SerializeField]
	private UIPanelContentColleague m_teamEditor = null;
	
	[SerializeField]
	private UIPanelMain.eContentsType m_type = UIPanelMain.eContentsType.Quest;
	
	/// <summary>
	/// Entries are kept in grid order, and each one is expected to carry the component that matches
	/// m_type, because every loop fetches that component through GetComponent.
	/// </summary>
	private List<GameObject> m_arrList = new List<GameObject>();
	
	void Awake () 
	{
	}
	
	void Start () 
	{
		//Load 부분
		initializeList();
	}
	/// <summary>
	/// Unity calls OnEnable before Start, so on the first enable m_arrList is still empty and only
	/// the colleague case does any work, through initializeHead; on later enables each existing
	/// entry is refreshed.
	/// </summary>
	void OnEnable()
	{
		switch(m_type)
		{

		case UIPanelMain.eContentsType.Quest:

			foreach(GameObject go in m_arrList)
			{
				UIPanelContentQuest child = go.GetComponent<UIPanelContentQuest>();
				child.initialize();
			}
			
			break;
		case UIPanelMain.eContentsType.Evolution:
			
			// Once the list has entries, it is expected to hold at least four evolution panels,
			// since indices 0 to 3 are read directly.
			if( m_arrList.Count > 0 )
			{
				
				m_arrList[0].GetComponent<UIPanelContentEvolution>().initialize();
				m_arrList[1].GetComponent<UIPanelContentEvolution>().initialize();
				m_arrList[2].GetComponent<UIPanelContentEvolution>().initialize();
				m_arrList[3].GetComponent<UIPanelContentEvolution>().initialize();
			}
			break;
		case UIPanelMain.eContentsType.Abillity:
			foreach(GameObject go in m_arrList)
			{
				UIPanelContentAbility child = go.GetComponent<UIPanelContentAbility>();
				child.initialize();
			}
			break;
		case UIPanelMain.eContentsType.Colleague:
			m_teamEditor.initializeHead();
			foreach(GameObject go in m_arrList)
			{
				UIPanelContentColleague child = go.GetComponent<UIPanelContentColleague>();
				child.initialize();
			}
			
			break;
		case UIPanelMain.eContentsType.Shop:
			foreach(GameObject go in m_arrList)
			{
				UIPanelContentShop child = go.GetComponent<UIPanelContentShop>();
				child.initialize();
			}
			
			break;
		}
		
	}
	
	public void initializeList()
	{
		switch(m_type)
		{
		case UIPanelMain.eContentsType.Quest:
			
			UIPanelMain panelMain = GameRuns.Instance.m_panelMain;
			
			for(int i = 0; i < panelMain.CurrentQuest.Count; i++)
			{
				GameObject go = CreateChildPrefabs(m_obListChild, i);
				UIPanelContentQuest childContent = go.GetComponent<UIPanelContentQuest>();
				childContent.initialize(panelMain.CurrentQuest[i].idnr);
				m_arrList.Add(go);
			}
			// The template is hidden after cloning so it does not show as a grid row itself;
			// CreateChildPrefabs activates each clone, so later Add calls can still clone the
			// inactive template.
			m_obListChild.SetActive(false);
			
			break;
		case UIPanelMain.eContentsType.Evolution:
			
			// Evolution entries are not cloned: active UIPanelContentEvolution objects already in
			// the scene are found and taken over.
			UIPanelContentEvolution[] panels = FindObjectsOfType(typeof(UIPanelContentEvolution)) as UIPanelContentEvolution[];
			
			foreach(UIPanelContentEvolution content in panels)
			{
				content.initialize();
				m_arrList.Add(content.gameObject);
			}
			
			break;
		case UIPanelMain.eContentsType.Abillity:

			for(int i = 0; i < StaticData.AbilityData.Instance.GetArrAbility.Count; i++)
			{

				GameObject go = CreateChildPrefabs(m_obListChild, i);
				UIPanelContentAbility childContent = go.GetComponent<UIPanelContentAbility>();
				childContent.initialize( StaticData.AbilityData.Instance.GetArrAbility[i] );
				m_arrList.Add(go);
			}
			m_obListChild.SetActive(false);
			break;
		case UIPanelMain.eContentsType.Colleague:

			m_teamEditor.gameObject.SetActive(true);
			m_teamEditor.initializeHead();

			for(int i = 0; i < GameDefine.Define._armyLv.GetSize(); i++)
			{
				int lv = GameDefine.Define._armyLv.At(i);

				if( lv > 0 )
				{
					// Colleague rows are named from 1 (i+1) while the data is read from 0, and
					// only slots with an army level above zero get a row; for example, if _armyLv
					// is {2,0,1}, rows 001 and 003 are created.
					GameObject go = CreateChildPrefabs(m_obListChild, i+1);
					UIPanelContentColleague childContent = go.GetComponent<UIPanelContentColleague>();
					childContent.initialize( StaticData.ColleagueData.Instance.GetArrColleague[i] );
					m_arrList.Add(go);
				}
			}

			m_obListChild.SetActive(false);
			break;
		case UIPanelMain.eContentsType.Shop:

			for(int i = 0; i < StaticData.ShopData.Instance.GetArrShop.Count; i++)
			{
				
				GameObject go = CreateChildPrefabs(m_obListChild, i);
				UIPanelContentShop childContent = go.GetComponent<UIPanelContentShop>();
				childContent.initialize( StaticData.ShopData.Instance.GetArrShop[i] );
				m_arrList.Add(go);
			}
			m_obListChild.SetActive(false);
			break;
		}
		m_grid.repositionNow = true;
	}

	private GameObject CreateChildPrefabs(GameObject source, int index)
	{
		GameObject newGo = Instantiate(source);
		newGo.SetActive(true);
		// Zero-padded three-digit name, for example index 7 becomes 007.
		newGo.name = index.ToString ("D3");
		
		newGo.transform.parent = m_grid.transform;
		newGo.transform.localScale = Vector3.one;
		newGo.transform.localPosition = Vector3.zero;
		
		return newGo;
	}

	public void AddContentSummonArmy(int idnr)
	{

		// idnr counts from 1, as in initializeList: idnr 3 gives a row named 003 bound to
		// GetArrColleague[2].
		GameObject go = CreateChildPrefabs(m_obListChild, idnr);
		UIPanelContentColleague childContent = go.GetComponent<UIPanelContentColleague>();
		childContent.initialize( StaticData.ColleagueData.Instance.GetArrColleague[idnr-1] );
		m_arrList.Add(go);
		
		m_grid.repositionNow = true;
	}

	public void AddContentQuest(GameDefine.iMission mission)
	{
		UIPanelMain panelMain = GameRuns.Instance.m_panelMain;

		GameObject go = CreateChildPrefabs(m_obListChild, panelMain.CurrentQuest.Count);
		UIPanelContentQuest childContent = go.GetComponent<UIPanelContentQuest>();
		childContent.initialize(mission.idnr);
		m_arrList.Add(go);

		m_grid.repositionNow = true;
	}
	
	public void RemoveContentQuest(int idnr)
	{
		for(int i = 0; i < m_arrList.Count; i++)
		{
			UIPanelContentQuest child = m_arrList[i].GetComponent<UIPanelContentQuest>();

			// Only the first entry with a matching Idnr is removed; Destroy takes effect at the
			// end of the frame, but RemoveAt drops the entry from the list at once.
			if( child.Idnr == idnr )
			{
				Destroy( child.gameObject );
				m_arrList.RemoveAt(i);
				break;
			}
		}

		
		m_grid.repositionNow = true;
	}

	public void SetTeamEditorPortrait(int i, Texture tex)
	{
		m_teamEditor.SetTeamIcon(i, tex);
	}

	public void Clear()
	{
		for(int i = 0; i < m_arrList.Count; i++)
		{
			Destroy(m_arrList[i].gameObject);
		}
		// Destroy only takes effect at the end of the frame, so the list is emptied now, and calls
		// made in the meantime do not see the entries being destroyed.
		m_arrList.Clear();
		m_grid.repositionNow = true;
	}
}
