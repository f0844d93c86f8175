/*
 * Exercises the game's menu, achievement, character, ad, analytics and effect code through its
 * public fields and handlers, asserting what each shows or saves. Each test seeds rows into
 * LocalRepository, or builds components by hand, before loading a scene or activating objects,
 * since screens read that data when they start. EngineHost.Frame, Frames and Advance then run
 * frames or pass seconds, so waits, pooled effects and deferred work resolve before the asserts.
 * Static events subscribed here are removed in a finally block. The helpers at the end build the
 * fixtures shared by the tests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Plugins.SmartLevelsMap.Scripts;
using DoozyUI;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.Monetization;
using UnityEngine.UI;
using Xunit;

namespace SolveTec.Tests
{
    /// <summary>
    /// Jobs 22-26, 28, 30, 31 (menus, achievements, characters, ads, effects, small rules) and
    /// the rules they rest on.
    /// </summary>
    public class MenuTests : World
    {
        // ---------------- jobs ----------------

        [Fact]
        public void Job22_Upgrades()
        {
            // Level1 gives 1000 adapts, 75 seconds and 2 stars; the two Life upgrades below cost
            // 200 and 300, leaving the 500 the stats panel shows.
            Home(Progress(Example.Scenes.Level1, 1000, 75, 2));
            var life = Get<PassiveRowGUI>("LifeRow");
            var stats = Get<StatsGUI>("Stats");
            Assert.Equal("200", life.nextPriceLabel.text);

            life.AddButtonClick();
            life.AddButtonClick();
            EngineHost.Frame();

            // Each upgrade is stored as its own PassiveStat row, so the prices paid are listed in
            // order.
            Assert.Equal(new[] { 200, 300 }, PlayerStats.GetPassiveStats("Life").Select(p => p.price));
            // The expected next price grows by half each step: 200, 300, then 450.
            Assert.Equal("450", life.nextPriceLabel.text);
            Assert.Equal("2", life.nextEvolvePriceLabel.text);
            // Life starts at 3 (see the reset in Job23), and each of the two upgrades adds one,
            // giving 5.
            Assert.Equal("Life: 5", life.infoText.text);
            // Of the five level icons, only the bought levels are white.
            Assert.Equal(2, life.iconContainer.Cast<Transform>().Count(i => i.GetComponent<Image>().color == Color.white));
            Assert.Equal(5, life.iconContainer.childCount);
            // Evolve points start at 5 and each upgrade here costs one, so 5 - 2 = 3.
            Assert.Equal(3, Settings.EvolvePoints);
            Assert.Equal("3", Get<EvolvePointsAvailable>("EvolvePoints").availableEvolvesText.text);
            // 75 seconds formats as 01:15.
            Assert.Equal(new[] { "500", "3", "2", "01:15" }, new[] { stats.score.text, stats.evolves.text, stats.stars.text, stats.time.text });
            Assert.Equal(2, AchievementManager.achievementMap["EVOLVED"].progress.progress);
        }

        [Fact]
        public void Job23_ResetSkillsByAd()
        {
            Home(Progress(Example.Scenes.Level1, 1000, 0, 0));
            var life = Get<PassiveRowGUI>("LifeRow");
            life.AddButtonClick();
            life.AddButtonClick();
            Get<PassiveRowGUI>("SizeRow").AddButtonClick();
            Assert.Equal(2, Settings.EvolvePoints);
            var skill = Get<SkillAction>("ResetSkills");

            // The loading label adds a dot as time passes; 0.35 s is enough for the second dot.
            skill.OnAdLoading();
            Assert.Equal("Loading.", skill.statusText.text);
            EngineHost.Advance(0.35f);
            Assert.Equal("Loading..", skill.statusText.text);

            // A failed ad shows the failure state and leaves all three upgrades in place.
            Monetization.NextResult = ShowResult.Failed;
            skill.ActionButtonClicked();
            EngineHost.Advance(1);
            Assert.Equal("Load failed", skill.statusText.text);
            Assert.Equal(skill.failedColor, skill.backgroundImage.color);
            Assert.Equal(3, PlayerStats.PassiveStatList.Count);

            // The skipped result only marks the ad as loaded; the click after it performs the
            // reset.
            Monetization.NextResult = ShowResult.Skipped;
            skill.ActionButtonClicked();
            Assert.Equal("Play Ad", skill.statusText.text);
            Assert.Equal(skill.loadedColor, skill.backgroundImage.color);

            skill.ActionButtonClicked();
            // The reset is not applied at once: the rows are still there until the next frame
            // runs.
            Assert.Equal(3, PlayerStats.PassiveStatList.Count);
            EngineHost.Frame();
            Assert.Empty(PlayerStats.PassiveStatList);
            // The reset refunds the three evolve points spent, restoring 5, and the Life row
            // returns to its base value and first price.
            Assert.Equal(5, Settings.EvolvePoints);
            Assert.Equal("Life: 3", life.infoText.text);
            Assert.Equal("200", life.nextPriceLabel.text);
            // Three SKILL_ACTION events are expected, one per click on the action button.
            Assert.Equal(3, Analytics.Events.Count(e => e.name == "SKILL_ACTION" && (string)e.parameters["name"] == "ResetSkills"));
        }

        [Fact]
        public void Job24_Achievements()
        {
            // SHARE is saved as completed but unclaimed before Home loads, so its row must offer
            // the claim at once.
            LocalRepository.Instance.Insert(new AchievementProgress { key = "SHARE", progress = 1, isCompleted = true });
            Home();
            var evolved = AchievementManager.achievementMap["EVOLVED"].achievement;
            var rows = EngineHost.SceneObjects.Select(g => g.GetComponent<AchievementRow>()).Where(r => r != null).ToList();
            var row = rows.Single(r => r.achievement == evolved);
            // Each row shows its own achievement at once; a completed one can be claimed.
            Assert.Equal(("Evolved", "0/5"), (row.achievementName.text, row.untilComplete.text));
            Assert.True(rows.Single(r => r.achievement.key == "SHARE").claimButton.interactable);
            // The badge should take this color once the reward is claimed, as the assert after the
            // claim checks.
            row.badgeCompletedColor = Color.yellow;

            evolved.UpdateAchievement(3);
            Assert.Equal("3/5", row.untilComplete.text);
            Assert.False(row.claimButton.interactable);
            evolved.UpdateAchievement(4);
            // The updates add up (3 + 4 + 1 = 8) past the target of 5, yet the row reads 5/5, and
            // completion is reported exactly once: one notification and one analytics event.
            evolved.UpdateAchievement(1);
            Assert.Equal("5/5", row.untilComplete.text);
            Assert.True(row.claimButton.interactable);
            Assert.Single(UIManager.Notifications, n => n.prefabName == "AchievementNotification" && n.title == "Evolved");
            Assert.Single(Analytics.Events, e => e.name == "GAINED_ACHIEVEMENT" && (string)e.parameters["name"] == "Evolved");
            Assert.True(Saved("EVOLVED").isCompleted);

            // Claiming adds two evolve points (5 → 7) and marks the saved progress claimed. The
            // label updates only after a second passes.
            row.ClaimReward();
            EngineHost.Advance(1);
            Assert.Equal(7, Settings.EvolvePoints);
            Assert.True(Saved("EVOLVED").isClaimed);
            Assert.False(row.claimButton.interactable);
            Assert.Equal(Color.yellow, row.badge.color);
            Assert.Equal("7", Get<EvolvePointsAvailable>("EvolvePoints").availableEvolvesText.text);
            // Only claimed achievements count toward the score: SHARE is completed but unclaimed,
            // so the total stays at EVOLVED's 10.
            Assert.Equal("10/70", Get<AchievementHeader>("AchievementHeader").achievementScoreText.text);
            Assert.Equal(10, AchievementManager.Instance.currentTotalScore);
            Assert.Equal("10", Get<AchievementPointsAvailable>("AchievementPoints").achievementScoreText.text);
            Assert.Equal("10/40", Get<AchievementCategory>("ProgressAchievements").untilCompleteText.text);
            Assert.Equal("0/20", Get<AchievementCategory>("LevelsAchievements").untilCompleteText.text);

            // Progress made in Home is saved when a level starts.
            var richest = AchievementManager.achievementMap["RICHEST_FIN"].achievement;
            // These two additive updates give 200; the value reaches LocalRepository only once
            // Level1 has loaded and run a frame.
            richest.UpdateAchievement(100);
            richest.UpdateAchievement(100);
            EngineHost.LoadScene(Example.Scenes.Level1);
            EngineHost.Frame();
            Assert.Equal(200, Saved("RICHEST_FIN").progress);
        }

        [Fact]
        public void Job25_Characters()
        {
            var fin = Character("FIN", "Fin");
            var ray = Character("RAY", "Ray");
            // The saved row marks RAY active, so the detail screen should open on Ray (index 1)
            // and the spawn point should create Ray.
            LocalRepository.Instance.Insert(new Character { key = "RAY", name = "Ray", active = true, unlocked = true });
            var manager = Build<CharacterManager>("CharacterManager");
            manager.playerCharacters = new List<PlayerCharacter> { fin, ray };
            // Parts fills in the child UI pieces the component needs before it is activated.
            var detail = Example.Scenes.Parts(Build<CharacterDetailGUI>("Detail"));
            detail.playerCharacters = manager.playerCharacters;
            detail.primaryAbility = Example.Scenes.Parts(Child<AbilityRowGUI>(detail, "Primary"));
            detail.secondaryAbility = Example.Scenes.Parts(Child<AbilityRowGUI>(detail, "Secondary"));
            var cell = Example.Scenes.Parts(Build<CharacterCellGUI>("Cell"));
            cell.playerCharacter = fin;
            cell.detailGUI = detail;
            var spawn = Build<PlayerSpawnPoint>("SpawnPoint");
            spawn.transform.position = new Vector3(3, 4, 0);
            Activate(manager, detail, cell, spawn);
            EngineHost.Frame();

            Assert.Same(ray, detail.selectedCharacter);
            Assert.Equal(1, detail.index);
            Assert.Equal("Fin", cell.characterName.text);
            Assert.Same(fin.characterImage, cell.characterImage.sprite);
            // The spawned object is named after Ray's prefab with Unity's (Clone) suffix and
            // placed at the spawn point.
            var spawned = EngineHost.SceneObjects.Single(g => g.name == "Ray(Clone)");
            Assert.Equal(new Vector3(3, 4, 0), spawned.transform.position);

            // Clicking a cell shows that cell's character in the detail panel; the secondary
            // ability row shows the skill name.
            cell.OnClick();
            Assert.Equal("Fin", detail.characterName.text);
            Assert.Same(fin.characterImage, detail.characterImage.sprite);
            Assert.Equal(fin.primaryAbility.detail, detail.primaryAbility.detail.text);
            Assert.Equal("SPIN", detail.secondaryAbility.abilityName.text);
        }

        [Fact]
        public void Job26_SkillOrb()
        {
            var blaster = Ability<BlasterAbility>("BLASTER", "Fires a blast");
            var orb = Build<SkillOrb>("Orb");
            orb.ability = blaster;
            orb.icon = orb.gameObject.AddComponent<SpriteRenderer>();
            Activate(orb);
            EngineHost.Frame();
            Assert.Same(blaster.sprite, orb.icon.sprite);
            Assert.False(Settings.HasAbility("BLASTER"));

            // Application.Quit is expected to write the saved preferences to PlayerPrefs.json
            // under DataPath, with an entry for the BLASTER key.
            orb.ObtainSkill();
            Application.Quit();

            Assert.True(Settings.HasAbility("BLASTER"));
            Assert.Contains("\"BLASTER\":\"i:1\"", System.IO.File.ReadAllText(System.IO.Path.Combine(EngineHost.DataPath, "PlayerPrefs.json")));
            // One notification is expected, carrying the skill name as title and the ability's
            // sprite as icon.
            Assert.Equal(("SkillNotification", "BLASTER", "Skill unlocked!", blaster.sprite),
                UIManager.Notifications.Select(n => (n.prefabName, n.title, n.message, n.icon)).Single());
        }

        [Fact]
        public void Job28_AdsAndAnalytics()
        {
            // An event logged before any AnalyticsDispatcher exists reaches Unity Analytics but
            // not Facebook.
            AnalyticsDispatcher.LogEvent("EARLY", new Dictionary<string, object> { { "n", 1 } });
            Assert.Empty(FB.LoggedEvents);

            var ads = Build<AdManager>("AdManager");
            Activate(ads, Build<AnalyticsDispatcher>("Analytics"));
            // Before the service is initialised no placement is ready: the ad fails.
            var results = new List<string>();
            // This first request happens before the service is ready, so only the failed callback
            // runs.
            ads.ShowRewarded(() => results.Add("finished"), () => results.Add("skipped"), () => results.Add("failed"));
            EngineHost.Frame();
            // The third argument becomes Facebook's valueToSum (2f), and the dispatcher now
            // forwards the event to both services.
            AnalyticsDispatcher.LogEvent("LATE", new Dictionary<string, object> { { "n", 2 } }, 2);

            Assert.Equal(new[] { "EARLY", "LATE" }, Analytics.Events.Select(e => e.name));
            var late = Assert.Single(FB.LoggedEvents);
            Assert.Equal(("LATE", 2f, 2), (late.name, late.valueToSum.Value, (int)late.parameters["n"]));

            // Each result is expected to pick its matching callback, appended after the earlier
            // failure.
            foreach (var result in new[] { ShowResult.Finished, ShowResult.Skipped, ShowResult.Failed })
            {
                Monetization.NextResult = result;
                ads.ShowRewarded(() => results.Add("finished"), () => results.Add("skipped"), () => results.Add("failed"));
            }
            Assert.Equal(new[] { "failed", "finished", "skipped", "failed" }, results);
            // Every ad shown is expected to use the rewardedVideo placement.
            Assert.All(Monetization.Shown, s => Assert.Equal("rewardedVideo", s.placementId));
        }

        [Fact]
        public void Job30_Effects()
        {
            Home();
            var effects = Singleton<EffectManager>.Instance;
            // The label is taken from a pool; the pool holding a single object proves no extra
            // instance was made.
            effects.labelEffect.StartEffect("+5", new Vector3(1, 2, 0), effects.goldIcon, EffectColor.Green);
            var label = effects.labelEffect.pool.pooledObjects.Single().GetComponent<EffectLabel>();
            Assert.True(label.gameObject.activeSelf);
            Assert.Equal(("+5", Color.green, effects.goldIcon), (label.label.text, label.label.color, label.spriteRenderer.sprite));
            // After 2.1 seconds the label is expected to be back in the pool, inactive, and the
            // next StartEffect reuses that same object.
            EngineHost.Advance(2.1f);
            Assert.False(label.gameObject.activeSelf);
            effects.labelEffect.StartEffect("+7", Vector3.zero);
            Assert.Same(label.gameObject, effects.labelEffect.pool.pooledObjects.Single());
            Assert.Equal("+7", label.label.text);

            var fish = new GameObject("Fish");
            var emote = fish.AddComponent<RandomEmote>();
            emote.emote = fish.transform;
            // The happy emote takes an emoji from its own pool and follows the fish transform.
            emote.happyEmote();
            var emoji = effects.emojiHappy.pool.pooledObjects.Single();
            fish.transform.position = new Vector3(5, 6, 0);
            // After two frames the emoji is expected to have moved to the fish's new position, and
            // 1.1 s later to have gone back to the pool.
            EngineHost.Frames(2);
            Assert.Equal(fish.transform.position, emoji.transform.position);
            EngineHost.Advance(1.1f);
            Assert.False(emoji.activeSelf);
        }

        [Fact]
        public void Job31_SmallRules()
        {
            // Minutes are not folded into hours: 3725 s is 62 minutes 5 seconds. Fractions are cut
            // off, so 59.9 gives 00:59.
            Assert.Equal("62:05", 3725f.FloatToFormattedTime());
            Assert.Equal("00:59", 59.9f.FloatToFormattedTime());
            // The MS form adds hundredths: 61.257 s is 1 minute, 1 second and 25 hundredths.
            Assert.Equal("01:01:25", 61.257f.FloatToFormattedTimeMS());

            var curve = new SplineCurve();
            // The curve runs from the second point to the third; the outer two only shape it, so t
            // = 0 and t = 1 give (1,0) and (2,1).
            curve.ApplyPoints(new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, 1), new Vector2(3, 1));
            Assert.Equal(new Vector2(1, 0), curve.GetPoint(0));
            Assert.Equal(new Vector2(2, 1), curve.GetPoint(1));
            // With these evenly spaced points the middle of the curve is the midpoint (1.5, 0.5).
            Assert.Equal(new Vector2(1.5f, 0.5f), curve.GetPoint(0.5f));

            var stat = new Stat();
            stat.AddValue(5);
            var holder = new GameObject("Holder");
            var timed = Modifier(holder, stat, 3, 1);
            Modifier(holder, stat, -2, 0);
            // Base 5 plus the timed +3 and the permanent -2 gives 6; once the 1-second modifier
            // ends, 5 - 2 = 3.
            Assert.Equal(6, stat.GetValue());
            EngineHost.Advance(1.1f);
            Assert.Equal(3, stat.GetValue());
            // Unity's overloaded bool is false for a destroyed object, so the timed modifier
            // component has been removed from the holder.
            Assert.False(timed);
            Assert.Single(holder.GetComponents<Modifier>());
            stat.ResetStat();
            // The reset leaves a value of 0, a single base entry and no modifiers.
            Assert.Equal((0, 1, false), (stat.GetValue(), stat.GetBaseCount(), stat.HasModifier()));
        }

        // ---------------- rules ----------------

        [Fact]
        public void PlayerStats_Totals()
        {
            LocalRepository.Instance.Insert(Progress("A", 300, 61.5f, 2));
            LocalRepository.Instance.Insert(Progress("B", 100, 30, 3));
            PlayerStats.AddPassiveStat(new PassiveStat { type = "Life", price = 300, evolvePrice = 1 });
            PlayerStats.AddPassiveStat(new PassiveStat { type = "Attack", price = 100, evolvePrice = 2 });
            PlayerStats.AddPassiveStat(new PassiveStat { type = "Life", price = 150, evolvePrice = 1 });
            LocalRepository.Instance.Insert(new AchievementProgress { key = "A", achievementPoints = 10, isCompleted = true, isClaimed = true });
            LocalRepository.Instance.Insert(new AchievementProgress { key = "B", achievementPoints = 20, isCompleted = true });

            // Score 300 + 100 = 400, time 61.5 + 30 = 91.5 and stars 2 + 3 = 5. Used evolves sum
            // evolvePrice: 1 + 2 + 1 = 4. Only the claimed achievement's 10 points count.
            Assert.Equal((400, 91.5f, 5, 4, 10), (PlayerStats.GetTotalScore(), PlayerStats.GetTotalTime(), PlayerStats.GetTotalStars(),
                PlayerStats.GetUsedEvolves(), PlayerStats.GetAchievementPoints()));
            // Available adapts are total score minus all prices paid: 400 - (300 + 100 + 150) =
            // -150, so the value can go negative.
            Assert.Equal(-150, PlayerStats.GetAvailableAdapts());
            // Rows of one type come back in ascending price order; an unknown type gives an empty
            // sequence.
            Assert.Equal(new[] { 150, 300 }, PlayerStats.GetPassiveStats("Life").Select(p => p.price));
            Assert.Empty(PlayerStats.GetPassiveStats("Size"));

            // Removing the 300 row refunds its price: 400 - 250 = 150, and the row is deleted from
            // the repository.
            PlayerStats.RemovePassiveStat(PlayerStats.GetPassiveStats("Life").Last());
            Assert.Equal(150, PlayerStats.GetAvailableAdapts());
            Assert.Equal(2, LocalRepository.Instance.GetAll<PassiveStat>().Count());
        }

        [Fact]
        public void PassiveRow_PricesAndChecks()
        {
            Home(Progress(Example.Scenes.Level1, 500, 0, 0));
            var speed = Get<PassiveRowGUI>("SpeedRow");
            // Records every one-shot clip the sound manager plays, so the click and fail sounds
            // can be checked.
            var sfx = Singleton<SoundManager>.Instance.sfxSource.OneShots;
            int adapts = 0, evolves = 0;
            PassiveRowGUI.InsufficientAdapts onAdapts = () => adapts++;
            GameSettings.InsufficientEvolves onEvolves = () => evolves++;
            // These are static events, so the handlers are removed in finally; otherwise they
            // would outlive this test and keep counting in other tests.
            PassiveRowGUI.OnInsufficientAdapts += onAdapts;
            GameSettings.OnInsufficientEvolves += onEvolves;
            try
            {
                speed.AddButtonClick();
                speed.AddButtonClick();
                // With 500 adapts, the 200 and 300 upgrades succeed and the third (450) fails for
                // lack of adapts. That fires the event once and plays the fail sound, and evolve
                // points drop from 5 to 3.
                speed.AddButtonClick();
                Assert.Equal((1, 0, 3), (adapts, evolves, Settings.EvolvePoints));
                Assert.Same(speed.onFailSound, sfx.Last());

                speed.RemoveButtonClick();
                Settings.EvolvePoints = 0;
                // With no evolve points, the upgrade is refused through the evolves event and the
                // list keeps only the 200 row.
                speed.AddButtonClick();
                Assert.Equal((1, 1, 0), (adapts, evolves, Settings.EvolvePoints));
                Assert.Equal(new[] { 200 }, PlayerStats.GetPassiveStats("Speed").Select(p => p.price));

                // With AdFree set, the next upgrade goes through at 0 evolve points (300). The one
                // after fails on adapts again, since 200 + 300 + 450 exceeds 500.
                Settings.AdFree = 1;
                speed.AddButtonClick();
                speed.AddButtonClick();
                Assert.Equal((2, 1, 0), (adapts, evolves, Settings.EvolvePoints));
                Assert.Equal(new[] { 200, 300 }, PlayerStats.GetPassiveStats("Speed").Select(p => p.price));
                Assert.Same(speed.onFailSound, sfx.Last());
                Assert.Contains(speed.onClickSound, sfx);
            }
            finally
            {
                PassiveRowGUI.OnInsufficientAdapts -= onAdapts;
                GameSettings.OnInsufficientEvolves -= onEvolves;
            }

            LocalRepository.Instance.Insert(Progress("Rich", 10000, 0, 0));
            var size = Get<PassiveRowGUI>("SizeRow");
            for (int i = 0; i < 5; i++)
                size.AddButtonClick();
            // Each price is half again the last, cut to a whole number: 675 × 1.5 = 1012.5 gives
            // 1012. At five upgrades the row is full, so its cost is hidden and the add button
            // disabled.
            Assert.Equal(new[] { 200, 300, 450, 675, 1012 }, PlayerStats.GetPassiveStats("Size").Select(p => p.price));
            Assert.False(size.cost.activeSelf);
            Assert.False(size.addButton.interactable);
            Assert.Equal(5, AchievementManager.achievementMap["EVOLVED"].progress.progress);
            Assert.True(AchievementManager.achievementMap["EVOLVED"].isCompleted);
        }

        [Fact]
        public void PassiveRow_AbilityRowUnlocksWithTheSkill()
        {
            Home(Progress(Example.Scenes.Level1, 1000, 0, 0));
            var row = Example.Scenes.Parts(Build<PassiveRowGUI>("BlasterRow"));
            row.statType = "BLASTER";
            row.isAbility = true;
            row.abilityLevel1 = Ability<BlasterAbility>("BLASTER", "Blast 1");
            row.abilityLevel2 = Ability<BlasterAbility>("BLASTER", "Blast 2");
            row.abilityLevel3 = Ability<BlasterAbility>("BLASTER", "Blast 3");
            Activate(row);
            // The row starts locked while the skill is not owned; the second icon already shows
            // the level-2 ability's sprite.
            Assert.True(row.lockedPanel.activeSelf);
            Assert.False(row.addButton.interactable);
            Assert.Same(row.abilityLevel2.sprite, row.icon2.sprite);

            // Owning the skill and refreshing the row unlocks it and shows the level-1 detail.
            Settings.Blaster = 1;
            row.UpdateRow();
            Assert.True(row.unlockedPanel.activeSelf);
            Assert.True(row.addButton.interactable);
            Assert.Equal(("Blast 1", "BLASTER"), (row.infoText.text, row.nameText.text));

            // Upgrading an ability row makes it the secondary ability and moves the text to level
            // 2. The bought icon turns white and the next one yellow.
            row.AddButtonClick();
            Assert.Equal("BLASTER", Settings.SecondaryAbility);
            Assert.Equal("Blast 2", row.infoText.text);
            Assert.Equal((Color.white, Color.yellow), (row.icon1.color, row.icon2.color));
        }

        [Fact]
        public void Achievement_ProgressAddedOrHighestAndCompletedOnce()
        {
            Home();
            var rich = AchievementManager.achievementMap["RICHEST_FIN"].achievement;
            // With false, the higher value wins (300 over 200) and is saved at once. The default
            // call then adds 100, giving 400 in memory only until UpdateProgress saves it.
            rich.UpdateAchievement(300, false);
            rich.UpdateAchievement(200, false);
            Assert.Equal(300, Saved("RICHEST_FIN").progress);
            rich.UpdateAchievement(100);
            Assert.Equal(400, AchievementManager.achievementMap["RICHEST_FIN"].progress.progress);
            Singleton<AchievementManager>.Instance.UpdateProgress(GameState.Paused);
            Assert.Equal(400, Saved("RICHEST_FIN").progress);

            var share = AchievementManager.achievementMap["SHARE"].achievement;
            // SHARE completes and saves once, with progress 1, and raises a single notification.
            share.UpdateAchievement(3, false);
            share.UpdateAchievement(1);
            Assert.True(share.IsCompleted());
            Assert.Equal((1, true), (Saved("SHARE").progress, Saved("SHARE").isCompleted));
            Assert.Single(UIManager.Notifications);

            // Reloading keeps each achievement's completion as saved: SHARE stays complete and
            // RICHEST_FIN does not.
            Singleton<AchievementManager>.Instance.LoadAchievements();
            Assert.True(share.IsCompleted());
            Assert.False(rich.IsCompleted());
        }

        [Fact]
        public void CharacterManager_MergesRowsWithAssets()
        {
            var fin = Character("FIN", "Fin");
            var ray = Character("RAY", "Ray");
            // Rows join the character assets by key: GHOST has no asset and is dropped, and RAY
            // has no row, so its character is null.
            LocalRepository.Instance.Insert(new Character { key = "FIN", unlocked = true });
            LocalRepository.Instance.Insert(new Character { key = "GHOST", active = true });
            var manager = Build<CharacterManager>("CharacterManager");
            manager.playerCharacters = new List<PlayerCharacter> { fin, ray };
            Activate(manager);

            Assert.Equal(new[] { "FIN", "RAY" }, manager.characterPlayerMap.Keys);
            Assert.True(manager.characterPlayerMap["FIN"].character.unlocked);
            Assert.Null(manager.characterPlayerMap["RAY"].character);
            // No listed asset is active, and fin is the one expected back.
            Assert.Same(fin, manager.GetActiveCharacter());
        }

        [Fact]
        public void Effects_FrameLabelMarkersBubbleAndDestroy()
        {
            var camera = new GameObject("MainCamera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            new GameObject("Fps").AddComponent<FPSDisplay>();
            var target = new GameObject("Target");
            var track = Example.Scenes.Parts(Build<CanvasTrack>("Marker"));
            track.linkedObject = target;
            var bubble = Build<BubbleExpression>("Bubble");
            int popups = 0;
            bubble.OnBubblePopup = new UnityEvent();
            bubble.OnBubblePopup.AddListener(() => popups++);
            var gone = new GameObject("Gone").AddComponent<Destroy>();
            Activate(track, bubble);

            // Sixty frames are run before reading the frame-time label shown by the FPS display.
            EngineHost.Frames(60);
            Assert.Equal("16.6 ms (60 fps)", GUI.Labels.Single());
            // The marker icon stays hidden while the target is at the origin. Moved to (30, -20),
            // the icon appears and is anchored at the right-bottom edge, (1, 0).
            Assert.False(track.displayIcon.activeSelf);
            target.transform.position = new Vector3(30, -20, 0);
            EngineHost.Frame();
            Assert.True(track.displayIcon.activeSelf);
            Assert.Equal(new Vector2(1, 0), track.rect.anchorMin);

            bubble.DisableBubble();
            bubble.gameObject.SetActive(true);
            // Two popups are counted by this point, after the first activation, DisableBubble and
            // re-enabling the object.
            Assert.Equal(2, popups);
            gone.DestroyObject();
            // Unity destroys objects at the end of a frame, so a frame must run before the
            // destroyed object compares as false.
            EngineHost.Frame();
            Assert.False(gone);
        }

        // ---------------- helpers ----------------

        static GameSettings Settings => Singleton<GameSettings>.Instance;

        /// <summary>
        /// Progress rows must be inserted before Home loads, because the screens read them when the
        /// scene starts; the closing frame lets their start-up code run.
        /// </summary>
        static void Home(params LevelProgress[] progress)
        {
            foreach (var row in progress)
                LocalRepository.Instance.Insert(row);
            Example.Scenes.Register();
            EngineHost.LoadScene("Home");
            EngineHost.Frame();
        }

        static LevelProgress Progress(string key, int score, float time, int stars)
        {
            // Every row is marked completed, so each one counts toward the totals.
            return new LevelProgress { levelKey = key, bestScore = score, bestTime = time, stars = stars, isCompleted = true };
        }

        static AchievementProgress Saved(string key)
        {
            // Single throws if the key has no saved row or has more than one.
            return LocalRepository.Instance.GetAll<AchievementProgress>().Single(p => p.key == key);
        }

        static T Get<T>(string name) where T : Component
        {
            // Single requires exactly one scene object with this name; GetComponent returns null
            // if that object lacks the component.
            return EngineHost.SceneObjects.Single(g => g.name == name).GetComponent<T>();
        }

        /// <summary>A root object, inactive until Activate, as a scene holds it before loading.</summary>
        static T Build<T>(string name) where T : Component
        {
            // The object starts inactive so the test can set fields before Unity runs Awake and
            // OnEnable on activation.
            var go = new GameObject(name);
            go.SetActive(false);
            go.AddComponent<RectTransform>();
            return go.AddComponent<T>();
        }

        static T Child<T>(Component parent, string name) where T : Component
        {
            var go = new GameObject(name);
            // With false, the child keeps its local values instead of its world position.
            go.transform.SetParent(parent.transform, false);
            go.AddComponent<RectTransform>();
            return go.AddComponent<T>();
        }

        static void Activate(params Component[] components)
        {
            foreach (var c in components)
                c.gameObject.SetActive(true);
        }

        static T Ability<T>(string skill, string detail) where T : Ability
        {
            // The sprite is named after the detail text, so each test ability gets its own sprite.
            var ability = ScriptableObject.CreateInstance<T>();
            ability.skillName = skill;
            ability.detail = detail;
            ability.sprite = Sprite.Create(detail);
            return ability;
        }

        static PlayerCharacter Character(string key, string name)
        {
            var character = ScriptableObject.CreateInstance<PlayerCharacter>();
            character.key = key;
            character.characterName = name;
            character.characterImage = Sprite.Create(name);
            // The prefab is named after the character, which is why the spawned copy is found as
            // "Ray(Clone)".
            character.prefab = EngineHost.CreatePrefab(name);
            character.primaryAbility = Ability<DashAbility>("DASH", name + " dashes");
            character.secondaryAbility = Ability<SpinAbility>("SPIN", name + " spins");
            return character;
        }

        /// <summary>A modifier as Speedup adds one: it takes itself off the stat when its time ends.</summary>
        static Modifier Modifier(GameObject holder, Stat stat, int value, float duration)
        {
            var modifier = holder.AddComponent<Modifier>();
            modifier.value = value;
            modifier.duration = duration;
            modifier.OnRemoveEvent = new ModifierEvent();
            // The stat drops the modifier when its remove event fires, which Job31 relies on when
            // the duration ends.
            modifier.OnRemoveEvent.AddListener(stat.RemoveModifier);
            stat.AddModifier(modifier);
            return modifier;
        }
    }
}
