/// <summary>
/// Attack states kept in Element.priorityClass (AttackStatus). They lie above the target priority
/// classes 1-4 that SoldierBase uses (4 = base, 3 = invisible unit).
/// </summary>
public static class PriorityClass
{
    public const int AttackingNow = 5;
    public const int AttackAnimationEnd = 6;
}
