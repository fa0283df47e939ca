/*
 * Drives a level-editor palette. UpdateUI fills a fixed pool of item widgets from the inventory
 * for a tile, showing either tile variants or placeable objects. It selects one item and fades the
 * panel. ReplaceItem applies a pick to the editor. While the panel shows, two keys cycle through
 * the selectable toggles and wrap at both ends.
 */
using System.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIEditorCategory : MonoBehaviour
{
	public LevelEditor levelEditor;
	public UIEditorItem[] uiItems;

	public KeyCode keyPrev = KeyCode.X;
	public KeyCode keyNext = KeyCode.C;

	LevelTile tile;
	CanvasGroup canvasGroup;
	ToggleGroup toggleGroup;
	Scrollbar scrollBar;
	Coroutine coroutineFade;

	void Awake()
	{
		canvasGroup = GetComponent<CanvasGroup>();
		toggleGroup = GetComponentInChildren<ToggleGroup>();
		scrollBar = GetComponentInChildren<Scrollbar>();
	}

	void Start()
	{
		for (int i = 0; i < uiItems.Length; i++)
			uiItems[i].Initialize(this, i);
	}

	void Update()
	{
		// Alpha doubles as visibility, so the keys stop working once a fade-out has finished.
		if (canvasGroup.alpha > 0)
		{
			if (Input.GetKeyDown(keyPrev)) CycleItem(false);
			else if (Input.GetKeyDown(keyNext)) CycleItem(true);
		}
	}

	public void UpdateUI(LevelTile tile)
	{
		this.tile = tile;

		if (levelEditor.placementMode == PlacementMode.Tile)
		{
			var category = levelEditor.inventory.GetCategory((int)tile.type);

			// A category with one item or none offers no choice, so the panel fades out.
			if (category.GetItemCount() > 1)
			{
				toggleGroup.SetAllTogglesOff();
				scrollBar.value = 1;

				int i;
				// uiItems must hold at least as many widgets as the category has items. Leftover
				// widgets are cleared with null.
				for (i = 0; i < category.items.Length; i++)
				{
					var editorItem = category.items[i];
					uiItems[i].UpdateUI(editorItem);
				}
					
				for (; i < uiItems.Length; i++)
					uiItems[i].UpdateUI(null);

				uiItems[tile.idTile].Select();

				StopFade();
				coroutineFade = StartCoroutine(FadeUI(true, 0.25f));
			}
			else
			{
				StopFade();
				coroutineFade = StartCoroutine(FadeUI(false, 0.25f));
			}
		}
		else
		{
			toggleGroup.SetAllTogglesOff();
			scrollBar.value = 1;

			var objects = levelEditor.inventory.objects;
			var objectSelected = false;
			var hasObject = tile.HasObject;

			int i;
			for (i = 0; i < objects.Count; i++)
			{
				var objEditor = objects[i];
				var selectable = objEditor.CanBePlacedOn(tile);
				
				uiItems[i].UpdateUI(objEditor, true, selectable);

				// The first object that fits is selected only on an empty tile. An occupied tile
				// selects its current object below instead.
				if (!objectSelected && selectable && !hasObject)
				{
					uiItems[i].Select();
					objectSelected = true;
				}
			}
				
			for (; i < uiItems.Length; i++)
				uiItems[i].UpdateUI(null);

			if (hasObject)
			{
				// Finds the placed object's inventory index by comparing prefab names with the
				// name of the tile's object.
				int idObj = objects.Select(o => o.prefab.name).ToList().IndexOf(tile.objObj.name);

				if (objects[idObj].CanBePlacedOn(tile))
					uiItems[idObj].Select();
				else
					levelEditor.SetObjectIndex(idObj);
			}

			StopFade();
			coroutineFade = StartCoroutine(FadeUI(true, 0.25f));
		}
	}

	public void ReplaceItem(int index)
	{
		if (levelEditor.placementMode == PlacementMode.Tile)
		{
			// Picking the variant that is already placed does nothing, so no replace is made.
			if (tile.HasTile && tile.idTile == index) return;
			
			levelEditor.ReplaceTile(tile, tile.type, tile.rotTile, index);
		}
		else
		{
			levelEditor.SetObjectIndex(index);
		}
	}

	void CycleItem(bool next)
	{
		var toggles = toggleGroup.ActiveToggles().ToList();
		if (toggles == null || toggles.Count == 0) return;

		var toggle = toggles[0];
		if (toggle == null) return;
		
		var selectableToggles = uiItems.Where(i => i.IsSelectable()).Select(i => i.GetToggle()).ToList();
		if (selectableToggles.Count <= 1) return;
		
		var idOn = selectableToggles.IndexOf(toggle);

		if (next)
		{
			// From the last toggle, next goes to index 0. From the first, previous goes to the
			// last.
			if (idOn < selectableToggles.Count - 1) idOn++;
			else idOn = 0;
		}
		else
		{
			if (idOn > 0) idOn--;
			else idOn = selectableToggles.Count - 1;
		}

		selectableToggles[idOn].isOn = true;
	}

	void StopFade()
	{
		if (coroutineFade != null)
		{
			StopCoroutine(coroutineFade);
		}
	}

	IEnumerator FadeUI(bool fadeIn, float time)
	{
		// Example: a time of 0.25 changes alpha by 4 per second, so a fade from fully in or out
		// takes about a quarter second.
		float deltaAlpha = 1f / time;

		while (fadeIn ? canvasGroup.alpha < 1 : canvasGroup.alpha > 0)
		{
			canvasGroup.alpha += fadeIn ? deltaAlpha * Time.deltaTime : -deltaAlpha * Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		// Snaps alpha to the exact end value after the last step overshoots.
		canvasGroup.alpha = fadeIn ? 1 : 0;
	}
}
