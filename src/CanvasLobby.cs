/*
 * Runs the hotseat lobby, where between two and four players sit at a shared device. At startup it
 * reads the player count from PlayerPrefs. For each active slot it spawns that player's chosen
 * character, and it shows one panel per player. AddPlayer and RemovePlayer change the count one
 * step at a time and keep the spawned characters, the panels and the arrow buttons in step. The
 * count is written back to PlayerPrefs when the lobby is disabled.
 */
using Ricimi;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class CanvasLobby : MonoBehaviour
{
    public GameObject[] playerPrefabs;
    public GameObject[] playerPanels;
    public GameObject buttonPrev;
    public GameObject buttonNext;
    public Text textPlayers;
    public Text textPlayer1;
    public Text textPlayer2;
    public Text textPlayer3;
    public Text textPlayer4;

    AnimatedButton animatedButtonPrev;
    AnimatedButton animatedButtonNext;

    /// <summary>
    /// Holds one spawned character per panel slot, indexed like playerPanels. A slot stays empty
    /// while it is inactive.
    /// </summary>
    GameObject[] spawnedPlayers;

    /// <summary>
    /// The number of active players. Slots 0 to buddyCount-1 are the ones in use.
    /// </summary>
    int buddyCount;

    void Awake()
    {
        GameManager.Initialize();

        animatedButtonPrev = buttonPrev.GetComponent<AnimatedButton>();
        animatedButtonNext = buttonNext.GetComponent<AnimatedButton>();
    }

    void Start()
    {
        spawnedPlayers = new GameObject[playerPanels.Length];

        // With no stored value this reads 0, and then every panel starts hidden.
        buddyCount = PlayerPrefs.GetInt(PlayerPrefKeys.BuddyCount);
        for (int i = 0; i < playerPanels.Length; i++)
        {
            // Slots below the count are filled and shown, and the rest are hidden.
            bool isActive = i < buddyCount;

            if (isActive)
            {
                SpawnPlayer(i);
            }

            playerPanels[i].SetActive(isActive);
        }

        textPlayer1.text = string.Format("{0} 1", LanguageManager.Instance.GetTextValue("Shared.Player"));
        textPlayer2.text = string.Format("{0} 2", LanguageManager.Instance.GetTextValue("Shared.Player"));
        textPlayer3.text = string.Format("{0} 3", LanguageManager.Instance.GetTextValue("Shared.Player"));
        textPlayer4.text = string.Format("{0} 4", LanguageManager.Instance.GetTextValue("Shared.Player"));

        UpdateUI();
    }

    void OnDisable()
    {
        PlayerPrefs.SetInt(PlayerPrefKeys.BuddyCount, buddyCount);
        PlayerPrefs.Save();
    }


    /// <summary>
    /// Removing only works while more than two players remain.
    /// </summary>
    public void RemovePlayer()
    {
        if (!CanScrollLeft())
        {
            return;
        }

        // Decrementing first turns the count into the index of the last active slot. From 3
        // players this removes slot 2 and leaves 2.
        buddyCount--;

        DestroyPlayer(buddyCount);
        playerPanels[buddyCount].SetActive(false);

        UpdateUI();
    }

    /// <summary>
    /// Adding only works while fewer than four players are present.
    /// </summary>
    public void AddPlayer()
    {
        if (!CanScrollRight())
        {
            return;
        }

        // The current count is the index of the first free slot, so it is used before the
        // increment. From 2 players this fills slot 2 and leaves 3.
        SpawnPlayer(buddyCount);
        playerPanels[buddyCount].SetActive(true);

        buddyCount++;

        UpdateUI();
    }

    /// <summary>
    /// PlayerPrefs keys and layer names are one-based, so slot 0 reads the "_1" keys and goes on
    /// layer "Player1". The stored character id picks the prefab, and the stored skin id picks its
    /// look.
    /// </summary>
    void SpawnPlayer(int i)
    {
        int index = i + 1;

        int buddyId = PlayerPrefs.GetInt(PlayerPrefKeys.BuddyId + "_" + index);
        int skinId = PlayerPrefs.GetInt(PlayerPrefKeys.SkinId + "_" + index);

        var prefab = playerPrefabs[buddyId];
        // The clone takes the prefab's own position and rotation.
        var spawned = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);

        var customizer = spawned.GetComponent<PlayerCustomizer>();
        customizer.SetLayer(LayerMask.NameToLayer("Player" + index));
        customizer.ChangeSkin(skinId);

        spawnedPlayers[i] = spawned;
    }

    void DestroyPlayer(int i)
    {
        Destroy(spawnedPlayers[i]);
    }

    bool CanScrollLeft()
    {
        return buddyCount > 2;
    }

    bool CanScrollRight()
    {
        return buddyCount < 4;
    }

    void UpdateUI()
    {
        UpdateLeftButton();
        UpdateRightButton();

        // The maximum of four is fixed in the text and matches the limit in CanScrollRight.
        textPlayers.text = string.Format("{0} {1}/{2}", LanguageManager.Instance.GetTextValue("Lobby.Players"), buddyCount, 4);
    }

    void UpdateLeftButton()
    {
        bool canScrollLeft = CanScrollLeft();

        // Only a change in state restyles the button, so repeated calls with no change do nothing.
        if (animatedButtonPrev.interactable && canScrollLeft == false)
        {
            DisablePrevButton();
        }
        else if (!animatedButtonPrev.interactable && canScrollLeft == true)
        {
            EnablePrevButton();
        }
    }

    void UpdateRightButton()
    {
        bool canScrollRight = CanScrollRight();

        if (animatedButtonNext.interactable && canScrollRight == false)
        {
            DisableNextButton();
        }
        else if (!animatedButtonNext.interactable && canScrollRight == true)
        {
            EnableNextButton();
        }
    }

    void EnablePrevButton()
    {
        // Of the Image components found on the button, the second is treated as the label and the
        // first as the shine. This relies on the order of the button's hierarchy.
        var labelImage = buttonPrev.GetComponentsInChildren<Image>()[1];
        var labelColor = labelImage.color;
        labelColor.a = 1f;
        labelImage.color = labelColor;

        var shineImage = buttonPrev.GetComponentsInChildren<Image>()[0];
        var shineColor = shineImage.color;
        shineColor.a = 0.25f;
        shineImage.color = shineColor;

        animatedButtonPrev.interactable = true;
    }

    void DisablePrevButton()
    {
        var labelImage = buttonPrev.GetComponentsInChildren<Image>()[1];
        var labelColor = labelImage.color;
        // The label dims to 40/255 alpha, about 16%, and the shine is hidden completely.
        labelColor.a = 40f / 255f;
        labelImage.color = labelColor;

        var shineImage = buttonPrev.GetComponentsInChildren<Image>()[0];
        var shineColor = shineImage.color;
        shineColor.a = 0f;
        shineImage.color = shineColor;

        animatedButtonPrev.interactable = false;
    }

    void EnableNextButton()
    {
        var labelImage = buttonNext.GetComponentsInChildren<Image>()[1];
        var labelColor = labelImage.color;
        labelColor.a = 1f;
        labelImage.color = labelColor;

        var shineImage = buttonNext.GetComponentsInChildren<Image>()[0];
        var shineColor = shineImage.color;
        shineColor.a = 0.25f;
        shineImage.color = shineColor;

        animatedButtonNext.interactable = true;
    }

    void DisableNextButton()
    {
        var labelImage = buttonNext.GetComponentsInChildren<Image>()[1];
        var labelColor = labelImage.color;
        labelColor.a = 40f / 255f;
        labelImage.color = labelColor;

        var shineImage = buttonNext.GetComponentsInChildren<Image>()[0];
        var shineColor = shineImage.color;
        shineColor.a = 0f;
        shineImage.color = shineColor;

        animatedButtonNext.interactable = false;
    }
}
