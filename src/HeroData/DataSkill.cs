/*
 * Holds a skill id and its level, and packs both into one combined key for lookups that need the
 * level.
 */
using Proto;

namespace HeroData
{
    public class DataSkill
    {
        private int _id;
        private int _lv;

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="id">技能id</param>
        /// <param name="lv">技能等级</param>
        public DataSkill(int id, int lv = 0)
        {
            _id = id;
            _lv = lv;
        }

        public int Id
        {
            get { return _id; }
        }
        public int SkillIdWithLv {
            get
            {
                // Packs the id into thousands and the level below; id 12 at level 3 gives 12003.
                // Levels of 1000 or more spill into the id part.
                return _id * 1000 + _lv;
            }
        }
        public int Lv
        {
            get { return _lv; }
            set { _lv = value; }
        }
    }
}
