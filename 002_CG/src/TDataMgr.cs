/*
 * Holds the game's static data tables and the player's progress, and sits between the rest of the
 * game and the XML files that store them. LoadAllData must run first. It reads the stage, item and
 * achievement tables from Resources, counts stages per class, and then loads or creates the player
 * save from the persistent data folder. All tables and the save live in static fields, so every
 * instance shares them. The other methods read or change the in-memory save: stages, items, the
 * bag, bonus and achievement counters. Those changes reach disk through SavePlayerSave, which runs
 * from the record methods, ClearPlayerSave and OnDestroy.
 */
using UnityEngine;
using System;
using System.IO;
using Com.CG.PirateQuest;

public class TDataMgr : MonoBehaviour {
	/// <summary>
	/// Per-class stage counts, where slot i holds class i+1. LoadAllData allocates it, so calls
	/// that read it before LoadAllData fail.
	/// </summary>
	private static ClassInfoEx[] FClassInfoEx;
	
	private static StageInfoAry StageData=StageInfoAry.zero;
	public static ItemInfoAry ItemData=ItemInfoAry.zero;
	
	
	
	private static PlayerSaveInfo PSave=PlayerSaveInfo.zero;
	private static AchievementGoalAry AchData=new AchievementGoalAry();
	/// <summary>
	/// Writes the in-memory save to disk when this component is destroyed. Changes such as
	/// MakeAppraised, which do not save by themselves, are kept this way.
	/// </summary>
	void OnDestroy(){
		SavePlayerSave();
	}
	
	/// <summary>
	/// The order matters. The class array is zeroed before InitClassInfoEx adds to it, and stages
	/// are loaded before they are counted. Items are loaded before the player save, because
	/// UnlockNeededItem looks up item prices.
	/// </summary>
	public void LoadAllData(){
		
		FClassInfoEx=new ClassInfoEx[GConst.MaxClass];
		for(int i=0;i<GConst.MaxClass;i++){
			FClassInfoEx[i]=ClassInfoEx.zero;
		}
		
		LoadStageData();
		InitClassInfoEx();
		LoadItemData();
		LoadAchievement();
		LoadPlayerSave();	
	}
	private void LoadStageData(){
		TextAsset TextAssetFile=Resources.Load("Data/StageData") as TextAsset;
		if(!TextAssetFile ){
			return ;
		}
		// The table is reset to its zero template and the loaded entries are copied in by
		// position. The loop runs over the loaded count, so the template must have at least as
		// many slots as the file has entries.
		StageData=StageInfoAry.zero;
		StageInfoAry tmpStageData=XmlSaveLoad<StageInfoAry>.LoadStackXml(TextAssetFile);
		for(int i=0;i<tmpStageData.Data.Length;i++){
			StageData.Data[i] = tmpStageData.Data[i];
			
		}
		Debug.Log("Load StageData Success.Count: "+StageData.Data.Length);
	}
	private void SaveStageData(){
		// Writes to the XML under the project's Resources folder that LoadStageData reads as
		// "Data/StageData".
		XmlSaveLoad<StageInfoAry>.SaveStackXML(Application.dataPath+"/Resources/Data/StageData.xml",StageData);
	}
	private void ListStageData(){
		for(int i=0;i<StageData.Data.Length;i++){
			// Entries with Scene 0 are empty slots and are left out of the listing.
			if(StageData.Data[i].Scene==0){
				continue;
			}
			Debug.Log(
			StageData.Data[i].Class+" - "+
			StageData.Data[i].Stage+" :"+
			StageData.Data[i].SizeRow+
			" X "+StageData.Data[i].SizeColumn+
			"\nCorss:"+StageData.Data[i].NumCross+
			" Straight: "+StageData.Data[i].NumStraight+
			" Curve: "+StageData.Data[i].NumCurve
			);
		}
	}
	/// <summary>
	/// Counts are only added to, never reset here, so they are right only because LoadAllData
	/// zeroes the array first. Example: a stage with Class 2 adds one to FClassInfoEx[1].
	/// </summary>
	private void InitClassInfoEx(){
		for(int i=0;i<GConst.MaxClass;i++){
			for(int j=0;j<StageData.Data.Length;j++){
				if(StageData.Data[j].Class!=(i+1)){
					continue;
				}
				FClassInfoEx[i].StageCount++;
			}
		}
	}
	public int GetAllStageCount(){
		int tmpCount=0;
		for(int i=0;i<StageData.Data.Length;i++){
			// Entries with ID 0 are unused template slots and are not counted.
			if(StageData.Data[i].ID==0){
				continue;
			}
			
			tmpCount++;
		}
		return tmpCount;
	}
	public int GetStageCountFormClass(int aClass){
		// Class numbers start at 1. Class 0, negative classes and classes past the array all give
		// 0.
		int tmpClass=aClass-1;
		
		if(tmpClass<0){
			return 0;
		}
		if(tmpClass>=FClassInfoEx.Length){
			return 0;
		}
		return FClassInfoEx[tmpClass].StageCount;
		
	}
	public int GetSceneIndex(int stageID){
		
		if(stageID<0){
			return -1;
		}
		for(int i=0;i<StageData.Data.Length;i++){
			if(StageData.Data[i].ID==stageID){
				// Scene numbers start at 1, so Scene 1 gives index 0, and an unknown ID gives -1.
				return StageData.Data[i].Scene-1;
			}
		}
		return -1;
	}
	public int GetClass(int stageID){
		
		if(stageID<0){
			return -1;
		}
		for(int i=0;i<StageData.Data.Length;i++){
			if(StageData.Data[i].ID==stageID){
				return StageData.Data[i].Class;
			}
		}
		return -1;
	}
	public bool GetOneStageInfo(int aID,out StageInfo aStageInfo){
		
		aStageInfo=StageInfo.zero;
		
		if(aID<0){
			return false;
		}
		for(int i=0;i<StageData.Data.Length;i++){
			if(StageData.Data[i].ID==aID){
				// A matching entry with Scene 0 counts as absent. aStageInfo then stays at its
				// zero value.
				if(StageData.Data[i].Scene==0){
					return false;
				}
				aStageInfo=StageData.Data[i];
				return true;
			}
		}
		
		return false;
		
	}
	/// <summary>
	/// Matches on class and stage number, not on ID, and returns the zero StageInfo when nothing
	/// matches.
	/// </summary>
	public StageInfo GetOneStageInfo(int aClass,int aStage){
		
		for(int i=0;i<StageData.Data.Length;i++){
			if(StageData.Data[i].Class==aClass && StageData.Data[i].Stage==aStage){
				return StageData.Data[i];
			}
		}
		
		return StageInfo.zero;
		
	}
	public int FindFirstStageFormClass(int aClass){
		return FindStageIDFormClassAndStage(aClass,1);
	}
	public int FindStageIDFormClassAndStage(int aClass,int aStage){
		for(int i=0;i<StageData.Data.Length;i++){
			if(StageData.Data[i].Class==aClass && StageData.Data[i].Stage==aStage){
				return StageData.Data[i].ID;
			}
		}
		return -1;
	}
	
	public void LoadAchievement(){
		TextAsset TextAssetFile=Resources.Load("Data/AchData") as TextAsset;
		
		if(!TextAssetFile ){
			return ;
		}
		AchData=XmlSaveLoad<AchievementGoalAry>.LoadStackXml(TextAssetFile);
		Debug.Log("Load Achievement Success.Count: "+AchData.Data.Length);
	}
	public void SaveAchievement(){
		XmlSaveLoad<AchievementGoalAry>.SaveStackXML(Application.dataPath+"/Resources/Data/AchData.xml",AchData);
		
	}
	
	private void LoadItemData(){
		TextAsset TextAssetFile=Resources.Load("Data/ItemData") as TextAsset;
		
		if(!TextAssetFile ){
			return ;
		}
		ItemData=XmlSaveLoad<ItemInfoAry>.LoadStackXml(TextAssetFile);
		Debug.Log("Load Item Success.Count: "+ItemData.Data.Length);
	}
	private void SaveItemData(){
		XmlSaveLoad<ItemInfoAry>.SaveStackXML(Application.dataPath+"/Resources/Data/ItemData.xml",ItemData);
		
	}
	/// <summary>
	/// Looks up by array position, unlike FindItemDataInfo, which looks up by item ID.
	/// </summary>
	public ItemInfo GetItemInfo(int aIdx){
		if( aIdx<0 ){
			return ItemInfo.zero;
		}
		if( aIdx>=ItemData.Data.Length ){
			return ItemInfo.zero;
		}
		
		return ItemData.Data[aIdx];
		
	}
	public int GetItemCount(){
		return ItemData.Data.Length;
	}
	public int FindItemData(int aID){
		for(int i=0;i<ItemData.Data.Length;i++){
			if(ItemData.Data[i].ID==aID){
				return i;
			}
		}
		return -1;
	}
	public ItemInfo FindItemDataInfo(int aID){
		int tmpIdx=FindItemData(aID);
		
		if(tmpIdx<0){
			return ItemInfo.zero;
		}
		return ItemData.Data[tmpIdx];
		
	}
	private void LoadPlayerSave(){
		string tmpPath=Application.persistentDataPath+"/PS.xml";
		Debug.Log(tmpPath);
		try{
			if(File.Exists(tmpPath))
			{
				PlayerSaveInfo tmpPSave=XmlSaveLoad<PlayerSaveInfo>.LoadStackXml(tmpPath);
				
				
				// Fields are copied into the existing PSave rather than replacing it, so the
				// arrays keep the template's lengths.
				PSave.UseSound=tmpPSave.UseSound;
				PSave.UseEffect=tmpPSave.UseEffect;
				PSave.Bonus=tmpPSave.Bonus;
				// The saved arrays are copied element by element into the zeroed template. Entries
				// the file lacks stay at their zero defaults, and entries past the template's
				// length are left out.
				for(int i=0;i<Mathf.Min(tmpPSave.Stage.Length,PSave.Stage.Length);i++){
					PSave.Stage[i]=tmpPSave.Stage[i];
				}
				for(int i=0;i<Mathf.Min(tmpPSave.Item.Length,PSave.Item.Length);i++){
					PSave.Item[i]=tmpPSave.Item[i];
				}
				for(int i=0;i<Mathf.Min(tmpPSave.UseItem.Length,PSave.UseItem.Length);i++){
					PSave.UseItem[i]=tmpPSave.UseItem[i];
				}
				PSave.Achievement=tmpPSave.Achievement;
				PSave.IsAppraised=tmpPSave.IsAppraised;
				PSave.IsTeachedEquip=tmpPSave.IsTeachedEquip;
				// Runs on loaded saves too, so the needed items are in the player's list even when
				// the file lacks them.
				UnlockNeededItem();
				Debug.Log("Load PlayerSave Success");
			}
			else
			{
				PSave=PlayerSaveInfo.zero;
				UnlockNeededItem();
				// UnlockNeededItem must run first. SetPlayerItem refuses items that are not yet in
				// the player's list and unlocked.
				SetFirstItem();
				Debug.Log("Create PlayerSave Success");
			}
		}
		catch(Exception tmpE){
			// Any read or parse failure starts a fresh save, as a missing file does. The next save
			// then overwrites the file.
			PSave=PlayerSaveInfo.zero;
			UnlockNeededItem();
			SetFirstItem();
			Debug.Log(tmpE.Message);
		}
		
	}
	public void SavePlayerSave(){
		try{
			Debug.Log(Application.persistentDataPath+"/PS.xml");
			XmlSaveLoad<PlayerSaveInfo>.SaveStackXML(Application.persistentDataPath+"/PS.xml",PSave);
			
			Debug.Log("Save PlayerSave Success");
		}
		catch(Exception tmpE){
			// A failed write is only logged. The in-memory save stays as it was.
			Debug.Log(tmpE.Message);
		}
	}

	
	
	// 清除遊戲記錄
	public void ClearPlayerSave(){
		PSave=PlayerSaveInfo.zero;
		UnlockNeededItem();
		SetFirstItem();
		// Saved at once, so the wiped state replaces the file on disk.
		SavePlayerSave();
	}
	
	
	// 遊戲結算計算
	public void CalculateStage(int stageID,byte aKey,int secTime,out int aScore,out byte aStar){
		StageInfo stageInfo=StageInfo.zero;
		if(!GetOneStageInfo(stageID,out stageInfo)){
			
			aScore=0;
			aStar=0;
			return ;
		}
		
		// Example: aKey 3 and secTime 20 give 300 + 200 = 500. With StarScore {400, 600, 800} only
		// the first threshold is met, so aStar is 1. An unknown stage or a stage with Scene 0
		// gives 0 and 0.
		aScore=aKey*100+secTime*10;
		aStar=0;
		for(int i=0;i<GConst.MaxStageStar;i++){
			if(aScore>=stageInfo.StarScore[i]){
				aStar++;
			}
		}
	}
	/// <summary>
	/// Stage and bonus are written before CheckAchievementProcess, because the Star and Bonus
	/// achievement kinds read them.
	/// </summary>
	public void SaveCurrentRecord(int tmpBouns,int stageID,PlayerStage stageInfo,PlayerItem[] aPItem){
		SetPlayerStage(stageID,stageInfo);
		if(tmpBouns<0){
			tmpBouns=0;
		}
		
		// The plain bonus is clamped to 9999 and masked as PlayerBonus unmasks it on read.
		SetPlayerBonus(tmpBouns);
		
		// Each passed item replaces the player's entry with the same ID whole. IDs not in the
		// player's list are skipped.
		for(int i=0;i<aPItem.Length;i++){
			int tmpIdx=FindPlayerItem(aPItem[i].ID);
			if(tmpIdx<0){
				continue;
			}
			PSave.Item[tmpIdx]=aPItem[i];
			
		}
		CheckAchievementProcess();
		
		SavePlayerSave();
	}
	// 遊戲結算成功
	public void SaveCurrentRecord(int stageID,PlayerStage stageInfo){
		
		
		SetPlayerStage(stageID,stageInfo);
		CheckAchievementProcess();
		
		SavePlayerSave();
	}
	// 遊戲結算失敗
	public void SaveLoseRecord(){
		
		// A lost stage changes no record. It only writes whatever counters and items were changed
		// during play.
		SavePlayerSave();
	}
	public bool PlayerUseSound{
		get{
			return PSave.UseSound;
		}
		set{
			SetSoundSwitch(value);
		}
	}
	public bool PlayerUseEffect{
		get{
			return PSave.UseEffect;
		}
		set{
			SetEffectSwitch(value);
		}
	}
	/// <summary>
	/// The flag is stored even when no MainMgr exists. Only the live audio update is skipped.
	/// </summary>
	private void SetSoundSwitch(bool isUse){
		PSave.UseSound=isUse;
		if(!Main.MainMgr){
			return ;
		}
		Main.MainMgr.MusicSwitch(isUse);
	}
	private void SetEffectSwitch(bool isUse){
		PSave.UseEffect=isUse;
		if(!Main.MainMgr){
			return ;
		}
		if(!Main.MainMgr.GameMgr){
			return ;
		}
		Main.MainMgr.GameMgr.EffectSwitch(isUse);
	}
	
	
	/// <summary>
	/// Adds up to MaxStack. Example: Count 3, val 5 and MaxStack 5 give 5. Locked items, items not
	/// in the player's list, and stacks already full return false.
	/// </summary>
	public bool AddPlayerItem(int aID,byte val){
		if(val<=0){
			return false;
		}
		int tmpIdx=FindItemData(aID);
		
		if(tmpIdx<0){
			return false;
		}
		
		int tmpPIdx=FindPlayerItem(aID);
		
		if(tmpPIdx<0){
			return false;
		}
		if(!PSave.Item[tmpPIdx].Unlock){
			return false;
		}
		
		
		if( PSave.Item[tmpPIdx].Count==ItemData.Data[tmpIdx].MaxStack){
			
			
			return false;
		}
		
		// The sum is computed as int before Min, so the byte cast gets a value no larger than
		// MaxStack.
		PSave.Item[tmpPIdx].Count=(byte)Mathf.Min( PSave.Item[tmpPIdx].Count+val,ItemData.Data[tmpIdx].MaxStack);
		
		return true;
		
	}
	public bool SetPlayerItem(int aID,byte val){
		if(val<=0){
			return false;
		}
		int tmpIdx=FindItemData(aID);
		
		if(tmpIdx<0){
			return false;
		}
		
		int tmpPIdx=FindPlayerItem(aID);
		
		if(tmpPIdx<0){
			return false;
		}
		if(!PSave.Item[tmpPIdx].Unlock){
			return false;
		}
		
		if( PSave.Item[tmpPIdx].Count==ItemData.Data[tmpIdx].MaxStack){
			return false;
		}
		
		// Replaces the count instead of adding to it, but still refuses a stack that is already at
		// MaxStack.
		PSave.Item[tmpPIdx].Count=(byte)Mathf.Min( val,ItemData.Data[tmpIdx].MaxStack);
		
		return true;
		
	}
	public bool SubPlayerItem(int aID,byte val){
		if(val<=0){
			return false;
		}
		int tmpIdx=FindItemData(aID);
		if(tmpIdx<0){
			return false;
		}
		
		int tmpPIdx=FindPlayerItem(aID);
		if(tmpPIdx<0){
			return false;
		}
		if(!PSave.Item[tmpPIdx].Unlock){
			return false;
		}
		
		
		if( PSave.Item[tmpPIdx].Count==0){
			
			return false;
		}
		
		// The subtraction happens in int and is floored at 0. Example: Count 2 and val 5 leave 0,
		// and the call still returns true.
		PSave.Item[tmpPIdx].Count=(byte)Mathf.Max( PSave.Item[tmpPIdx].Count-val,0);
		return true;
		
	}
		
	public void UnlockAllPlayerItem(){
		UnlockPlayerItem(16);
		UnlockPlayerItem(17);
		UnlockPlayerItem(18);
		
		UnlockPlayerItem(19);
		UnlockPlayerItem(20);
		UnlockPlayerItem(21);
		UnlockPlayerItem(22);
		
		UnlockPlayerItem(23);
		
	}
	public void UnlockNeededItem(){
		UnlockPlayerItem(19);
		UnlockPlayerItem(22);
		UnlockPlayerItem(23);
	}
	public void SetFirstItem(){
		SetPlayerItem(19,1);
		SetPlayerItem(22,1);
		SetPlayerItem(23,1);
	}
	/// <summary>
	/// Returns true when the item is already in the player's list. Otherwise it fills the first
	/// slot with ID 0 and returns false when none is free.
	/// </summary>
	public bool UnlockPlayerItem(int aID){
		if(aID<=0){
			return false;
		}
		
		int tmpIdx=FindItemData(aID);
		
		if(tmpIdx<0){
			return false;
		}
		
		// 不是商店販賣
		if(ItemData.Data[tmpIdx].Price<=0){
			return false;
		}
		
		int tmpPIdx=FindPlayerItem(aID);
		
		if(tmpPIdx>=0){
			return true;
		}
		int tmpEmptyIdx=FindEmptyPlayerItem();
		if(tmpEmptyIdx<0){
			return false;
		}
		PSave.Item[tmpEmptyIdx]=PlayerItem.UnlockItem(aID);
		return true;
	}
	public int FindEmptyPlayerItem(){
		// A slot whose ID is 0 counts as empty.
		for(int i=0;i<GConst.MaxPlayerItem;i++){
			if(PSave.Item[i].ID==0){
				return i;
			}
		}
		return -1;
	}
	
	public int FindPlayerItem(int aID){
		for(int i=0;i<GConst.MaxPlayerItem;i++){
			if(PSave.Item[i].ID==aID){
				return i;
			}
		}
		return -1;
	}
	public PlayerItem FindPlayerItemInfo(int aID){
		for(int i=0;i<GConst.MaxPlayerItem;i++){
			if(PSave.Item[i].ID==aID){
				return PSave.Item[i];
			}
		}
		return PlayerItem.zero;
	}
	public PlayerItem GetPlayerItemInfoByIndex(int aIdx){
		if(aIdx <0){
			return PlayerItem.zero;
		}
		if(aIdx>=PSave.Item.Length){
			return PlayerItem.zero;
		}
		return PSave.Item[aIdx];
	}
	public int GetPlayerUnlockItemCount(){
		int tmpC=0;
		for(int i=0;i<GConst.MaxPlayerItem;i++){
			if(PSave.Item[i].ID==0){
				continue;
			}
			if(!PSave.Item[i].Unlock){
				continue;
			}
			
			tmpC++;
		}
		return tmpC;
	}
	
	/// <summary>
	/// The bag holds item IDs, and 0 marks an empty slot. An ID is added at most once and only if
	/// the player has that item unlocked.
	/// </summary>
	public bool AddItemToPlayerBag(int aID){
		if(IsItemInBag(aID)){
			return false;
		}
		
		int idx=FindEmptyInPlayerBag();
		
		if(idx<0){
			return false;
		}
		PlayerItem tmpPI=FindPlayerItemInfo(aID);
		if(tmpPI.ID==0){
			return false;
		}
		if(!tmpPI.Unlock){
			return false;
		}
		
		PSave.UseItem[idx]=aID;
		
		return true;
	}
	public bool DelItemFormPlayerBag(int aID){
		int idx=FindItemFormPlayerBag(aID);
		
		if(idx<0){
			return false;
		}
		PSave.UseItem[idx]=0;
		return true;
	}
	
	public int GetPlayerBagItemCount(int aIdx){
		int tmpAID=GetPlayerBagItemIDFormIndex(aIdx);
		if(tmpAID<=0){
			return 0;
		}
		
		// The count comes from the player's item list. A bag ID that is missing from that list
		// gives 0.
		return FindPlayerItemInfo(PSave.UseItem[aIdx]).Count;
	}
	public PlayerItem GetPlayerBagItemInfo(int aIdx){
		int tmpAID=GetPlayerBagItemIDFormIndex(aIdx);
		if(tmpAID<=0){
			return PlayerItem.zero;
		}
		
		return FindPlayerItemInfo(PSave.UseItem[aIdx]);
	}
	
	public int GetPlayerBagItemIDFormIndex(int aIdx){
		if(aIdx<0){
			return 0;
		}
		if(aIdx>=GConst.MaxPlayerBagItem){
			return 0;
		}
		
		return PSave.UseItem[aIdx];
	}
	public bool IsItemInBag(int aID){
		for(int i=0;i<GConst.MaxPlayerBagItem;i++){
			if(PSave.UseItem[i]==aID){
				return true;
			}
		}
		return false;
	}
	public int FindItemFormPlayerBag(int aID){
		for(int i=0;i<GConst.MaxPlayerBagItem;i++){
			if(PSave.UseItem[i]==aID){
				return i;
			}
		}
		return -1;
	}
	/// <summary>
	/// With chkNum false, an item in the bag counts as usable even at count 0.
	/// </summary>
	public bool CanUseItemInBag(int aID,bool chkNum){
		int idx=FindItemFormPlayerBag(aID);
		
		if(idx==-1){
			return false;
		}
		int num=GetPlayerBagItemCount(idx);
		
		if(chkNum && num<=0){
			return false;
		}
		return true;
	}
	public int FindEmptyInPlayerBag(){
		for(int i=0;i<GConst.MaxPlayerBagItem;i++){
			if(PSave.UseItem[i]==0){
				return i;
			}
		}
		return -1;
	}
	
	
	public PlayerStage GetPlayerStage(int stageID){
		if(stageID<=0){
			return PlayerStage.zero;
		}
		// The player's stage slots are indexed by ID minus 1.
		int tmpIdx=stageID-1;
		if(stageID<0){
			return PlayerStage.zero;
		}
		if(tmpIdx>=PSave.Stage.Length){
			return PlayerStage.zero;
		}
		return PSave.Stage[tmpIdx];
	}
	/// <summary>
	/// Keeps the better Star and Score of the stored and new records. The other fields come from
	/// aInfo. Example: stored 2 stars and 800, new 3 stars and 500, gives 3 stars and 800.
	/// </summary>
	public void SetPlayerStage(int stageID,PlayerStage aInfo){
		if(stageID<=0){
			return ;
		}
		int tmpIdx=stageID-1;
		if(stageID<0){
			return ;
		}
		if(tmpIdx>=PSave.Stage.Length){
			return ;
		}
		
		aInfo.Star=(byte)Mathf.Max(PSave.Stage[tmpIdx].Star,aInfo.Star);
		aInfo.Score=Mathf.Max(PSave.Stage[tmpIdx].Score,aInfo.Score);
		
		PSave.Stage[tmpIdx]=aInfo;
	}
	
	public void UnlockAllPlayerStage(){
		for(int i=0;i<StageData.Data.Length;i++){
			UnlockPlayerStage(StageData.Data[i].ID);
		}
	}
	/// <summary>
	/// Unlocking needs the star sum over unlocked stages to reach UnlockStar and the stage class to
	/// be at most 2. A stage that is already unlocked returns true at once.
	/// </summary>
	public bool UnlockPlayerStage(int stageID){
		if(stageID<=0){
			return true;
		}
		int tmpIdx=stageID-1;
		if(stageID<0){
			return false;
		}
		if(tmpIdx>=PSave.Stage.Length){
			return false;
		}
		
		if(PSave.Stage[tmpIdx].Unlock){
			return true;
		}
		StageInfo stageInfo;
		if(!GetOneStageInfo(stageID,out stageInfo)){
			return false;
		}
		int sumStar=GetPlayerStarSum();
		if(stageInfo.UnlockStar>sumStar){
			return false;
		}
		if(stageInfo.Class>2){
			return false;
		}
		
		
		// The slot is replaced with the UnlockStage template, so any earlier fields in it are
		// dropped.
		PSave.Stage[tmpIdx]=PlayerStage.UnlockStage;
		
		return true;
	}
	
	
	/// <summary>
	/// A class counts as unlocked when its stage 1 is unlocked.
	/// </summary>
	public bool CheckClassUnlock(int aClass){
		int tmpStageID=FindFirstStageFormClass(aClass);
		
		if(tmpStageID<=0){
			return false;
		}
		
		return GetPlayerStage(tmpStageID).Unlock;
	}
	
	public int GetAllStageScore(){
		int tmpScore=0;
		// Only unlocked stages add to the total. The same total is used for the leaderboard.
		for(int i=0;i<PSave.Stage.Length;i++){
			if(!PSave.Stage[i].Unlock){
				continue;
			}
			tmpScore+=PSave.Stage[i].Score;
		}
		return tmpScore;
	}
	
	
	
	public int PlayerBonus{
		get{
			// The bonus is stored XORed with a fixed constant. XOR applied twice gives back the
			// value, so this same method both hides and reveals it.
			return EncodeValue(PSave.Bonus);
		}
	}
	/// <summary>
	/// Checks the whole sum. Example: at 9990, adding 50 is refused because 10040 is over 9999.
	/// </summary>
	public bool CheckAddPlayerBonus(int val){
		if(val<=0){
			return false;
		}
		
		int curBouns=PlayerBonus;
		
		if(curBouns>=9999){
			return false;
		}
		
		int temBouns=(curBouns+val);
		
		if(temBouns>9999){
			return false;
		}
		
		
		return true;
	}
	public bool AddPlayerBonus(int val){
		if(val<=0){
			return false;
		}
		
		int curBouns=PlayerBonus;
		
		if(curBouns>=9999){
			return false;
		}
		
		// Unlike CheckAddPlayerBonus, an addition past 9999 goes through and SetPlayerBonus caps
		// it. Example: 9990 + 50 stores 9999.
		SetPlayerBonus(curBouns+val);
		
		return true;
	}
	public bool DecPlayerBonus(int val){
		if(val<=0){
			return false;
		}
		int curBouns=PlayerBonus;
		// An amount larger than the balance is refused, so the bonus never goes negative here.
		if(curBouns<val){
			return false;
		}
		SetPlayerBonus(Mathf.Max(0,curBouns-val));
		
		return true;
	}
	
	public int EncodeValue(int val){
		return val^159;
	}
	private void SetPlayerBonus(int val){
		val=Mathf.Min(9999,val);
		
		PSave.Bonus=EncodeValue(val);
	}
	public int GetPlayerStarSum(){
		int tmpStar=0;
		for(int i=0;i<PSave.Stage.Length;i++){
			if(!PSave.Stage[i].Unlock){
				continue;
			}
			if(PSave.Stage[i].Star==0){
				continue;
			}
			tmpStar+=PSave.Stage[i].Star;
		}
		return tmpStar;
	}
	
	
	public void ListPlayerAch(){
		foreach (EAchievementKind tmpVal in Enum.GetValues(typeof(EAchievementKind))){
			Debug.Log(tmpVal.ToString()+": "+PlayerAch(tmpVal));
		}
	}
	
	/// <summary>
	/// Five kinds read stored counters. Bonus, unlocked item count and star sum are worked out at
	/// call time. Other kinds give 0.
	/// </summary>
	public int PlayerAch(EAchievementKind aAch){
		switch(aAch)
		{
			case EAchievementKind.Ach_BurstRock:
				return PSave.Achievement.BurstRock;
			case EAchievementKind.Ach_KillGhost:
				return PSave.Achievement.KillGhost;
			case EAchievementKind.Ach_KillPterodactyl:
				return PSave.Achievement.KillPterodactyl;
			case EAchievementKind.Ach_KillZombie:
				return PSave.Achievement.KillZombie;
			case EAchievementKind.Ach_UseTeleport:
				return PSave.Achievement.UseTeleport;
			case EAchievementKind.Ach_Bouns:
				return PlayerBonus;
			case EAchievementKind.Ach_UnlockItem:
				return GetPlayerUnlockItemCount();
				
			case EAchievementKind.Ach_Star:
				return GetPlayerStarSum();
			
					
		}
		return 0;
	}
	/// <summary>
	/// Only the five stored counters can be raised. Derived kinds are ignored.
	/// </summary>
	public void AddPlayerAch(EAchievementKind aAch){
		switch(aAch)
		{
			case EAchievementKind.Ach_BurstRock:
				PSave.Achievement.BurstRock++;
				break;
			case EAchievementKind.Ach_KillGhost:
				PSave.Achievement.KillGhost++;
				break;
			case EAchievementKind.Ach_KillPterodactyl:
				PSave.Achievement.KillPterodactyl++;
				break;
			case EAchievementKind.Ach_KillZombie:
				PSave.Achievement.KillZombie++;
				break;
			case EAchievementKind.Ach_UseTeleport:
				PSave.Achievement.UseTeleport++;
				break;
		}
	}
	public void AddPlayerAch(EAchievementKind aAch,byte aCnt){
		
		if(aCnt==0){
			return ;
		}
		
		switch(aAch)
		{
			case EAchievementKind.Ach_BurstRock:
				PSave.Achievement.BurstRock+=aCnt;
				break;
			case EAchievementKind.Ach_KillGhost:
				PSave.Achievement.KillGhost+=aCnt;
				break;
			case EAchievementKind.Ach_KillPterodactyl:
				PSave.Achievement.KillPterodactyl+=aCnt;
				break;
			case EAchievementKind.Ach_KillZombie:
				PSave.Achievement.KillZombie+=aCnt;
				break;
			case EAchievementKind.Ach_UseTeleport:
				PSave.Achievement.UseTeleport+=aCnt;
				break;
		}
	}
	/// <summary>
	/// A counter at zero is left unchanged instead of going negative.
	/// </summary>
	public void DecPlayerAch(EAchievementKind aAch){
		switch(aAch)
		{
			case EAchievementKind.Ach_BurstRock:
				if(PSave.Achievement.BurstRock<=0){
					return ;
				}
				PSave.Achievement.BurstRock--;
				break;
			case EAchievementKind.Ach_KillGhost:
				if(PSave.Achievement.KillGhost<=0){
					return ;
				}
				PSave.Achievement.KillGhost--;
				break;
			case EAchievementKind.Ach_KillPterodactyl:
				if(PSave.Achievement.KillPterodactyl<=0){
					return ;
				}
				PSave.Achievement.KillPterodactyl--;
				break;
			case EAchievementKind.Ach_KillZombie:
				if(PSave.Achievement.KillZombie<=0){
					return ;
				}
				PSave.Achievement.KillZombie--;
				break;
			case EAchievementKind.Ach_UseTeleport:
				if(PSave.Achievement.UseTeleport<=0){
					return ;
				}
				PSave.Achievement.UseTeleport--;
				break;
		}
	}
	public void CheckAchievementProcess(){
		int tmpCnt=AchData.Data.Length;
		for(int i=0;i<tmpCnt;i++){
			if(i>=tmpCnt){
				break;
			}
			// Entries with no kind, no goal, or an empty or "0" ID are skipped.
			if(AchData.Data[i].Kind==0){
				continue;
			}
			if(AchData.Data[i].Goal==0){
				continue;
			}
			if(AchData.Data[i].ID==""){
				continue;
			}
			if(AchData.Data[i].ID=="0"){
				continue;
			}
			int tmpCur=PlayerAch((EAchievementKind)AchData.Data[i].Kind);
			
			
			
			Debug.Log("ChkAch >> "+i+" >> Current: "+tmpCur+"Goal: "+AchData.Data[i].Goal);
			
			// Each reached goal is passed on for unlocking on every call, not just the first time
			// it is reached.
			if(tmpCur<AchData.Data[i].Goal){
				continue;
			}
			string tmpKey=AchData.Data[i].ID;
			
			
			Debug.Log("ChkAch >> "+i+" >> AchievementIDAy: "+tmpKey);
			if(Main.MainMgr.SocilMgr){
				Main.MainMgr.SocilMgr.UnlockAchievement(tmpKey);
			}
		}
	}
	public void UploadLeaderboardScore(){
		int tmpScore=GetAllStageScore();
		Debug.Log("curScore: "+tmpScore+"HighScore: "+PSave.Achievement.HighScore);
		// Scores are submitted only when the total beats the stored best. The stored best is
		// updated even when no social manager exists.
		if(PSave.Achievement.HighScore>=tmpScore){
			
			return ;
		}
		PSave.Achievement.HighScore=tmpScore;
		if(Main.MainMgr.SocilMgr){
			Main.MainMgr.SocilMgr.SubmitScore("942096",tmpScore);
		}
	}
	
	
	public string GetAchievementList(){
		
		string tmpStr="";
		// Kinds 1 to 8 are cast from integers. Any value PlayerAch does not handle is listed as 0.
		for(int i=1;i<=8;i++){
			EAchievementKind tmpA=(EAchievementKind)i;
			int tmpVal=PlayerAch(tmpA);
			tmpStr+=tmpA.ToString()+": "+tmpVal+"\n";
			
		}
		
		return tmpStr;
	}
	public bool CheckAppraised(){
		return PSave.IsAppraised;
	}
	public void MakeAppraised(){
		if(PSave.IsAppraised){
			return ;
		}
		PSave.IsAppraised=true;
		// The reward is given once, guarded by the flag, and AddPlayerBonus caps it at 9999.
		// Nothing is saved here, so the change waits for the next SavePlayerSave.
		AddPlayerBonus(200);
	}
	public bool CheckTeachedEquip(){
		return PSave.IsTeachedEquip;
	}
	public void MakeTeachedEquip(){
		if(!PSave.IsTeachedEquip)
		{
			PSave.IsTeachedEquip=true;
			
		}
	}
}
