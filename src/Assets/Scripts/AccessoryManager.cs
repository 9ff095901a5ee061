/*
 * Keeps the player's accessory inventory as a list of slots, where an itemID of 0 marks an empty
 * slot. At Start the list is filled with empty slots up to the inventory size, and per-grade stat
 * ranges are read from an encrypted XML resource into m_pointinfo. CreateItem rolls a new
 * accessory against those ranges and puts it in the first empty slot. SortItemSlot compacts the
 * list and remaps the 1-based equipped pendant and ring slot numbers kept in GameDefine.Define.
 * toJsonString and fromJsonString save and restore the whole list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class AccessoryManager : MonoBehaviour {

	private static AccessoryManager _instance;
	/// <summary>
	/// On first access this creates a GameObject that survives scene loads and carries the
	/// component; only this getter assigns _instance, because Awake leaves it alone.
	/// </summary>
	public static AccessoryManager Instance {get{
			
			if(_instance == null){
				GameObject obj = new GameObject("AccessoryManager");
				_instance = obj.AddComponent<AccessoryManager>();
				DontDestroyOnLoad(obj);
			}
			return _instance;
		}}

	/// <summary>
	/// One inventory slot: grade is the number of rolled buffs (0 when empty), buff[i] holds an
	/// eBuffType cast to int, and point[i] holds the value rolled for it.
	/// </summary>
	public class iAccessory {
		public int itemID;
		public AntiHackInt grade = new AntiHackInt(0);
		public int [] buff = new int[6];
		public AntiHackIntArray point = new AntiHackIntArray(6);

		/// <summary>
		/// Fills the pool of buff types that can be rolled; ColleagueLvAdd is offered only for neck
		/// items.
		/// </summary>
		void AddArrBuf(ref List<GameDefine.eBuffType> arrBuf, bool isNeck) {
			arrBuf.Add(GameDefine.eBuffType.Attack_Point);
			arrBuf.Add(GameDefine.eBuffType.Attack_Percent);
			arrBuf.Add(GameDefine.eBuffType.Health_Point);
			arrBuf.Add(GameDefine.eBuffType.Health_Percent);
			arrBuf.Add(GameDefine.eBuffType.Critical_Percent);
			arrBuf.Add(GameDefine.eBuffType.Critical_Damage);
			arrBuf.Add(GameDefine.eBuffType.Avoid_Percent);
			arrBuf.Add(GameDefine.eBuffType.ObtainGold_Percent);
			arrBuf.Add(GameDefine.eBuffType.AttackSpeed);
			arrBuf.Add(GameDefine.eBuffType.HealthRegen);
			if(isNeck)
				arrBuf.Add(GameDefine.eBuffType.ColleagueLvAdd);
		}

		/// <summary>
		/// nGrade must be 1 to 6, since it indexes info at nGrade - 1 and fills that many of the
		/// six buff slots. Each pick is removed from the pool, so one accessory never rolls the
		/// same buff type twice.
		/// </summary>
		public void Create(int nGrade, bool isNeck, iGradePoint[] info) {

			grade.Int = nGrade;
			iGradePoint gradeInfo = info[nGrade - 1];
			List<GameDefine.eBuffType> arrBuf = new List<GameDefine.eBuffType>();
			AddArrBuf(ref arrBuf, isNeck);
			for(int i=0; i < grade.Int; i++){
				// Unity's integer Random.Range excludes its upper bound, so each max from the
				// grade table is never itself rolled.
				int nRndType = Random.Range(0, arrBuf.Count);
				buff[i] = (int)arrBuf[nRndType];
				arrBuf.RemoveAt(nRndType);

				switch((GameDefine.eBuffType)buff[i]){
				case GameDefine.eBuffType.Attack_Point :
					point.SetAt(i, Random.Range(gradeInfo.minAttackPowerPoint, gradeInfo.maxAttackPowerPoint));
					break;
				case GameDefine.eBuffType.Attack_Percent :
					point.SetAt(i, Random.Range(gradeInfo.minAttackPowerPercent, gradeInfo.maxAttackPowerPercent));
					break;
				case GameDefine.eBuffType.Health_Point :
					point.SetAt(i, Random.Range(gradeInfo.minHealthPoint, gradeInfo.maxHealthPoint));
					break;
				case GameDefine.eBuffType.Health_Percent :
					point.SetAt(i, Random.Range(gradeInfo.minHealthPercent, gradeInfo.maxHealthPercent));
					break;
				case GameDefine.eBuffType.Critical_Percent : 
					point.SetAt(i, Random.Range(gradeInfo.minCriticalPoint, gradeInfo.maxCriticalPoint));
					break;
				case GameDefine.eBuffType.Critical_Damage :
					point.SetAt(i, Random.Range(gradeInfo.minCriticalDamage, gradeInfo.maxCriticalDamage));
					break;
				case GameDefine.eBuffType.Avoid_Percent :
					point.SetAt(i, Random.Range(gradeInfo.minAvoidPoint, gradeInfo.maxAvoidPoint));
					break;
				case GameDefine.eBuffType.ObtainGold_Percent :
					point.SetAt(i, Random.Range(gradeInfo.minEnemyGoldIncrease, gradeInfo.maxEnemyGoldIncrease));
					break;
				case GameDefine.eBuffType.AttackSpeed :
					point.SetAt(i, Random.Range(gradeInfo.minAttackSpeed, gradeInfo.maxAttackSpeed));
					break;
				case GameDefine.eBuffType.HealthRegen :
					point.SetAt(i, Random.Range(gradeInfo.minAutoHPRestore, gradeInfo.maxAutoHPRestore));
					break;
				case GameDefine.eBuffType.ColleagueLvAdd :
					// A grade without ArmyLvUP rolls this slot again: i-- cancels the loop's i++,
					// and since the type is already out of the pool the retry picks another one.
					if(gradeInfo.ArmyLvUP == 0){ i--;
					}else{
						point.SetAt(i, 1);
					}
					break;
				}
			}

			// itemID is set last because it depends on the rolled buffs, and a nonzero value is
			// what makes the slot count as occupied.
			SetItemID(isNeck);
		}

		/// <summary>
		/// Picks the ID from the first rolled buff; for grade 2 and up, two or more buffs from the
		/// attack, health or critical family override it, checked in that order. For example, buffs
		/// Health_Point, Attack_Point and Attack_Percent first give the health ID, then the attack
		/// pair replaces it.
		/// </summary>
		void SetItemID(bool isNeck) {
			switch((GameDefine.eBuffType)buff[0]){
				case GameDefine.eBuffType.Attack_Point :
				case GameDefine.eBuffType.Attack_Percent : 
				itemID = isNeck ? 26 : 13;
				break;

				case GameDefine.eBuffType.Health_Point :
				case GameDefine.eBuffType.Health_Percent : 
				itemID = isNeck ? 29 : 16;
				break;

				case GameDefine.eBuffType.Critical_Percent :
				case GameDefine.eBuffType.Critical_Damage : 
				itemID = isNeck ? 28 : 15;
				break;

				case GameDefine.eBuffType.Avoid_Percent : 
				itemID = isNeck ? 31 : 18;
				break;

				case GameDefine.eBuffType.ObtainGold_Percent : 
				itemID = isNeck ? 34 : 21;
				break;

				case GameDefine.eBuffType.AttackSpeed : 
				itemID = isNeck ? 27 : 14;
				break;

				case GameDefine.eBuffType.HealthRegen :
				itemID = isNeck ? 30 : 17;
				break;

				case GameDefine.eBuffType.ColleagueLvAdd : 
				itemID = isNeck ? 33 : 20;
				break;
			}

			int nGrade = grade.Int;
			if(nGrade > 1){
				int nCntAttack = 0;
				int nCntHealth = 0;
				int nCntCritical = 0;
				for(int i=0; i<nGrade; i++) {
					GameDefine.eBuffType bufType = (GameDefine.eBuffType)buff[i];
					if(bufType == GameDefine.eBuffType.Attack_Point 
						|| bufType == GameDefine.eBuffType.Attack_Percent){
						nCntAttack++;
					}else if(bufType == GameDefine.eBuffType.Health_Point
						|| bufType == GameDefine.eBuffType.Health_Percent) {
						nCntHealth++;
					}else if(bufType == GameDefine.eBuffType.Critical_Percent 
						|| bufType == GameDefine.eBuffType.Critical_Damage){
						nCntCritical++;
					}
				}
				
				if(nCntAttack >= 2){
					itemID = isNeck ? 35 : 22;
				}else if(nCntHealth >= 2){
					itemID = isNeck ? 37 : 24;
				}else if(nCntCritical >= 2){
					itemID = isNeck ? 36 : 23;
				}
			}
		}
	}

	/// <summary>
	/// Ranges for one grade as read from the XML; each min/max pair bounds Random.Range in Create,
	/// and a nonzero ArmyLvUP allows ColleagueLvAdd.
	/// </summary>
	public struct iGradePoint {
		public int Grade;
		public int minAttackSpeed;
		public int maxAttackSpeed;

		public int minAttackPowerPoint;
		public int maxAttackPowerPoint;
		public int minAttackPowerPercent;
		public int maxAttackPowerPercent;

		public int minCriticalPoint;
		public int maxCriticalPoint;
		public int minCriticalDamage;
		public int maxCriticalDamage;

		public int minHealthPoint;
		public int maxHealthPoint;
		public int minHealthPercent;
		public int maxHealthPercent;

		public int minAvoidPoint;
		public int maxAvoidPoint;

		public int minAutoHPRestore;
		public int maxAutoHPRestore;

		public int minEnemyGoldIncrease;
		public int maxEnemyGoldIncrease;

		public int ArmyLvUP;
	}

	private List<iAccessory> m_arrItems = new List<iAccessory>();

	public List<iAccessory> GetItems { get {
			return m_arrItems;
		}}

	/// <summary>
	/// Indexed by grade - 1 and filled in file order, so the Node elements must run from grade 1
	/// upward.
	/// </summary>
	iGradePoint[] m_pointinfo = new iGradePoint[6];
	void Awake () {

	}

	// Use this for initialization
	void Start () {

		// Builds empty slots only when nothing was loaded before Start, for example by
		// fromJsonString, so a restored inventory is kept.
		if(m_arrItems.Count == 0)
		{
			for(int i=0; i<GameDefine.Define._invenCount.Int; i++){
				iAccessory item = new iAccessory();
				m_arrItems.Add(item);
			}
		}

		LoadGradePointInfo();
	}

	/// <summary>
	/// True when no slot has itemID 0; an empty list also counts as full.
	/// </summary>
	public bool isBagFull() {
		bool result = true;
		for(int i=0; i<m_arrItems.Count; i++){
			if(m_arrItems[i].itemID == 0){
				result = false;
				break;
			}
		}

		return result;
	}
	/// <summary>
	/// Each Node start tag begins a fresh iGradePoint, and its end tag stores it in the next
	/// m_pointinfo entry; child elements in between fill fields by name. Without the resource,
	/// m_pointinfo keeps all-zero entries.
	/// </summary>
	void LoadGradePointInfo() {

		TextAsset text = Resources.Load<TextAsset>("Data/HLItemGrade");
		if(text != null){
			iGradePoint info = new iGradePoint();
			bool isStart = false;
			int grade = 0;

			string strXML = PushEncryptor.Decrypt(text.text);
			var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(strXML));
			XmlReader xmlreader = XmlReader.Create(stream);

			while(xmlreader.Read()) {
				if(xmlreader.Name == "Node") {
					if(xmlreader.NodeType == XmlNodeType.Element){
						isStart = true;
						info = new iGradePoint();
					} else if(xmlreader.NodeType == XmlNodeType.EndElement){
						isStart = false;
						m_pointinfo[grade++] = info;
					}
				}
				// After a child's start tag, Read() moves onto its text node, whose Value holds
				// the number or range.
				if(isStart && xmlreader.NodeType == XmlNodeType.Element){
					switch(xmlreader.Name){
						case "Grade":
						if(xmlreader.Read())
							info.Grade = System.Convert.ToInt32(xmlreader.Value);
						break;
					case "ArmyLvUP":
						if(xmlreader.Read())
							info.ArmyLvUP = System.Convert.ToInt32(xmlreader.Value);
						break;
						case "AttackSpeed":
						if(xmlreader.Read())
							ParserPointText(xmlreader.Value, ref info.minAttackSpeed, ref info.maxAttackSpeed);
						break;
						case "AttackPowerPoint":
						if(xmlreader.Read())
							ParserPointText(xmlreader.Value, ref info.minAttackPowerPoint, ref info.maxAttackPowerPoint);
						break;
						case "AttackPowerPercent":
						if(xmlreader.Read())
							ParserPointText(xmlreader.Value, ref info.minAttackPowerPercent, ref info.maxAttackPowerPercent);
						break;

						case "CriticalPoint":
						if(xmlreader.Read())
							ParserPointText(xmlreader.Value, ref info.minCriticalPoint, ref info.maxCriticalPoint);
						break;
						case "CriticalDamage":
						if(xmlreader.Read())
							ParserPointText(xmlreader.Value, ref info.minCriticalDamage, ref info.maxCriticalDamage);
						break;

						case "HealthPoint":
						if(xmlreader.Read())
							ParserPointText(xmlreader.Value, ref info.minHealthPoint, ref info.maxHealthPoint);
						break;
						case "HealthPercent":
						if(xmlreader.Read())
							ParserPointText(xmlreader.Value, ref info.minHealthPercent, ref info.maxHealthPercent);
						break;

						case "AvoidPoint":
						if(xmlreader.Read())
							ParserPointText(xmlreader.Value, ref info.minAvoidPoint, ref info.maxAvoidPoint);
						break;
						
						case "AutoHPRestore":
						if(xmlreader.Read())
							ParserPointText(xmlreader.Value, ref info.minAutoHPRestore, ref info.maxAutoHPRestore);
						break;
						
						case "EnemyGoldIncrease":
						if(xmlreader.Read())
							ParserPointText(xmlreader.Value, ref info.minEnemyGoldIncrease, ref info.maxEnemyGoldIncrease);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Parses a range such as "[5, 10]" into min 5 and max 10; text with fewer than two
	/// comma-separated parts leaves both unchanged.
	/// </summary>
	void ParserPointText(string strText, ref int min, ref int max) {
		strText = strText.Replace("[", string.Empty);
		strText = strText.Replace("]", string.Empty);
		strText = strText.Replace(" ", string.Empty);
		string [] arrTemp = strText.Split(',');
		if(arrTemp.Length < 2){
			return;
		}
		min = int.Parse(arrTemp[0]);
		max = int.Parse(arrTemp[1]);
	}

	/// <summary>
	/// Returns the slot index the new item went into and sets accessory to it, or returns -1 with
	/// accessory untouched, dropping the rolled item, when no slot is empty. The NewItem
	/// PlayerPrefs flag is keyed by that slot index.
	/// </summary>
	public int CreateItem (int grade, bool isNeck, ref iAccessory accessory) {

		iAccessory equip = new iAccessory();
		equip.Create(grade, isNeck, m_pointinfo);

		for(int i=0; i<m_arrItems.Count; i++){
			if(m_arrItems[i].itemID == 0){
				PlayerPrefs.SetInt("NewItem"+i, 1);
				accessory = m_arrItems[i] = equip;
				return i;
			}
		}

		return -1;
	}

	public int GetItemCount () {

		int nCount = 0;
		for(int i=0; i<m_arrItems.Count; i++){
			if(m_arrItems[i].itemID > 0){
				nCount++;
			}
		}

		return nCount;
	}

	/// <summary>
	/// Moves occupied slots to the front in order and pads with fresh empty items. Equipped pendant
	/// and ring are 1-based slot numbers, 0 for none: pendant 4 with only slots 0 and 3 occupied
	/// becomes 2, and a number pointing at an empty slot becomes 0.
	/// </summary>
	public void SortItemSlot () {

		int nOldPendant = GameDefine.Define._pendant.Int;
		int nOldRing = GameDefine.Define._ring.Int;
		int nNewPendant = 0;
		int nNewRing = 0;
		List<iAccessory> arrTemp = new List<iAccessory>();
		
		for(int i=0; i<m_arrItems.Count; i++){
			iAccessory emptyItem = new iAccessory();
			arrTemp.Add(emptyItem);
		}

		int nIndex = 0;
		int nArrayIndex = 0;
		for(; nIndex < m_arrItems.Count; nIndex++){
			iAccessory item = m_arrItems[nIndex];
			if(item.itemID > 0) {
				arrTemp[nArrayIndex++] = item;
				if(nIndex+1 == nOldPendant) {
					// nArrayIndex was already incremented, so it is the new 1-based slot number.
					nNewPendant = nArrayIndex;
				}
				else if(nIndex+1 == nOldRing) {
					nNewRing = nArrayIndex;
				}
			}
		}

		m_arrItems = arrTemp;
		GameDefine.Define._pendant.Int = nNewPendant;
		GameDefine.Define._ring.Int = nNewRing;
	}

	/// <summary>
	/// Zeroing grade and itemID marks the slot empty; buff and point keep their old values. Indices
	/// at or past the count are ignored.
	/// </summary>
	public void ResetItem (int index) {

		if(index < m_arrItems.Count) {
			iAccessory item = m_arrItems[index];
			item.grade.Int = 0;
			item.itemID = 0;
			m_arrItems[index] = item;
		}
	}

	/// <summary>
	/// indexPath is a 1-based slot number as stored for the equipped pendant or ring, and 0 returns
	/// 0; points of every buff entry equal to bufType are summed.
	/// </summary>
	public int GetItemBuffPoint (int indexPath, GameDefine.eBuffType bufType) {
		int nResult = 0;
		if(indexPath > 0) {
			iAccessory item = Instance.GetItem(indexPath - 1);
			for(int i=0; i<item.buff.Length; i++){
				if(item.buff[i] == (int)bufType){
					nResult += item.point.At(i);
				}
			}
		}
		return nResult;
	}

	public iAccessory GetItem (int index) {
		return m_arrItems[index];
	}

	/// <summary>
	/// Cost rises by 5 for every 5 slots above 15: 15 slots gives (0/5+1)*5+5 = 10, 20 gives 15,
	/// and 22 still gives 15 through integer division.
	/// </summary>
	public int	GetBagExtendCost() {
		int addBagSlotCount = GameDefine.Define._invenCount.Int - 15;
		
		int cost = ((addBagSlotCount / 5) + 1) * 5 + 5;
		return cost;
	}

	/// <summary>
	/// Each entry holds Grade, ItemID and the six-element Type and Point arrays, the shape
	/// fromJsonString reads back.
	/// </summary>
	public string toJsonString() {

		List<object> accessoryList = new List<object>();
		for(int i=0; i<m_arrItems.Count; i++){
			Dictionary<string, object> itemKey = new Dictionary<string, object>();
			itemKey.Add("Grade", m_arrItems[i].grade.Int);
			itemKey.Add("ItemID", m_arrItems[i].itemID);
			itemKey.Add("Type", m_arrItems[i].buff);
			itemKey.Add("Point", m_arrItems[i].point.ToIntArray());
			accessoryList.Add(itemKey);
		}
		Dictionary<string, object> root = new Dictionary<string, object>();
		root.Add("TotalCount", m_arrItems.Count);
		root.Add("Data", accessoryList);

		return MiniJSON.Json.Serialize(root);
	}

	/// <summary>
	/// Replaces the list with the saved slots, empty ones included; each item must carry six Type
	/// and Point values, and Convert.ToInt32 turns whatever numeric type MiniJSON produced into
	/// int.
	/// </summary>
	public void fromJsonString(string strJson) {
		
		m_arrItems.Clear();
		
		Dictionary<string, object> root = MiniJSON.Json.Deserialize(strJson) as Dictionary<string, object>;
		int totalCount = System.Convert.ToInt32(root["TotalCount"]);
		List<object> arrItems = (List<object>)root["Data"];
		for(int i=0; i<totalCount; i++){
			Dictionary<string, object> itemKey = arrItems[i] as Dictionary<string, object>;
			
			iAccessory item = new iAccessory();
			item.grade.Int = System.Convert.ToInt32(itemKey["Grade"]);
			item.itemID = System.Convert.ToInt32(itemKey["ItemID"]);
			
			List<object> buf = (List<object>)itemKey["Type"];
			List<object> point = (List<object>)itemKey["Point"];
			
			for(int j=0; j<6; j++){
				item.buff[j] = System.Convert.ToInt32(buf[j]);
				item.point.SetAt(j, System.Convert.ToInt32(point[j]));
			}
			
			m_arrItems.Add(item);
			
		}
	}
}
