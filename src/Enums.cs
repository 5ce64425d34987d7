/// <summary>
/// Enemy states and patrol steps; int constants, so they serve as case labels and int field values.
/// </summary>
public static class Enums
{
    public static class States
    {
        public const int Patrolling = 1;
        public const int Persecution = 2;
    }

    /// <summary>
    /// Consecutive in this order, as Patrol() advances with += 1.
    /// </summary>
    public static class PatrolStates
    {
        public const int Move = 1;
        public const int WaitWhileChangingDirection = 2;
        public const int ReverseMove = 3;
        public const int ReverseWaitWhileChangingDirection = 4;
    }
}
