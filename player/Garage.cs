/*
 * Builds the garage's placeholder hierarchy: the car-selection dialog under mainUI with its
 * buttons, lock marks and reinforcement bars, a separate ShowMotos root holding one display object
 * per moto, and the garage popups under popups. Buttons on the main dialog send OnClick to it, and
 * popup buttons send OnBtnClick to their own popup. The display motos fill SelectCarDlg.carList in
 * index order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    // The garage: SelectCarDlg under MainUI, the /ShowMotos stage with its five display motos,
    // and the garage's popups (not enough gold, the two messages, reinforce confirm, loading).
    public static class Garage
    {
        public static void Build(GameObject mainUI, GameObject popups)
        {
            GameObject dlg = Player.Build.Go("SelectCarDlg", mainUI);
            SelectCarDlg select = dlg.AddComponent<SelectCarDlg>();
            GameObject title = Player.Build.Go("Title", dlg);
            // Labels named coinNum sit under Title, under coin and under each reinforcement item,
            // so a command has to give a longer path such as Title/coinNum to pick one.
            Player.Build.Label("coinNum", title, "0");
            Button("buyBtn", title, dlg);
            Player.Build.Label("coinNum", Player.Build.Go("coin", dlg), "2000");
            GameObject selectCarBtn = Player.Build.Go("selectCarBtn", dlg);
            Player.Build.Label("name", selectCarBtn);
            Button("leftButtonContainer", selectCarBtn, dlg);
            Button("rightButtonContainer", selectCarBtn, dlg);
            GameObject lockPan = Player.Build.Go("lockPan", Player.Build.Go("lock", dlg));
            // One group of four marks for each moto, Moto0 up to Moto(MAIN_MOTO_NUM - 1).
            for (int i = 0; i < Global.MAIN_MOTO_NUM; i++)
            {
                Marks(Player.Build.Go("Moto" + i, lockPan), "lock", "unlock", "selectedLocked", "selectedUnlocked");
            }
            // The reinforcement panel hangs under the play button, so its path runs through play.
            GameObject pan = Player.Build.Go("Pan", Button("play", dlg, dlg));
            foreach (string kind in new[] { "coin", "nitrogen", "score" })
            {
                GameObject bars = Player.Build.Go(kind + "ItemContainer", pan);
                // MAX_CAR_REINFORCED bars for each kind, each with a green and a gray mark.
                for (int i = 0; i < Global.MAX_CAR_REINFORCED; i++)
                {
                    Marks(Player.Build.Go("bar" + i, bars), "green", "gray");
                }
                GameObject item = Player.Build.Go(kind + "Item", pan);
                Player.Build.Label("coinNum", item);
                Player.Build.Sprite("coinFlag", item);
                // Capitalises the kind, so coin gives addIconCoin and nitrogen gives
                // addIconNitrogen.
                Button("addIcon" + char.ToUpper(kind[0]) + kind.Substring(1), item, dlg);
            }
            Button("backBtn", dlg, dlg);
            Button("rate", dlg, dlg);
            Button("Box", dlg, dlg);

            // The cast picks the Transform overload, since a bare null would fit both Go
            // overloads; a null parent makes ShowMotos a scene root.
            GameObject show = Player.Build.Go("ShowMotos", (Transform)null);
            GameObject container = Player.Build.Go("ShowMotosContainer", show);
            Player.Build.Go("Floor", container);
            Player.Build.Go("Panel", show);
            select.carList = new List<GameObject>();
            for (int i = 0; i < Global.MAIN_MOTO_NUM; i++)
            {
                // carList index i is display Moto i, matching lockPan's Moto i.
                select.carList.Add(Player.Build.Go("Moto" + i, container, typeof(MeshRenderer)));
            }

            Player.Build.Label("shortGold", Popup<NotEnoughGoldDlg>("NotEnoughGoldDlg", popups, "Not enough gold. Get free gold?", true), "0");
            // Both message popups use MessageDlg; UIMediator tells them apart only by these
            // GameObject names.
            Popup<MessageDlg>("NotPurchasedDlg", popups, "This moto is not purchased yet.", false);
            Popup<MessageDlg>("HavedReinforcedDlg", popups, "Already fully reinforced.", false);
            Popup<ReinforcedConfirmedDlg>("ReinforcedConfirmedDlg", popups, "Reinforce this moto?", true);
            GameObject loading = Player.Build.Go("Loading", popups, typeof(Loading));
            Player.Build.Label("text", loading, "Loading...");
            Player.Build.Label("Num", loading, "0");
        }

        static GameObject Button(string name, GameObject parent, GameObject target)
        {
            return Player.Build.Button(name, parent, target);
        }

        // Placeholder marks (sprites in the game) as labels named like them, so `show` lists them.
        static void Marks(GameObject parent, params string[] names)
        {
            foreach (string name in names)
            {
                Player.Build.Label(name, parent, name);
            }
        }

        /// <summary>
        /// Confirm and, when cancel is set, cancel both send OnBtnClick to the popup itself.
        /// </summary>
        static GameObject Popup<T>(string name, GameObject popups, string text, bool cancel) where T : ConfirmDlg
        {
            GameObject dlg = Player.Build.Go(name, popups, typeof(T));
            Player.Build.Label("text", dlg, text);
            Player.Build.Button("confirmBtn", dlg, dlg, "OnBtnClick");
            if (cancel)
            {
                Player.Build.Button("cancelBtn", dlg, dlg, "OnBtnClick");
            }
            return dlg;
        }
    }
}
