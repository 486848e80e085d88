/*
 * Mediator for the menu screen. OnRegister finds each dialog beneath the main menu's root,
 * inactive ones included, hides them all, and applies the stored sound setting through
 * IceSoundManager. HandleNotification then maps each listed name to one action: playing or
 * stopping a clip on the Sound channel, showing or hiding a dialog, or reinforcing the selected
 * car. MainMenu, IceSoundManager and every dialog must exist when the mediator is registered.
 * LOAD_GAME starts loading, saves LocalDB and removes the mediator by NAME.
 */
using System.Collections.Generic;
using NorvaDex.Interfaces;
using UnityEngine;
using NorvaDex.Patterns;

public class UIMediator : Mediator
{
	/// <summary>
	/// new hides the base NAME; the constructor and RemoveMediator both use this value.
	/// </summary>
	public new const string NAME = "UIMediator";

	IceSoundManager soundManager;
	MainMenu mainMenu;
	HelpDlg helpDlg;
	RankDlg rankDlg;
	OptionDlg optionDlg;
	AchievementDlg achievementDlg;
	SelectCarDlg selectCarDlg;
	RateDlg rateDlg;
	QuitDlg quitDlg;
	HandDlg handDlg;
	NotEnoughGoldDlg notEnoughGold;
	MessageDlg notPurchased;
	MessageDlg havedReinforced;
	ReinforcedConfirmedDlg reinforcedConfirmed;
	Loading loading;
	bool soundOff;

	public UIMediator()
		: base(NAME)
	{
	}

	override public void OnRegister()
	{
		/* the menu's dialogs, active or not, under the main menu's root */
		mainMenu = Object.FindObjectOfType(typeof(MainMenu)) as MainMenu;
		// Every dialog is looked up beneath the main menu's root, so they must all share that
		// root.
		Transform ui = mainMenu.transform.root;
		helpDlg = Find<HelpDlg>(ui);
		rankDlg = Find<RankDlg>(ui);
		optionDlg = Find<OptionDlg>(ui);
		achievementDlg = Find<AchievementDlg>(ui);
		selectCarDlg = Find<SelectCarDlg>(ui);
		rateDlg = Find<RateDlg>(ui);
		quitDlg = Find<QuitDlg>(ui);
		handDlg = Find<HandDlg>(ui);
		notEnoughGold = Find<NotEnoughGoldDlg>(ui);
		reinforcedConfirmed = Find<ReinforcedConfirmedDlg>(ui);
		loading = Find<Loading>(ui);
		// Two dialogs share MessageDlg, so they are told apart by GameObject name; a name that is
		// not found leaves its field null, and the RemoveSelf call below then throws.
		foreach (MessageDlg dlg in ui.GetComponentsInChildren<MessageDlg>(true))
		{
			if (dlg.name == "NotPurchasedDlg")
			{
				notPurchased = dlg;
			}
			if (dlg.name == "HavedReinforcedDlg")
			{
				havedReinforced = dlg;
			}
		}

		/* hide the dialogs */
		helpDlg.RemoveSelf();
		rankDlg.RemoveSelf();
		optionDlg.RemoveSelf();
		achievementDlg.RemoveSelf();
		selectCarDlg.RemoveSelf();
		rateDlg.RemoveSelf();
		quitDlg.RemoveSelf();
		handDlg.RemoveSelf();
		notEnoughGold.RemoveSelf();
		notPurchased.RemoveSelf();
		havedReinforced.RemoveSelf();
		reinforcedConfirmed.RemoveSelf();
		loading.RemoveSelf();

		/* the sound manager */
		soundManager = Object.FindObjectOfType(typeof(IceSoundManager)) as IceSoundManager;
		// Re-applies the saved flag, so both channels get their mute state and stored volumes at
		// start.
		SetSoundOff(LocalDB.soundOff);
	}

	/// <summary>
	/// Takes the first match, inactive objects included; when there is none, indexing [0] throws
	/// IndexOutOfRangeException.
	/// </summary>
	static T Find<T>(Transform root) where T : Component
	{
		return root.GetComponentsInChildren<T>(true)[0];
	}

	void SetSoundOff(bool value)
	{
		// Updates the field and LocalDB together but does not save; the SOUND_OFF case saves
		// afterwards.
		soundOff = LocalDB.soundOff = value;
		soundManager.SetChannelSoundOff("Music", value);
		soundManager.SetChannelSoundOff("Sound", value);
		soundManager.SetChannelVolume("Music", LocalDB.musicVolume);
		soundManager.SetChannelVolume("Sound", LocalDB.soundVolume);
	}

	/// <summary>
	/// Each name here has a case in HandleNotification, and every case is listed here.
	/// </summary>
	override public IList<string> ListNotificationInterests()
	{
		List<string> interests = new List<string>();
		interests.Add(Notifications.PLAY_SOUND);
		interests.Add(Notifications.STOP_SOUND);
		interests.Add(Notifications.PLAY_SOUND_LOOP);
		interests.Add(Notifications.SOUND_OFF);
		interests.Add(Notifications.SHOW_MAIN);
		interests.Add(Notifications.SHOW_HELP);
		interests.Add(Notifications.SHOW_RANK);
		interests.Add(Notifications.SHOW_OPTION);
		interests.Add(Notifications.SHOW_ACHIEVEMENT);
		interests.Add(Notifications.SHOW_SELECT_CAR);
		interests.Add(Notifications.SHOW_RATE);
		interests.Add(Notifications.SHOW_EXIT);
		interests.Add(Notifications.SHOW_HAND);
		interests.Add(Notifications.HIDE_HAND);
		interests.Add(Notifications.SHOW_NOT_ENOUGH_GOLD);
		interests.Add(Notifications.SHOW_MOTO_SELECTED_NOT_PURCHASED);
		interests.Add(Notifications.SHOW_HAVED_REINFORCED);
		interests.Add(Notifications.SHOW_REINFORCED_CONFIRMED);
		interests.Add(Notifications.REINFORCED_CAR);
		interests.Add(Notifications.LOAD_GAME);
		return interests;
	}

	override public void HandleNotification(INotification notification)
	{
		object body = notification.Body;
		switch (notification.Name)
		{
		case Notifications.PLAY_SOUND:
			// body.ToString() gives the clip name, so a null body throws; this plays once, while
			// PLAY_SOUND_LOOP loops.
			soundManager.Play("Sound", body.ToString(), false, LocalDB.soundVolume, 1f, AudioRolloffMode.Linear);
			break;
		case Notifications.STOP_SOUND:
			soundManager.Stop("Sound", body.ToString());
			break;
		case Notifications.PLAY_SOUND_LOOP:
			soundManager.Play("Sound", body.ToString(), true, LocalDB.soundVolume, 1f, AudioRolloffMode.Linear);
			break;
		case Notifications.SOUND_OFF:
			/* SoundButton sends it every frame: act on a change only */
			if (soundOff != (bool)body)
			{
				// (bool) unboxes, so a body that is not a bool throws InvalidCastException.
				SetSoundOff((bool)body);
				LocalDB.save();
			}
			break;
		case Notifications.SHOW_MAIN:
			mainMenu.Show();
			LocalDB.save();
			break;
		case Notifications.SHOW_HELP:
			helpDlg.Show();
			break;
		case Notifications.SHOW_RANK:
			rankDlg.Show();
			break;
		case Notifications.SHOW_OPTION:
			optionDlg.Show();
			break;
		case Notifications.SHOW_ACHIEVEMENT:
			achievementDlg.Show();
			break;
		case Notifications.SHOW_SELECT_CAR:
			selectCarDlg.Show();
			break;
		case Notifications.SHOW_RATE:
			// as gives null for a body that is not a GameObject, and that null is what Show
			// receives.
			rateDlg.Show(body as GameObject);
			break;
		case Notifications.SHOW_EXIT:
			quitDlg.Show(mainMenu.gameObject);
			break;
		case Notifications.SHOW_HAND:
			// The body must be a boxed int.
			handDlg.Show((int)body);
			break;
		case Notifications.HIDE_HAND:
			handDlg.Hide();
			break;
		case Notifications.SHOW_NOT_ENOUGH_GOLD:
			notEnoughGold.Show(body as GameObject);
			break;
		case Notifications.SHOW_MOTO_SELECTED_NOT_PURCHASED:
			notPurchased.Show(body as GameObject);
			break;
		case Notifications.SHOW_HAVED_REINFORCED:
			havedReinforced.Show(body as GameObject);
			break;
		case Notifications.SHOW_REINFORCED_CONFIRMED:
			reinforcedConfirmed.Show(body as GameObject);
			break;
		case Notifications.REINFORCED_CAR:
			selectCarDlg.ReinforceCar();
			break;
		case Notifications.LOAD_GAME:
			loading.Load(body.ToString());
			LocalDB.save();
			// Removed last, after the load has started and LocalDB is saved.
			Facade.Instance.RemoveMediator(NAME);
			break;
		}
	}
}
