/*
 * Answers navigation questions over an ordered array of chapters, each holding an ordered array of
 * levels, all taken from the definition given to the constructor. Chapter lookups find the given
 * chapter by its position in that array. Level lookups scan the chapters in order until one
 * contains the level.
 */
using System.Collections.Generic;
using System.Linq;

using Assets.game.model.levels;

namespace Assets.game.logic.levelsRepo
{
	public class LevelsRepo
	{
		public LevelsRepo(LevelsRepoDef def)
		{
			m_def = def;
		}

		public ChapterDef[] GetChapters()
		{
			return m_def.chapters;
		}

		public IEnumerable<ChapterDef> GetPrevChapters(ChapterDef chapterDef)
		{
			var index = System.Array.IndexOf(m_def.chapters, chapterDef);
			// IndexOf returns -1 for a chapter not in the array, so both the first chapter and an
			// unknown chapter yield an empty sequence.
			if (index <= 0)
			{
				return new ChapterDef[0];
			}
			return m_def.chapters.Take(index);
		}

		public ChapterDef GetPrevChapter(ChapterDef chapterDef)
		{
			var index = System.Array.IndexOf(m_def.chapters, chapterDef);
			if (index <= 0)
			{
				return null;
			}
			return m_def.chapters[index - 1];
		}

		public ChapterDef GetNextChapter(ChapterDef chapterDef)
		{
			var index = System.Array.IndexOf(m_def.chapters, chapterDef);
			// An unknown chapter gives index -1, which passes this check when the array is
			// non-empty and so returns chapters[0]. With an empty array, Length - 1 is -1, so the
			// result is null.
			if (index >= (m_def.chapters.Length - 1))
			{
				return null;
			}
			return m_def.chapters[index + 1];
		}


		public ChapterDef GetChapter(LevelDef levelDef)
		{
			for (int i = 0; i < m_def.chapters.Length; ++i)
			{
				var chapter = m_def.chapters[i];
				var index = System.Array.IndexOf(chapter.levels, levelDef);
				if (index > -1)
				{
					return chapter;
				}
			}
			return null;
		}

		public LevelDef GetNextLevelInChapter(LevelDef levelDef)
		{
			for (int i = 0; i < m_def.chapters.Length; ++i)
			{
				var chapter = m_def.chapters[i];
				var index = System.Array.IndexOf(chapter.levels, levelDef);
				// Only the first chapter that contains the level counts, and the next level never
				// crosses into the following chapter.
				if (index == -1)
				{
					continue;
				}
				if (index == chapter.levels.Length - 1)
				{//if last level of the chapter
					return null;
				}
				return chapter.levels[index + 1];
			}
			return null;
		}

		readonly LevelsRepoDef m_def;
	}
}
