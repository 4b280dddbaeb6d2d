/// <summary>
/// Seven difficulty levels, 0 to 6. Enemies index seven-entry tables with it.
/// </summary>
public enum Difficulty
{
    BABY_STEPS_VERY_EASY = 0,
    TAKE_IT_EASY_EASY = 1,
    BRING_IT_ON_NORMAL = 2,
    HURT_ME_PLENTY_HARD = 3,
    NO_MERCY_VERY_HARD = 4,
    NIGHTMARE_INSANE = 5,
    ONE_HIT_HELL = 6
}
