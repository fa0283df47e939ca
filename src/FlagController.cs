/*
 * Raises the first child flag by height while any unfinished ball is within sqrDistance squared
 * units of this object (default 9, so 3 units), and lowers it otherwise, eased each frame.
 * Initialize supplies the balls.
 */
using UnityEngine;

public class FlagController : MonoBehaviour
{
    private BallController[] players;
    private Transform flag;
    private float heightMin;
    private float heightMax;

    public float sqrDistance = 9;
    public float height = 1;
    public float smooth = 10;

    #region Monobehaviour
    private void Awake()
    {
        flag = transform.GetChild(0);
    }
    private void Start()
    {
        // The flag's starting local height is the lowered position.
        heightMin = flag.localPosition.y;
        heightMax = heightMin + height;
    }
    private void Update()
    {
        if (players == null || players.Length == 0) { return; }
        int count = 0;
        for (int i = 0; i < players.Length; i++)
        {
            BallController player = players[i];
            if (player.GetState() == BallState.Finished) { continue; }
            // Squared distances avoid a square root. Finished balls are skipped, so a holed ball
            // does not hold the flag up.
            if ((transform.position - player.GetPosition()).sqrMagnitude < sqrDistance)
            {
                count++;
            }
        }
        bool up = count > 0;
        // Moving stops once the flag passes its limit. The lerp only approaches the limit, so the
        // flag settles close to but not exactly at either end.
        if (up && flag.localPosition.y < heightMax || !up && flag.localPosition.y > heightMin)
        {
            Vector3 position = flag.localPosition;
            position.y = Mathf.Lerp(flag.localPosition.y, up ? heightMax : heightMin, Time.deltaTime * smooth);
            flag.localPosition = position;
        }
    }
    #endregion

    #region Public
    public void Initialize(BallController[] players)
    {
        this.players = players;
    }
    #endregion
}
