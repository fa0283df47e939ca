/// <summary>
/// The ball's turn states, in the order BallController's Update runs through them.
/// </summary>
public enum BallState
{
    TurnSelf,
    PoweringUp,
    PoweringDown,
    Firing,
    Moving,
    TurnOpp,
    Finished
}
