/*
 * Builds the collections category selector. After loading, it waits for one
 * "PopulateCollectionsGrid" notification, refreshes collected items through CollectionsManager and
 * passes RepopulateGrid as the callback. PopulateGrid gathers the distinct categories, sorts them,
 * and adds one grid item per category wired to a category-selection script. It then simulates a
 * click on a default category, preferring the one the journal asked for.
 */
using System.Collections.Generic;
using UnityEngine;

public class USPopulateCollectionsGrid : USPopulateDynamicGrid {
	protected override void OnFinishedLoading(object param) {
		NotificationService <bool>.AddListener("PopulateCollectionsGrid", PopulateCollectionsGrid);
	}

	public override void OnDestroy() {
		NotificationService <bool>.RemoveListener("PopulateCollectionsGrid", PopulateCollectionsGrid);
	}

	private void PopulateCollectionsGrid(bool param) {
		// The listener removes itself first, so only the first notification triggers a refresh.
		NotificationService <bool>.RemoveListener("PopulateCollectionsGrid", PopulateCollectionsGrid);
		
		CollectionsManager.Instance.GetCollectedItems(RepopulateGrid);
	}

	protected override void PopulateGrid() {
		string initialCategory = null;

		mGrid.forceVisible = true;

		List <CategoryData> sortedCategories = new List <CategoryData>();
		// Categories are deduplicated by a linear search. Ordinal comes from the category name, so
		// collections with the same category always share it.
		foreach (CollectionsManager.Collection collection in CollectionsManager.Instance.collections.Values) {
			if (!string.IsNullOrEmpty(collection.category)) {
				bool found = false;
				foreach (CategoryData each in sortedCategories) {
					if (each.category == collection.category) {
						found = true;
						break;
					}
				}

				if (!found) {
					CategoryData data = new CategoryData();
					data.category = collection.category;
					data.ordinal = collection.ordinal;
					sortedCategories.Add(data);
				}
			} else {
				Debugger.LogWarning("Missing category name for collection " + collection.collectionQuest.oid);
			}
		}
		// Sorts by ordinal and then by name: {Gold, Alpha, Bronze} becomes Alpha (0), Bronze (1),
		// Gold (3).
		sortedCategories.Sort(CompareCategories);

		// The journal's collection id picks the initial category and is cleared at the end, so it
		// applies to one population only.
		if ((JournalManager.Instance.collectionId != null) && CollectionsManager.Instance.collections.ContainsKey(JournalManager.Instance.collectionId)) {
			CollectionsManager.Collection initialCollection = CollectionsManager.Instance.collections[JournalManager.Instance.collectionId];
			initialCategory = initialCollection.category;
		}

		USSelectCollectionsCategory defaultScript = null;
		foreach (CategoryData categoryData in sortedCategories) {
			UIGridItem item = mGrid.AddWidget <UIGridItem>("Grid Item " + categoryData.category, false);
			item.SerializeFrom(mGrid.gridItemTemplate);
			item.enabled = true;

			UISubPicture bronzeIcon = item.FindWidget("Bronze Category") as UISubPicture;
			if (bronzeIcon != null) {
				bronzeIcon.SetFace("Icon Cat" + categoryData.category, true);
			}

			UITextArea category = item.FindWidget("Cat Name") as UITextArea;
			if (category != null) {
				category.text = categoryData.category;
			}

			UIButton blueButton = item.FindWidget("BlueCatBtn") as UIButton;
			UIButton greenButton = item.FindWidget("GreenCatBtn") as UIButton;
			if (blueButton != null && greenButton != null) {
				USSelectCollectionsCategory script = blueButton.AddScript <USSelectCollectionsCategory>();
				script.selectedButton = greenButton;
				script.category = categoryData.category;
				// The first sorted category is the default unless a later one matches the
				// journal's category.
				if (defaultScript == null || (categoryData.category == initialCategory)) {
					defaultScript = script;
				}
				
				USEventListener colorClickListener = greenButton.AddScript <USEventListener>();
				colorClickListener.onMouseClick = OnSelectedButtonClicked;
			}
		}

		mGrid.SetDirty();

		// With no usable category, listeners are told there are no collections and details are
		// hidden.
		if (defaultScript != null) {
			EventReceiver.TriggerEvent("AllCollections", true);
			defaultScript.OnMouseClick(KeyCode.None, Vector2.zero);
		} else {
			EventReceiver.TriggerEvent("AllCollections", false);
			EventReceiver.TriggerEvent("CollectionDetails", false);
		}

		JournalManager.Instance.collectionId = null;
	}

	private struct CategoryData {
		public string category;
		public int ordinal;
	}

	private int CompareCategories(CategoryData categoryData1, CategoryData categoryData2) {
		int result = 0;
		if (categoryData1.ordinal != categoryData2.ordinal) {
			result = categoryData1.ordinal.CompareTo(categoryData2.ordinal);
		} else {
			result = categoryData1.category.CompareTo(categoryData2.category);
		}
		return result;
	}

	/// <summary>
	/// Clicking an already selected category shows all collections and hides details.
	/// </summary>
	private void OnSelectedButtonClicked(UIWidget widget, KeyCode key, Vector2 pos) {
		EventReceiver.TriggerEvent("AllCollections", true);
		EventReceiver.TriggerEvent("CollectionDetails", false);
	}
}
