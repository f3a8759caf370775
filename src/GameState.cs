/// <summary>
/// What the player receives in one game mode, and whether the cursor is locked and time runs.
/// </summary>
public class GameState
{
    public bool sendMouse;
    public bool sendMovement;
    public bool sendJump;
    public bool lockCursor;
    public float timeScale;

    /// <summary>
    /// First person gets all input with time running; every other mode frees the cursor and pauses
    /// time.
    /// </summary>
    public static GameState For(GameMode mode)
    {
        bool firstPerson = mode == GameMode.FirstPerson;
        return new GameState
        {
            sendMouse = firstPerson,
            sendMovement = firstPerson,
            sendJump = firstPerson,
            lockCursor = firstPerson,
            timeScale = firstPerson ? 1 : 0
        };
    }
}
