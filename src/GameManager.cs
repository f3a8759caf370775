using UnityEngine;

/// <summary>
/// Holds the current game mode and its state; starts in first person.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public GameMode mode;
    public GameState currentState = GameState.For(GameMode.FirstPerson);

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        EnterMode(GameMode.FirstPerson);
    }

    public static void EnterMode(GameMode mode)
    {
        Instance.mode = mode;
        Instance.currentState = GameState.For(mode);
        Cursor.lockState = Instance.currentState.lockCursor ? CursorLockMode.Locked : CursorLockMode.None;
        Time.timeScale = Instance.currentState.timeScale;
    }
}
