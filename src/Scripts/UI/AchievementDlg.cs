/*
 * Achievement list dialog. The first Show builds an AchievementItem for each GameObject in items,
 * paired with the LocalDB entry at the same position; later Shows reuse these wrappers. Each Show
 * refreshes every item, counts the entries whose status is not unfinished for the finished label
 * and, until an achievement has been claimed, sends showHand when one is claimable. OnClick
 * handles the back, rate and receive buttons, and after a receive it calls Show again so the
 * counts update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;

public class AchievementDlg : BaseUI
{
		private UILabel finishedNum;
		private UILabel totalityNum;
		/// <summary>
		/// These are the status codes held in LocalDB achievement entries: not finished, finished
		/// with the reward unclaimed, and claimed.
		/// </summary>
		public static byte STATUS_NO_FINISHED = 0;
		public static byte STATUS_NO_RECEIVED = 1;
		public static byte STATUS_HAD_RECEIVED = 2;
		public List<GameObject> items;
		private List <AchievementItem> achievementItems = new List<AchievementItem>();

		void Awake ()
		{
				finishedNum = transform.Find ("Num/FinishedNum").GetComponent <UILabel> ();
				totalityNum = transform.Find ("Num/TotalityNum").GetComponent <UILabel> ();
		}
	
		public override void Show ()
		{
				base.Show ();

				int finishedNumValue = 0;
				if (achievementItems.Count == 0) {
						int index = 0;
						// items and LocalDB.achievementsStatusList are walked in parallel, so the
						// list needs at least as many entries as items.
						foreach (GameObject obj in items) {
								AchievementItem item = new AchievementItem (obj.transform, LocalDB.achievementsStatusList [index].index, index);
				
								achievementItems.Add (item);
				
								if (item.status != AchievementDlg.STATUS_NO_FINISHED) { 
										finishedNumValue ++;
								}
				
								item.active = true;
				
								index ++;
						}
				} else {
						foreach (AchievementItem item in achievementItems) {
								item.active = true;
				
								if (item.status != AchievementDlg.STATUS_NO_FINISHED) { 
										finishedNumValue ++;
								}
						}
				}		
		
				finishedNum.text = finishedNumValue.ToString ();
				totalityNum.text = achievementItems.Count.ToString ();
				
				// 第一次显示成就获得界面，如果有状态为STATUS_NO_RECEIVED（新的成就可以领取）,显示教程
				if (!LocalDB.hasGotAchievement && hasNewAchievements ()) {
						// The hand pointer's position for this dialog is set before the
						// notification that shows it.
						HandDlg.Positions [HandDlg.GET_ACHIEVEMENT] = new Vector3 (56.13634f, 203.7264f, 0);
						Facade.Instance.SendNotification ("showHand", HandDlg.GET_ACHIEVEMENT);
				}		
		}	
	
		public bool hasNewAchievements ()
		{
				foreach (AchievementItem achievementItem in achievementItems) {
						if (achievementItem.isNewAchievement ()) {
								return true;
						}
				}
				return false;
		}

		void OnClick ()
		{
				IFacade facade = Facade.Instance;
				facade.SendNotification ("playSound", "click");	
		
				GameObject go = UICamera.lastHit.collider.gameObject;
		
				// 返回
				if (go.name.Equals ("backBtn")) {
						facade.SendNotification ("showMain");
						Hide ();
				} else if (go.name.Equals ("rate")) {
						facade.SendNotification ("showRate", gameObject);
				} else {
						if (go.name.Equals ("receiveBtn")) {
								// 成就获得界面的经验说明提示
								if (!LocalDB.hasGotAchievement) { 
										LocalDB.hasGotAchievement = true;
										Facade.Instance.SendNotification ("hideHand");
								}							
			
								// Each item compares the clicked button's parent with its own
								// root, so only the matching row claims.
								foreach (AchievementItem item in achievementItems) {
										item.processReceiveClick (go.transform.parent);
								}
						}
						Show ();
				}		  
				if (!LocalDB.hasGotAchievement) {
						Facade.Instance.SendNotification ("hideHand");
				}	
		}
}
