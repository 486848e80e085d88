/*
 * Tests LocalDB's saved data and the Facade's mediator notifications by calling them directly.
 * Each test gets its own temporary folder and a fresh host pointed at it. Restart resets the host
 * and reads LocalDB again from that same folder, so any value still there afterwards was written
 * to storage and read back. The Probe mediator records each notification it receives and can
 * remove itself while one is being delivered. That lets the notification tests check who was
 * reached and whether removing a mediator during delivery affects the others.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The rules that the project's own classes carry: LocalDB's save data and the notification hub.
    public class OwnClassesTests : IDisposable
    {
        /// <summary>
        /// Save folder for this test instance. xUnit builds a new instance for each fact, so no two
        /// tests share save data.
        /// </summary>
        readonly string dir;

        public OwnClassesTests()
        {
            // The folder must exist before Restart, which points persistentDataPath at it before
            // LocalDB.Init reads from it.
            dir = Directory.CreateTempSubdirectory("own").FullName;
            Restart();
        }

        public void Dispose()
        {
            // The host is reset so the next test does not start with this folder as its
            // persistentDataPath.
            Host.Reset();
            Directory.Delete(dir, true);
        }

        // As if the program started anew: a fresh host, the same save folder, LocalDB read again.
        void Restart()
        {
            Host.Reset();
            Host.persistentDataPath = dir;
            LocalDB.Init();
        }

        [Fact]
        public void RankListIsBestFirstAndCapped()
        {
            // Scores are i*7 % 31, which spreads values over 0..30. Only i = 22 (154 % 31 = 30)
            // gives the top score below i = 53. The test expects p22 to rank ahead of the later
            // "tie" with the same 30, so equal scores keep the order they were added in.
            for (int i = 0; i < Global.MAX_RANK_SIZE + 5; i++)
            {
                LocalDB.addScore("p" + i, i * 7 % 31, "00:01");
            }
            LocalDB.addScore("tie", 30, "00:02");
            // A negative score is expected to fall off the list once it is full.
            LocalDB.addScore("last", -1, "00:03");
            // There is no explicit save, so the test expects addScore to persist on its own before
            // LocalDB is read again.
            Restart();

            List<RankObj> ranks = LocalDB.rankList;
            Assert.Equal(Global.MAX_RANK_SIZE, ranks.Count);
            Assert.Equal(new[] { "p22", "tie" }, new[] { ranks[0].name, ranks[1].name });
            Assert.Equal("00:02", ranks[1].time);
            for (int i = 1; i < ranks.Count; i++)
            {
                Assert.True(ranks[i - 1].score >= ranks[i].score);
            }
            Assert.DoesNotContain(ranks, r => r.name == "last");
        }

        [Fact]
        public void UpgradeRankIsTheNumberOfBitsBought()
        {
            // An index with no upgrades bought starts at rank 0.
            Assert.Equal(0, LocalDB.getReinforcedCoinRank(2));
            LocalDB.addReinforcedCoin(2);
            LocalDB.addReinforcedCoin(2);
            LocalDB.addReinforcedScore(2);
            LocalDB.save();
            Restart();

            // Upgrades are stored per index as a bitmask, and the rank counts its set bits. Two
            // coin upgrades at index 2 give 0b11, rank 2. One score upgrade gives rank 1, and
            // other kinds and indexes stay at 0.
            Assert.Equal(0b11, LocalDB.reinforcedCoinList[2]);
            Assert.Equal(2, LocalDB.getReinforcedCoinRank(2));
            Assert.Equal(1, LocalDB.getReinforcedScoreRank(2));
            Assert.Equal(0, LocalDB.getReinforcedNitrogenRank(2));
            Assert.Equal(0, LocalDB.getReinforcedCoinRank(1));
        }

        [Fact]
        public void AchievementStatusIsKeptAcrossInit()
        {
            // A fresh save starts with 20 achievement entries and one unlocked car.
            Assert.Equal(20, LocalDB.achievementsStatusList.Count);
            Assert.Equal(1, LocalDB.unlockCar);
            LocalDB.saveAchievement(0, 1);
            LocalDB.saveAchievement(5, 1);
            // Status can be set by name as well as by index. This later call raises entry 5 from 1
            // to 2.
            LocalDB.saveAchievement(LocalDB.achievementsStatusList[5].name, 2);
            Restart();
            // A second Init after Restart must neither duplicate the 20 entries nor reset their
            // statuses.
            LocalDB.Init();

            Assert.Equal(20, LocalDB.achievementsStatusList.Count);
            Assert.Equal(1, LocalDB.getAchievementStatus(0));
            Assert.Equal(2, LocalDB.getAchievementStatus(5));
            Assert.Equal(0, LocalDB.getAchievementStatus(1));
            Assert.Equal(1, LocalDB.hasNewAchievements);
        }

        /// <summary>
        /// A mediator that records each notification as "name:body". When removeSelf is set, it
        /// unregisters itself by its own name from inside HandleNotification.
        /// </summary>
        class Probe : Mediator
        {
            public readonly List<string> got = new List<string>();
            readonly string[] interests;
            readonly bool removeSelf;

            public Probe(string name, bool removeSelf, params string[] interests)
                : base(name)
            {
                this.removeSelf = removeSelf;
                this.interests = interests;
            }

            public override IList<string> ListNotificationInterests()
            {
                return interests;
            }

            public override void HandleNotification(INotification notification)
            {
                got.Add(notification.Name + ":" + notification.Body);
                if (removeSelf)
                {
                    Facade.Instance.RemoveMediator(MediatorName);
                }
            }
        }

        [Fact]
        public void NotificationReachesOnlyInterestedMediators()
        {
            Probe a = new Probe("OwnA", false, "x");
            Probe b = new Probe("OwnB", false, "y");
            // twin has the same name as a. The test expects only a to be reached, so a second
            // registration under a name already in use never receives notifications.
            Probe twin = new Probe("OwnA", false, "x");
            Facade.Instance.RegisterMediator(a);
            Facade.Instance.RegisterMediator(b);
            Facade.Instance.RegisterMediator(twin);
            Facade.Instance.SendNotification("x", 1);
            // No probe lists "z", so nothing records it.
            Facade.Instance.SendNotification("z");
            Facade.Instance.RemoveMediator("OwnA");
            Facade.Instance.RemoveMediator("OwnB");
            // Once both names are removed, "x" reaches no one, so a keeps only "x:1".
            Facade.Instance.SendNotification("x", 2);

            Assert.Equal(new[] { "x:1" }, a.got);
            Assert.Empty(b.got);
            Assert.Empty(twin.got);
        }

        [Fact]
        public void MediatorMayRemoveItselfWhileHandling()
        {
            Probe leaving = new Probe("OwnLeaving", true, "x");
            Probe staying = new Probe("OwnStaying", false, "x");
            Facade.Instance.RegisterMediator(leaving);
            Facade.Instance.RegisterMediator(staying);
            // leaving removes itself during the first delivery. staying must still get that
            // notification and the next one, while leaving keeps only the first.
            Facade.Instance.SendNotification("x", 1);
            Facade.Instance.SendNotification("x", 2);
            // Unregistered so that no probe stays in the shared Facade for later tests.
            Facade.Instance.RemoveMediator("OwnStaying");

            Assert.Equal(new[] { "x:1" }, leaving.got);
            Assert.Equal(new[] { "x:1", "x:2" }, staying.got);
        }
    }
}
