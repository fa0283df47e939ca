/*
 * Select makes this object's inspector-set mode the global GameManager.gameMode.
 */
using UnityEngine;

public class GameModeSelector : MonoBehaviour
{
    public GameMode gameMode;

    public void Select()
    {
        GameManager.gameMode = gameMode;
    }
}
