/*
 * Connects game notifications to the game UI, sound and game flow. OnRegister must run first: it
 * loads saved settings, finds the dialogs under the UI root, hides most of them, applies the
 * stored volumes and starts the first run. After that, HandleNotification receives each name
 * returned by ListNotificationInterests. It sends each one to the sound manager, the Game
 * singleton or a dialog. SHOW_MAIN tears the game down, loads the Menu scene and unregisters this
 * mediator.
 */
using System.Collections.Generic;
using NorvaDex.Interfaces;
using UnityEngine;
using NorvaDex.Patterns;

public class GameMediator : Mediator
{
	/// <summary>
	/// Hides the base NAME; the constructor registers under this value, and SHOW_MAIN removes the
	/// mediator by the same value.
	/// </summary>
	public new const string NAME = "GameMediator";

	IceSoundManager soundManager;
	CountDownShow countDown;
	TouchToGoShow touchToGo;
	PauseDlg pause;
	OverDlg over;
	Loading loading;
	OptionDlg optionDlg;
	HandDlg handDlg;
	
	public GameMediator()
		: base(NAME)
	{
	}

	override public void OnRegister()
	{
		// Must come first, because the volumes applied below are read from LocalDB.
		LocalDB.Init();
        // Every child path below must exist. Transform.Find returns null for a missing child, and
        // the chained GetComponent call would then throw.
        Transform gameDlg = GameObject.Find("/UIRoot/Camera/Anchor").transform.Find("GameDlg");
		loading = gameDlg.Find("Loading").GetComponent<Loading>();
		countDown = gameDlg.Find("CountDown").GetComponent<CountDownShow>();
		touchToGo = gameDlg.Find("TouchToGo").GetComponent<TouchToGoShow>();
		over = gameDlg.Find("DlgOver").GetComponent<OverDlg>();
		pause = gameDlg.Find("DlgPause").GetComponent<PauseDlg>();
		optionDlg = gameDlg.Find("OptionDlg").GetComponent<OptionDlg>();
		handDlg = gameDlg.Find("HandDlg").GetComponent<HandDlg>();
		
		/* 隐藏对话框 */
		loading.RemoveSelf();
		// touchToGo and optionDlg are not removed here, so they keep whatever visibility the scene
		// gives them.
		countDown.RemoveSelf();
		over.RemoveSelf();
		pause.RemoveSelf();
		handDlg.RemoveSelf();
		
		/* 初始化音效管理器 */
		soundManager = Object.FindObjectOfType(typeof(IceSoundManager)) as IceSoundManager;
		soundManager.SetChannelVolume("Music", LocalDB.musicVolume);
		soundManager.SetChannelVolume("Sound", LocalDB.soundVolume);
		
		// Called last, so the dialogs are already hidden and the volumes set when the game starts.
		Game.Instance.FirstStart();
	}
	
	override public IList<string> ListNotificationInterests()
	{
		// Only notification names in this list are passed to HandleNotification.
		List<string> interests = new List<string>();
		interests.Add(Notifications.PLAY_SOUND);
		interests.Add(Notifications.STOP_SOUND);
		interests.Add(Notifications.PLAY_SOUND_LOOP);
		
		interests.Add(Notifications.PLAY_BGMUSIC);
        interests.Add(Notifications.START_GAME);
        interests.Add(Notifications.RESTART_GAME);
        interests.Add(Notifications.SHOW_COUNTDOWN);
        interests.Add(Notifications.PAUSE_GAME);
        interests.Add(Notifications.GAME_OVER);
        interests.Add(Notifications.RESUME_GAME);
        interests.Add(Notifications.SOUND_OFF);
		interests.Add(Notifications.SHOW_MAIN);
		interests.Add(Notifications.SHOW_OPTION);
		interests.Add(Notifications.SHOW_TOUCHTOGO);
		interests.Add(Notifications.HIDE_TOUCHTOGO);
		interests.Add(Notifications.CHANGE_MUSICVOLUME);
		interests.Add(Notifications.CHANGE_SOUNDVOLUME);
		interests.Add(Notifications.PLAY_ADDCOIN_ANIMATION);
		interests.Add(Notifications.SHOW_HAND);
		interests.Add(Notifications.HIDE_HAND);
		return interests;
	}
	
	/// <summary>
	/// Handles the notification.
	/// </summary>
	/// <param name="notification">The notification.</param>
	override public void HandleNotification(INotification notification)
	{
		// The sound cases call body.ToString(), so they need a non-null body holding the clip
		// name. SHOW_HAND unboxes body as an int, so any other body type throws there.
		object body = notification.Body;
		string name = notification.Name;
		switch (name)
		{
		case Notifications.PLAY_SOUND:
			if (soundManager != null)
			{
				// Plays once on the "Sound" channel at the saved sound volume. PLAY_SOUND_LOOP
				// below differs only in the loop flag.
				soundManager.Play("Sound", body.ToString(), false, LocalDB.soundVolume, 1f, AudioRolloffMode.Linear);
			}
			break;
		case Notifications.STOP_SOUND:
			if (soundManager != null)
			{
				soundManager.Stop("Sound", body.ToString());
			}
			break;
		case Notifications.PLAY_SOUND_LOOP:
			if (soundManager != null)
			{
				soundManager.Play("Sound", body.ToString(), true, LocalDB.soundVolume, 1f, AudioRolloffMode.Linear);
			}
			break;
		case Notifications.PLAY_BGMUSIC:
			if (soundManager != null)
			{
				// Resumes the "Music" channel at the saved music volume.
				soundManager.ResumeAll("Music", LocalDB.musicVolume);
			}
			break;
        case Notifications.START_GAME:
            Game.Instance.StartGame();
            break;
        case Notifications.RESTART_GAME:
            Game.Instance.RestartGame();
            break;
        case Notifications.PAUSE_GAME:
            // A pause request is ignored while the game-over dialog is showing, so the pause
            // dialog and ad never appear over it.
            if (!over.isShow())
            {
                TaltetixFacade.Instance.ShowAd(AD_MODE.ADVERCENTER, AD_POS.NORMAL);
				pause.Show();
            }
            break;
        case Notifications.GAME_OVER:
			// Hides a pause dialog that may be open, so only the game-over dialog remains.
			pause.Hide();
            over.Show();
            break;
        case Notifications.RESUME_GAME:
			Game.Instance.Resume();
            break;
        case Notifications.SHOW_COUNTDOWN:
            countDown.Show();
            break;
		case Notifications.SHOW_TOUCHTOGO:
			touchToGo.Show();
			break;
		case Notifications.HIDE_TOUCHTOGO:
			touchToGo.Hide();
			break;
		case Notifications.CHANGE_SOUNDVOLUME:
			Game.Instance.ChangeSoundVolume();
			break;
		case Notifications.SHOW_MAIN:
            // The order matters. The game is disposed and the dialogs removed, the camera is
            // turned off, the Menu load starts and settings are saved. The mediator removes itself
            // last, so it handles no more notifications.
            Game.Instance.Dispose();
			over.RemoveSelf();
			pause.RemoveSelf();
			GameObject cameraOb = GameObject.Find("MainCamera");
			if (cameraOb != null) {
				cameraOb.SetActiveRecursively(false);
			}
			loading.Load("Menu");
			LocalDB.save();
			Facade.Instance.RemoveMediator(NAME);
			break;
			
			case Notifications.SHOW_OPTION:
				optionDlg.Show();
				break;
			case Notifications.PLAY_ADDCOIN_ANIMATION:
				Game.Instance.PlayAddCoinAnimation();
				break;
			case Notifications.SHOW_HAND:
				// body must be a boxed int here, or the cast throws.
				handDlg.Show((int)body);
				break;
			case Notifications.HIDE_HAND:
				handDlg.Hide();
				break;
		}
	}
}
