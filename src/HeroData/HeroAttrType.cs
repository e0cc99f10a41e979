namespace HeroData
{
    /// <summary>
    /// Hero attribute ids: 100 plus the config attribute number AttributeMap maps from (Formula and
    /// Battle3DHPManager read 101..124 and 1001 by number), then those the config does not carry.
    /// A summon inherits every id from HERO_ATTR_HP_MAX up to HERO_ATTR_CAMP, current HP included.
    /// </summary>
    public enum HeroAttrType
    {
        HERO_ATTR_BASE = 100,
        HERO_ATTR_HP_MAX = 101,
        HERO_ATTR_ATK = 102,
        HERO_ATTR_DEF = 103,
        HERO_ATTR_CRIT = 104,
        HERO_ATTR_CRIT_RES = 105,
        HERO_ATTR_RATING = 106,
        HERO_ATTR_DODGE = 107,
        HERO_ATTR_HP_MAX_ADDITION = 108,
        HERO_ATTR_ATK_ADDITION = 109,
        HERO_ATTR_DEF_ADDITION = 110,
        HERO_ATTR_CRIT_ADDITION = 111,
        HERO_ATTR_CRIT_RES_ADDITION = 112,
        HERO_ATTR_RATING_ADDITION = 113,
        HERO_ATTR_DODGE_ADDITION = 120,
        HERO_ATTR_ARMOR_PENETRATION = 121,
        HERO_ATTR_CRIT_HURT_ADDITION = 122,
        HERO_ATTR_HURT_ADDITION = 123,
        HERO_ATTR_HURT_REDUCTION = 124,
        HERO_ATTR_MOVE_SPEED = 125,
        HERO_ATTR_ATTACK_SPEED = 126,
        HERO_ATTR_MOVE_SPEED_2 = 127,
        HERO_ATTR_AGILITY = 128,
        HERO_ATTR_ALL_SPEED = 129,
        // Chance in percent that a hit kills outright.
        Slash = 130,
        HERO_ATTR_CURRENT_HP = 1001,
        HERO_ATTR_CAMP = 1002,

        // A summon's inherited attributes are scaled from HERO_ATTR_HP_MAX through this one (103).
        HERO_ATTR_POW = HERO_ATTR_DEF,
        MaxHP = HERO_ATTR_HP_MAX,
        CurrHP = HERO_ATTR_CURRENT_HP,
        Dodge = HERO_ATTR_DODGE,
    }
}
