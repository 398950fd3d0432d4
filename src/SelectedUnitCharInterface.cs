/*
 * Contract for a selectable unit card that tracks its size, owner, click count and detail
 * visibility, and offers show, hide, animation and camera-focus operations.
 */
using UnityEngine;

public interface SelectedUnitCharInterface
{
	Vector3 InitialPosition { get; }
	Vector2 CardSize { get; }
	int CardClickAmount { get; set; }
	Unit CardOwner { get; set; }
	bool ShowDetails { get; set; }

	void MoveCameraToSelectedUnit(Unit selectedUnit);

	void CardClicked();
	void SetupUnitCard(Transform parent, ref int index);
	void SetupAnimationValues(Vector3 targetPosition, float time);

	void HideCard();
	void ShowCard();
	void HideDetailsNow();
	void ShowDetailsNow();

	void SetCardToZero();
}
