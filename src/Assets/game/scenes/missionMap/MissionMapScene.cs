/*
 * Builds the model for the levels-map screen. The chapter list comes from the levels repo, and a
 * fixed coming-soon entry is added at the end. Each chapter the account owns becomes a revealed
 * grid of numbered levels showing best time and stars. Every other chapter becomes a locked entry
 * with a level-completion lock, a star lock and a tap action. That action either opens the chapter
 * after a confirmation alert or runs a purchase command. The display values read account state
 * inside Atom.Func lambdas, and OpenChapter and BuyChapter change that same account state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.game.logic.account;
using Assets.game.logic.analytics;
using Assets.game.logic.levelsRepo;
using Assets.game.model.levels;
using Assets.game.model.shared.price;
using Assets.game.scenes.commands;
using Assets.game.scenes.helpers;
using Assets.game.views.levelsMap;
using Assets.game.views.levelsMap.chapters;
using Assets.game.views.levelsMap.gridItems;
using DraneTro.Async;
using DraneTro.Localization;
using DraneTro.Unity;

namespace Assets.game.scenes.missionMap
{
    internal class MissionMapScene : SingleViewScene<LM_View, ILevelMap>
    {
        /// <summary>
        /// Services are resolved from the Locator when the field initializers run, so they are
        /// ready before the constructor calls CreateLevelsMapModel.
        /// </summary>
        private readonly IAccount m_account = Locator.Resolve<IAccount>();
        private readonly LevelsRepo m_levelsRepo = Locator.Resolve<LevelsRepo>();
        private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
        private readonly PriceHelper m_priceHelper = new PriceHelper();

        public MissionMapScene()
        {
            SetHeader(new HeaderState
            {
                back = true,
                gold = true,
                ticket = true,
                settings = false,
                footer = true
            });

            // The model, including every chapter view model, is built here before the view is
            // shown.
            CreateView(Defines.UI.LevelsMap, CreateLevelsMapModel());
            view.Show();
        }

        protected override void OnBack()
        {
            // Back does not return to the previous scene directly; it opens the loader, which then
            // opens the main menu with the loader's progress handler.
            router.OpenLoader(progress => router.OpenMainMenu(progress));
        }

        /// <summary>
        /// Returns Future.Value() and does not use the progress handler.
        /// </summary>
        public Future Load(ProgressHandler progress)
        {
            return Future.Value();
        }

        private ILevelMap CreateLevelsMapModel()
        {
            // Chapters are numbered from 1 by their repo index. The second atom is the owned
            // chapter count plus one, capped at the repo's chapter count. For example, 2 owned out
            // of 5 gives 3, and 5 owned out of 5 gives min(6, 5) = 5.
            return new LevelMap(
                new LMChaptersList(Atom.Func(() => m_levelsRepo.GetChapters().Select((chapterDef, index) => 
                    CreateChapter(index + 1, chapterDef)).Union(new ILMChapter[] {new LMComingSoonChapter("comingsoon")}).ToArray()),
                Atom.Func(() => Math.Min(m_account.chapters.value.Length + 1, m_levelsRepo.GetChapters().Length)))
            );
        }

        private ILMChapter CreateChapter(int num, ChapterDef chapterDef)
        {
            // The chapter key decides the variant: if the account has it the chapter is revealed,
            // otherwise it is locked.
            return m_account.HasChapter(chapterDef.key) ? CreateRevealedChapterViewModel(num, chapterDef) : CreateLockedChapterViewModel(num, chapterDef);
        }

        private ILMChapter CreateRevealedChapterViewModel(int num, ChapterDef chapterDef)
        {
            // Level numbers run on across chapters. The offset is the total level count of all
            // earlier chapters. For example, with chapters of 10 and 12 levels, chapter 3 starts
            // at 22, so its first level is numbered 23.
            int levelsStartIndex = m_levelsRepo.GetChapters().Take(num - 1).Sum(def => def.levels.Length);
            return new LMRevealedChapter(
                chapterDef.key + " revealed",
                CreateChapterHeader(num, chapterDef),
                new LMGrid(Atom.Func(() => 
                    chapterDef.levels.Select((levelDef, index) =>
                        CreateLevel(levelsStartIndex + index + 1, levelDef)).ToArray())));
        }

        private ILMItem CreateLevel(int num, LevelDef levelDef)
        {
            var unlocked = Atom.Func(() => m_account.HasLevel(levelDef));
            // Level data is fetched only for unlocked levels; locked levels get null.
            var data = Atom.Func(() => unlocked.value ? m_account.GetDataForLevel(levelDef.key) : null);

            // Time and stars fall back to an empty string and 0 when the level is locked or has no
            // saved data.
            return new LMLevel(
                levelDef.key,
                Atom.Func(() => num.ToString()),
                Atom.Func(() => unlocked.value && data.value != null ? StringifySeconds(data.value.seconds) : String.Empty),
                unlocked,
                Atom.Func(() => unlocked.value && data.value != null ? data.value.stars : 0),
                () =>
                {
                    // A tap on an unlocked level opens its info screen with the global level
                    // number; a locked level only shows a toast.
                    if (unlocked.value)
                    {
                        LoadLevelInfo(num, levelDef);
                    }
                    else
                    {
                        context.Toast(Localization.Localize("LEVELSMAP_CHAPTER_LOCKED"));
                    }
                });
        }

        private void LoadLevelInfo(int levelNum, LevelDef levelDef)
        {
            var bundle = new LevelInfoBundle
            {
                levelNum = levelNum, 
                levelDef = levelDef
            };
            router.OpenLevelInfo(bundle);
        }

        private ILMChapter CreateLockedChapterViewModel(int num, ChapterDef chapterDef)
        {
            // prevLevels is a lazy query. Each atom that enumerates it asks GetPrevChapters again
            // on every evaluation.
            var prevChapter = m_levelsRepo.GetPrevChapter(chapterDef);
            IEnumerable<LevelDef> prevLevels = m_levelsRepo.GetPrevChapters(chapterDef).SelectMany(c => c.levels);

            // Every level in all earlier chapters must be unlocked on the account and also have
            // saved data. With no earlier levels the loop never runs and the result is true.
            Atom<bool> isLevelsCompleted = Atom.Func(() =>
            {
                foreach (LevelDef prevLevel in prevLevels)
                {
                    if (!m_account.HasLevel(prevLevel)) return false;
                    LevelData levelData = m_account.GetDataForLevel(prevLevel.key);
                    if (levelData == null) return false;
                }
                
                return true;
            });
            // The star count sums over all earlier chapters, with levels that have no data
            // counting as 0. The threshold it is compared against is only the immediately previous
            // chapter's starsToNext.
            Atom<int> starsCollected = Atom.Func(() => prevLevels.Sum(lvl =>
            {
                LevelData levelData = m_account.GetDataForLevel(lvl.key);
                return levelData == null ? 0 : levelData.stars;
            }));
            Atom<bool> isStarsCollected = Atom.Func(() => starsCollected.value >= prevChapter.starsToNext);
            // A free unlock needs both locks satisfied. For example, all levels done but 14 of 15
            // stars still leaves canUnlock false.
            Atom<bool> canUnlock = Atom.Func(() => isLevelsCompleted.value && isStarsCollected.value);
            
            // The first lock has an empty label; the second shows current and required stars. The
            // flag passed after the locks is true when the chapter can be unlocked or has a price
            // of any type other than None.
            return new LMLockedChapter(
                chapterDef.key + " locked",
                CreateChapterHeader(num, chapterDef),
                new LMChapterLock(isLevelsCompleted, Atom.Func(() => String.Empty)), 
                new LMChapterLock(isStarsCollected, Atom.Func(() => Localization.Localize("LEVELSMAP_CHAPTER_LOCK_STARS", "current", starsCollected.value, "total", prevChapter.starsToNext))),
                Atom.Func(() => canUnlock.value || chapterDef.price.type != PriceType.None),
                () =>
                {
                    // If the conditions are met the chapter opens for free; otherwise the tap goes
                    // to the purchase flow.
                    if (canUnlock.value)
                    {
                        OpenChapter(chapterDef);
                    }
                    else
                    {
                        BuyChapter(chapterDef);
                    }
                });
        }

        /// <summary>
        /// Asks for confirmation, naming the previous chapter. Only a Positive answer adds the
        /// chapter key and its first level, then reports analytics.
        /// </summary>
        private void OpenChapter(ChapterDef chapterDef)
        {
            ChapterDef prevChapter = m_levelsRepo.GetPrevChapter(chapterDef);
            var title = Localization.Localize("LEVELSMAP_CHAPTER_UNLOCK_POPUP_TITLE");
            var message = Localization.Localize("LEVELSMAP_CHAPTER_UNLOCK_POPUP_DESC", "prev_chapter", Localization.Localize(prevChapter.name));
            var ok = Localization.Localize("LEVELSMAP_CHAPTER_UNLOCK_POPUP_OK");

            router.Alert(title, message, true, ok).Then(button =>
            {
                if (button == AlertButton.Positive)
                {
                    m_account.AddChapter(chapterDef.key);
                    // The chapter's first level is added with it; this assumes the chapter has at
                    // least one level.
                    m_account.AddLevel(chapterDef.levels[0].key);
                    
                    m_analytics.OpenChapter(chapterDef.key);
                }
            });
        }

        private void BuyChapter(ChapterDef chapterDef)
        {
            ChapterDef prevChapter = m_levelsRepo.GetPrevChapter(chapterDef);
            var title = Localization.Localize("LEVELSMAP_CHAPTER_BUY_POPUP_TITLE");
            var message = Localization.Localize("LEVELSMAP_CHAPTER_BUY_POPUP_DESC", "chapter", Localization.Localize(chapterDef.name),     "prev_chapter", Localization.Localize(prevChapter.name));
            var ok = Localization.Localize("LEVELSMAP_CHAPTER_BUY_POPUP_OK", "price", m_priceHelper.GetLocalizedPrice(chapterDef.key, chapterDef.price));
            var no = Localization.Localize("LEVELSMAP_CHAPTER_BUY_POPUP_NO");
            
            // The chain starts from Future.Value() so the alert and the purchase run as steps of a
            // single future chain.
            Future.Value()
                .Then(() => router.Alert(title, message, true, ok, no))
                .Then(button =>
                {
                    // Any answer other than Positive resolves at once and nothing is bought.
                    if (button != AlertButton.Positive)
                        return Future.Value();

                    return Future.Value()
                        .Then(() => context.ExecuteCommand(new BuyItemCommand(chapterDef.key, chapterDef.price)))
                        .Then(result =>
                        {
                            // Only a Full result grants anything. It grants every level of the
                            // previous chapter (earlier chapters are not touched), then the new
                            // chapter's first level, then the chapter itself, then reports
                            // analytics.
                            if (result == BuyItemCommandResult.Full)
                            {
                                foreach (LevelDef prevLevel in prevChapter.levels)
                                {
                                    m_account.AddLevel(prevLevel.key);
                                }
                                m_account.AddLevel(chapterDef.levels[0].key);
                                m_account.AddChapter(chapterDef.key);
                                m_analytics.BuyChapter(chapterDef.key);
                            }
                        });
                });
        }

        private ILMChapterHeader CreateChapterHeader(int num, ChapterDef chapterDef)
        {
            return new LMChapterHeader(
                Atom.Func(() => Localization.Localize("LEVELSMAP_CHAPTER_NUM", "num", num)), 
                Atom.Func(() => Localization.Localize(chapterDef.name)));
        }

        private static string StringifySeconds(int seconds)
        {
            // Minutes are not padded and seconds are padded to two digits. For example, 125 gives
            // "2:05" and 3725 gives "62:05".
            return $"{seconds / 60}:{seconds % 60:00}";
        }
    }
}
