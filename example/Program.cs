/*
 * Plays one level from the command line: it registers the scene builders, stores the chosen level
 * and player count in PlayerPrefs, loads the level scene and then advances the engine a frame at a
 * time. Each frame it prints announcer changes, answers the out-of-time popup, and drives
 * whichever ball is taking its turn with two Jump presses, one to start charging and one to shoot
 * once the power reaches the value PowerFor computed. It stops when the complete or fail scene
 * becomes active, printing the results, or after 18000 frames.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// Does the engine's part: loads a level (args: level number, hotseat player count), plays it by
/// pressing Jump to charge and Jump again to shoot, prints what happens and the results, and ends.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Both arguments are optional and default to 1; a non-numeric one makes int.Parse throw.
        int levelNumber = args.Length > 0 ? int.Parse(args[0]) : 1;
        int players = args.Length > 1 ? int.Parse(args[1]) : 1;
        Scenes.Register();
        // The stored level is zero-based: level 7 is saved as 6.
        PlayerPrefs.SetInt(PlayerPrefKeys.SelectedLevel, levelNumber - 1);
        if (players > 1)
        {
            GameManager.gameMode = GameMode.Hotseat;
            PlayerPrefs.SetInt(PlayerPrefKeys.BuddyCount, players);
        }
        // The scene name pads the number to four digits, so level 7 loads SceneLevel followed by
        // "0007"; the handler added by Register above builds its objects as it loads.
        SceneManager.LoadScene(GameManager.SceneLevel + levelNumber.ToString("D4"));
        Engine.Step();
        Console.WriteLine("Scene " + SceneManager.GetActiveScene().name + ", " + players + " player(s)");

        string announced = null;
        int holed = 0;
        float target = -1;
        // A run that never reaches the complete or fail scene leaves the loop after 18000 frames
        // and returns 1.
        while (Time.frameCount < 60 * 300)
        {
            Engine.Step();
            string scene = SceneManager.GetActiveScene().name;
            if (scene == GameManager.SceneLevelComplete || scene == GameManager.SceneLevelFail) { return Results(scene); }

            var canvas = Object.FindObjectOfType<CanvasGame>();
            BallController[] balls = Object.FindObjectsOfType<BallController>();
            int finished = balls.Count(b => b.GetState() == BallState.Finished);
            // Prints only when the announcer text changes or another ball has just finished, so an
            // unchanged frame prints nothing.
            if (canvas.labelAnnouncer.text != announced || finished > holed)
            {
                announced = canvas.labelAnnouncer.text;
                holed = finished;
                Console.WriteLine("  Announcer: " + Plain(announced) + "   [time " + canvas.labelTime.text + "]");
            }
            var outOfTime = Object.FindObjectOfType<CanvasOutOfTime>();
            if (outOfTime != null && outOfTime.contentVideo.activeSelf)
            {
                Console.WriteLine("  Out of time: watching a video for 30 more seconds");
                outOfTime.WatchVideo();
                continue;
            }

            BallController ball = balls.FirstOrDefault(b => b.GetState() == BallState.TurnSelf || b.GetState() == BallState.PoweringUp);
            if (ball == null) { continue; }
            // target keeps its computed value until the shot, so a ball still in TurnSelf on a
            // later frame does not get Jump pressed again.
            if (ball.GetState() == BallState.TurnSelf && target < 0)
            {
                // A first stroke lays up short of the hole, the next one rolls to it.
                float distance = (Object.FindObjectOfType<FlagController>().transform.position - ball.GetPosition()).magnitude;
                // With the hole 10 m away, a first stroke aims for 6 m; every later stroke aims
                // for the full remaining distance.
                target = PowerFor(ball.GetStrokes() == 0 ? distance * 0.6f : distance, ball.maxPower);
                Input.PressButton("Jump");
            }
            else if (ball.GetState() == BallState.PoweringUp && ball.GetPower() >= target)
            {
                Console.WriteLine(string.Format("Player {0}, stroke {1}: power {2:F2}, {3:F1} m from the hole",
                    ball.GetId() + 1, ball.GetStrokes() + 1, ball.GetPower(), (Object.FindObjectOfType<FlagController>().transform.position - ball.GetPosition()).magnitude));
                Input.PressButton("Jump");
                target = -1;
            }
        }
        Console.WriteLine("The level did not end.");
        return 1;
    }

    /// <summary>The power whose roll, slowed by the ball's drag until it sleeps, is the distance.</summary>
    public static float PowerFor(float distance, float maxPower)
    {
        // The formula inverts a roll whose speed is multiplied by (1 − BallDrag·frameTime) before
        // each step's move: those moves sum to speed·(1 − BallDrag·frameTime)/BallDrag. With a
        // frameTime of 0.02, 10 m needs 10·2/0.96 ≈ 20.8, plus sleepSpeed.
        float speed = distance * Scenes.BallDrag / (1 - Scenes.BallDrag * Engine.frameTime) + Rigidbody.sleepSpeed;
        // Dividing by maxPower and clamping to 0–1 means a distance needing more than maxPower
        // gets full power and falls short.
        return Mathf.Clamp01(speed / maxPower);
    }

    private static int Results(string scene)
    {
        Console.WriteLine("Scene " + scene);
        var win = Object.FindObjectOfType<CanvasLevelWin>();
        if (win != null)
        {
            // The stars figure counts the star images that show the active sprite.
            Console.WriteLine(string.Format("  {0} | par {1} | score {2} | time {3} | reward {4} | stars {5}",
                win.textLevel.text, win.textPar.text, win.textScore.text, win.textTime.text, win.textReward.text,
                win.imageStars.Count(star => star.sprite == win.starActive)));
            var board = Object.FindObjectOfType<CanvasScoreboard>();
            for (int i = 0; board != null && i < board.textNames.Length; i++)
            {
                if (!board.textNames[i].gameObject.activeSelf) { continue; }
                // The rank is the badge sprite's position in spriteBadges plus one, or 0 when the
                // badge is hidden; a sprite missing from the array also gives 0.
                Console.WriteLine(string.Format("  {0}: {1}, rank {2}", board.textNames[i].text, board.textScores[i].text,
                    board.imageBadges[i].gameObject.activeSelf ? Array.IndexOf(board.spriteBadges, board.imageBadges[i].sprite) + 1 : 0));
            }
        }
        var lose = Object.FindObjectOfType<CanvasLevelLose>();
        if (lose != null) { Console.WriteLine("  " + lose.textLevel.text + " | time " + lose.textTime.text); }
        Console.WriteLine("Coins: " + GameManager.gameData.coins);
        return 0;
    }

    private static string Plain(string text)
    {
        // Removes everything between angle brackets, so "<b>Par</b>" prints as "Par".
        return Regex.Replace(text, "<[^>]*>", string.Empty);
    }
}
