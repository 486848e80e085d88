/*
 * Wraps the UI of one achievement row. The constructor finds the labels, the new badge and the
 * receive button under the row. The active setter copies gold, introduction, name and display
 * number from the LocalDB entry at index into those labels, and it shows the badge and button
 * according to that entry's status. processReceiveClick claims the reward for its own row only,
 * adding the gold and saving the new status.
 */
using UnityEngine;

internal class AchievementItem
{
		private Transform m_trans;
		private UILabel _index;
		private UILabel _name;
		private UILabel _introduction;
		private UILabel _coin;
	
		private UISprite _new;
		private UISpriteAnimation _ani;
		private Transform _receiveBtn;
		private Transform _receiveBtnCoin;

		/// <summary>
		/// This local copy is set from the entry at indexDB in the constructor, while the status
		/// property reads LocalDB at index.
		/// </summary>
		private int _status;
		private int index;
	
		public AchievementItem (Transform item, int indexDB, int index)
		{
				m_trans = item;
				_introduction = item.Find ("introduction").GetComponent <UILabel> ();
				_name = item.Find ("name").GetComponent <UILabel> ();
				_index = item.Find ("index").GetComponent <UILabel> ();
		
				_new = item.Find ("new").GetComponent <UISprite> ();
				_receiveBtn = item.Find ("receiveBtn");
				_ani = _receiveBtn.Find ("Background").GetComponent <UISpriteAnimation> ();
				_coin = _receiveBtn.Find ("Label").GetComponent<UILabel> ();
				_receiveBtnCoin = _receiveBtn.Find ("Coin");

				this.index = index;
				_status = LocalDB.achievementsStatusList [indexDB].status;
		}	
	
		public void Show ()
		{

		}

		public bool active {
			get {return m_trans.gameObject.active;}
			set {
				coin = LocalDB.achievementsStatusList [index].gold;
				introduction = LocalDB.achievementsStatusList [index].introduction;
				name = LocalDB.achievementsStatusList [index].name;
				m_trans.gameObject.active = value;
				indexDB = LocalDB.achievementsStatusList [index].index;						

				// When unclaimed, the badge and button are shown with the animation at frame 0.
				// When not finished, both are hidden. When claimed, the button is shown at frame 1
				// with its coin label and icon hidden.
				if (LocalDB.achievementsStatusList [index].status == AchievementDlg.STATUS_NO_RECEIVED) {		
						_ani.RebuildSpriteList ();
						_ani.gotoAndStop (0);					
						_new.gameObject.SetActiveRecursively (true);
						_receiveBtn.gameObject.SetActiveRecursively (true);
				} else if (LocalDB.achievementsStatusList [index].status == AchievementDlg.STATUS_NO_FINISHED) {
						_new.gameObject.SetActiveRecursively (false);
						_receiveBtn.gameObject.SetActiveRecursively (false);						
				} else {
						_new.gameObject.SetActiveRecursively (false);

						_ani.RebuildSpriteList ();
						_ani.gotoAndStop (1);					

						_receiveBtn.gameObject.active = true;
						_coin.gameObject.active = false;
						_receiveBtnCoin.gameObject.active = false;
				}				
		}
	}

		public bool isNewAchievement ()
		{
				return status == AchievementDlg.STATUS_NO_RECEIVED;
		}

		public int coin {
			get{return LocalDB.achievementsStatusList [index].gold;}
			set {
					// The label must already hold an integer, since int.Parse reads its current
					// text for the comparison.
					if (int.Parse(_coin.text) == value)
							return;
					_coin.text = value.ToString ();
			}
		}
	

		public string introduction {
			get{return LocalDB.achievementsStatusList [index].introduction;}
			set {
					if (_introduction.text == value)
							return;
					_introduction.text = value;
			}
		}

		public string name {
			get{return LocalDB.achievementsStatusList [index].name;}
			set {
					if (_name.text == value)
							return;
					_name.text = value;
			}
		}

		public int status {
			get{return LocalDB.achievementsStatusList [index].status;}
			set {
					if (_status == value)
							return;
					_status = value;
			}
		}
	
		public int indexDB {
			get{return LocalDB.achievementsStatusList [index].index;}
			set {
					// The shown number is one-based, so entry index 0 is displayed as 1.
					if (_index.text == (value + 1).ToString())
							return;
					_index.text = (value + 1).ToString();
			}
		}
	
		public void processReceiveClick (Transform btnParent)
		{
				// Ignores clicks whose button belongs to another row, and rows whose LocalDB
				// status is not unclaimed.
				if (btnParent != m_trans || status != AchievementDlg.STATUS_NO_RECEIVED) {
						return;
				}
		
				_status = AchievementDlg.STATUS_HAD_RECEIVED;	
				LocalDB.gold += LocalDB.achievementsStatusList [index].gold;
				LocalDB.saveAchievement (LocalDB.achievementsStatusList [index].name, _status);	
		
				// Switches the button to its claimed frame and hides the badge and coin, matching
				// the claimed layout that the active setter builds.
				_ani.RebuildSpriteList ();
				_ani.gotoAndStop (1);
				_new.gameObject.SetActiveRecursively (false);
				_coin.gameObject.active = false;
				_receiveBtnCoin.gameObject.active = false;		
		}
}
